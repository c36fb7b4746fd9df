using System;
using System.Linq;
using Solvenex.Host;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// Monsters, part 2: the rules of the spiders, skeletons and demons that go beyond an attack and a
    /// kill: eggs that hatch, a summoner that summons, a monster that turns into another, met in the start stage.
    /// </summary>
    public class Monsters2Tests
    {
        /// <summary>Single player to the start stage, where the hero stands at (0, 0) with input.</summary>
        static void ToStartStage()
        {
            StartAtMenu(Played(0));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
        }

        /// <summary>The monster of that prefab path, come into the stage at x, y facing the hero.</summary>
        static Monster Meet(string path, float x, float y = 0f)
        {
            GameObject go = UnityEngine.Object.Instantiate(EngineHost.Prefab(path));
            go.transform.SetParent(GameSystem.stageCtrl.cur_stage.monster_layer);
            go.transform.position = new Vector3(x, y, 0f);
            go.transform.localScale = new Vector3(1f, 1f, -1f);
            NetworkServer.Spawn(go);
            return go.GetComponent<Monster>();
        }

        static Monster[] Alive<T>() where T : MonsterAI
        {
            return UnityEngine.Object.FindObjectsOfType<T>().Select(ai => ai.GetComponent<Monster>()).Where(m => m.isAlive).ToArray();
        }

        /// <summary>Runs frames until the condition holds; fails after max frames.</summary>
        static void Until(Func<bool> condition, int max, string what)
        {
            for (int i = 0; i < max && !condition(); i++)
                Player.Play("wait 1");
            Assert.True(condition(), what);
        }

        /// <summary>A killing blow, as a hero's lands: the damage, then its hard value.</summary>
        static void Kill(Monster monster)
        {
            monster.DamageCalculate(monster.propertiesInspector.CurrentHp);
            monster.HardValueHandle(1, 0.2f, new Vector3(1f, 0f, 0f), 0.8f);
        }

        [Fact]
        public void TheMatriarchLaysEggsThatHatchIntoSpiders()
        {
            ToStartStage();
            Meet("Monsters/spider_matriarch", 2f);
            Until(() => Alive<AI_Spider_Egg>().Length == 1, 600, "the matriarch lays an egg");
            Monster egg = Alive<AI_Spider_Egg>()[0];
            Assert.Empty(Alive<AI_Spider_Larva>().Concat(Alive<AI_Spider_TumourGrume>()).Concat(Alive<AI_Spider_VenomHunter>()));
            Until(() => egg == null, 200, "the egg hatches and is gone");
            Monster[] brood = Alive<AI_Spider_Larva>().Concat(Alive<AI_Spider_TumourGrume>()).Concat(Alive<AI_Spider_VenomHunter>()).ToArray();
            // one spider, or two tumour spiders
            Assert.True(brood.Length == 1 || brood.Length == 2 && brood.All(m => m.name.Contains("tumour")), brood.Length + " spiders");
        }

        [Fact]
        public void TheElderSummonsAnImpAndASmallOrthrusAndNoMoreWhileBothLive()
        {
            ToStartStage();
            Meet("Monsters/demon_elder", 4f);
            Until(() => Alive<AI_Demon_Imp>().Length + Alive<AI_Demon_Orthrus_Small>().Length == 1, 300, "the elder summons");
            Player.Play("wait 600");
            Assert.Single(Alive<AI_Demon_Imp>());
            Assert.Single(Alive<AI_Demon_Orthrus_Small>());
            // the summoned bring no drops
            Assert.False(Alive<AI_Demon_Imp>()[0].m_isDropThings);

            Kill(Alive<AI_Demon_Imp>()[0]);
            Until(() => Alive<AI_Demon_Imp>().Length == 1, 600, "a slain imp is summoned again");
        }

        [Fact]
        public void WhenItsTamerDiesTheSmallOrthrusGrowsIntoAnOrthrus()
        {
            ToStartStage();
            Monster tamer = Meet("Monsters/demon_tamer", 5f);
            Monster small = Meet("Monsters/demon_orthrus_small", 4f);
            small.GetComponent<AI_Demon_Orthrus_Small>().tamer = tamer.GetComponent<AI_Demon_Tamer>();
            Player.Play("wait 120");
            Assert.Empty(Alive<AI_Demon_Orthrus>());

            Kill(tamer);
            Until(() => Alive<AI_Demon_Orthrus>().Length == 1, 120, "the orthrus grows");
            Until(() => small == null, 60, "the small one is gone");
        }

        [Theory]
        [InlineData("Monsters/skeleton_bronze_guard", "skeleton_bronze_warrior")]
        [InlineData("Monsters/skeleton_rider", "skeleton_rider_self")]
        public void WhenTheShieldedGuardOrTheHorsemanFallsTheSkeletonBehindFightsOn(string path, string successor)
        {
            ToStartStage();
            Monster fallen = Meet(path, 3f);
            Player.Play("wait 30");
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Monster>(), m => m.name == successor);
            Kill(fallen);
            Until(() => UnityEngine.Object.FindObjectsOfType<Monster>().Count(m => m.name == successor && m.isAlive) == 1, 120,
                successor + " fights on");
            Until(() => fallen == null, 180, "the fallen one is gone");
        }

        [Fact]
        public void TheThirdGhostServantFightsTheMonstersNearItsOwner()
        {
            ToStartStage();
            Monster soldier = Meet("Monsters/skeleton_soldier", 4f);
            // as the GhostArmour treasure calls it up at its third level
            GameObject ghost = UnityEngine.Object.Instantiate(EngineHost.Prefab("Monsters/ghost_armour_3"));
            ghost.GetComponent<GhostArmourBase>().owner_netId = LocalHero.netId;
            ghost.transform.position = new Vector3(0.5f, 0f, 0f);
            NetworkServer.Spawn(ghost);
            ghost.GetComponent<Animator>().Play("born", 0, 0f);

            Assert.Contains("  I shall fight for you.", Lines(Screen("wait 90\n")));
            Until(() => soldier.propertiesInspector.CurrentHp < 45, 600, "the ghost strikes the skeleton");
        }
    }
}
