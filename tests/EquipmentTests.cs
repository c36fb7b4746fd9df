using System.Collections.Generic;
using Solvenex.Host;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// Equipment and the hero's moves (issue 18): a weapon of each category taken from the ground and
    /// swung, its skill cast and refused while it cools down, an armour's defence against a monster's blow,
    /// and the catalogue's rules (drop tiers, rare attributes, the armour's bonus for a weapon category).
    /// </summary>
    public class EquipmentTests
    {
        const string Skill = "tap L\n";
        const string Special = "press J\nwait 20\nrelease J\n";
        const string UseItem = "tap I\n";
        const string Tab = "tap Tab\n";

        /// <summary>A played record in the start stage, the hero standing with input.</summary>
        static Hero InStartStage()
        {
            StartAtMenu(Played(0));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
            return LocalHero;
        }

        /// <summary>The catalogue's piece of that name put on the ground at the hero's feet, picked up and
        /// put on from the bag.</summary>
        static Equipment TakeFromTheGround(Hero hero, string name)
        {
            Equipment e = GameSystem.equipMgr.getEquipmentCloneAndInit(name);
            e.transform.position = hero.transform.position;
            NetworkServer.Spawn(e.gameObject);
            Player.Play("wait 40\n" + PickUp + "wait 10\n" + UseItem + "wait 10\n");
            return e;
        }

        /// <summary>A castle guard standing just right of the hero.</summary>
        static Monster GuardBeside(Hero hero, float dx = 0.6f)
        {
            GameObject guard = Object.Instantiate(EngineHost.Prefab("Monsters/castle_guard"));
            guard.transform.position = hero.transform.position + new Vector3(dx, 0f, 0f);
            NetworkServer.Spawn(guard);
            // it can be hit half a second after it comes in
            Player.Play("wait 40\n");
            return guard.GetComponent<Monster>();
        }

        [Fact]
        public void TheSpearTakenFromTheGroundThrustsFourTimesInACombo()
        {
            Hero hero = InStartStage();
            Equipment spear = TakeFromTheGround(hero, "long_spear");
            Assert.Same(spear, hero.Weapon);
            HeroAnim anim = hero.GetComponent<HeroAnim>();
            List<string> seen = new List<string>();
            for (int i = 0; i < 40; i++)
            {
                Player.Play(Attack + "wait 3\n");
                foreach (string step in new[] { "attackA", "attackAA", "attackAAA", "attackAAAA" })
                {
                    if (anim.cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack." + step) && !seen.Contains(step))
                        seen.Add(step);
                }
            }
            Assert.Equal(new List<string> { "attackA", "attackAA", "attackAAA", "attackAAAA" }, seen);
        }

        [Fact]
        public void TheStaffsSkillCastsItsHolyLightOnTheGuardAndIsRefusedUntilItHasCooledDown()
        {
            Hero hero = InStartStage();
            TakeFromTheGround(hero, "oak_staff");
            Monster guard = GuardBeside(hero);
            HeroAnim anim = hero.GetComponent<HeroAnim>();
            int hp = guard.propertiesInspector.CurrentHp;
            Player.Play(Skill + "wait 2\n");
            Assert.Equal(Animator.StringToHash("Base Layer.skill.skill"), anim.cur_stateInfo.fullPathHash);
            Player.Play("wait 20\n");
            Assert.Single(Object.FindObjectsOfType<Skill_Holy_Light>());
            Player.Play("wait 40\n");
            Assert.True(guard.propertiesInspector.CurrentHp < hp);
            Assert.False(hero.Skill.IsCanUsed);

            // cooling down (5 s): refused
            Player.Play(Skill + "wait 2\n");
            Assert.NotEqual(Animator.StringToHash("Base Layer.skill.skill"), anim.cur_stateInfo.fullPathHash);
            Player.Play("wait 240\n" + Skill + "wait 2\n");
            Assert.Equal(Animator.StringToHash("Base Layer.skill.skill"), anim.cur_stateInfo.fullPathHash);
        }

        [Fact]
        public void TheBowsArrowHitsAGuardOutOfASwordsReach()
        {
            Hero hero = InStartStage();
            TakeFromTheGround(hero, "hunting_bow");
            Monster guard = GuardBeside(hero, 3f);
            int hp = guard.propertiesInspector.CurrentHp;
            Player.Play(Attack + "wait 40\n");
            Assert.True(guard.propertiesInspector.CurrentHp < hp);
        }
    }
}
