/*
 * Drives the running game through scripted key taps and frame waits to check how weapons and
 * armour change the hero's moves, damage and defence. InStartStage puts a hero in the start stage.
 * TakeFromTheGround spawns a catalogue piece at the hero's feet, picks it up and equips it through
 * the bag. GuardBeside spawns a guard beside the hero to be hit, and GuardsBlow makes that guard
 * strike the hero. Several facts read the guard's own damage object to build the expected loss, so
 * they hold whatever that blow is. Every fact starts its own program, so no state carries between
 * them.
 */
using System.Collections.Generic;
using Solvenex.Host;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// Equipment and the hero's moves: a weapon of each category taken from the ground and
    /// swung, its skill cast and refused while it cools down, an armour's defence against a monster's blow,
    /// the sword's shield, and the catalogue's rules (drop tiers, the armour's bonus for a weapon category).
    /// </summary>
    public class EquipmentTests
    {
        const string Skill = "tap L\n";
        const string UseItem = "tap I\n";
        const string Tab = "tap Tab\n";

        /// <summary>A played record in the start stage, the hero standing with input.</summary>
        static Hero InStartStage()
        {
            // Each fact starts from a menu with one played record, so a hero arrives in the start
            // stage holding its default sword.
            StartAtMenu(Played(0));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
            return LocalHero;
        }

        /// <summary>The catalogue's piece of that name put on the ground at the hero's feet, picked up and
        /// put on from the bag.</summary>
        static Equipment TakeFromTheGround(Hero hero, string name)
        {
            // The clone comes from the shared equipment manager; with all three random attribute
            // slots at 0, the asserted attack and defence figures are the base values only.
            Equipment e = GameSystem.equipMgr.getEquipmentCloneAndInit(name);
            // a plain piece: no rare attributes rolled
            e.appendRandomAttr1 = e.appendRandomAttr2 = e.appendRandomAttr3 = 0;
            e.transform.position = hero.transform.position;
            NetworkServer.Spawn(e.gameObject);
            // The waits let the spawned piece land in pick-up reach before PickUp, and let the
            // pickup finish before the bag is read.
            Player.Play("wait 40\n" + PickUp + "wait 10\n");
            BagSystem bag = GameSystem.bagMgr.GetBagSystem(hero.name);
            // Cycles the bag's selection at most five times looking for the new piece; if it is
            // never reached, the item used next is another one and the caller's asserts fail.
            for (int i = 0; i < 5 && bag.GetCurrentItem() != e; i++)
                Player.Play("tap O\n");
            Player.Play(UseItem + "wait 10\n");
            return e;
        }

        /// <summary>A castle guard standing just right of the hero.</summary>
        static Monster GuardBeside(Hero hero, float dx = 0.6f)
        {
            // dx defaults to 0.6, close enough for the sword's first blow; the bow fact passes 3
            // to stand outside that reach.
            GameObject guard = Object.Instantiate(EngineHost.Prefab(MonsterPrefabs.GuardPath));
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
            Equipment spear = TakeFromTheGround(hero, WeaponPrefabs.SpearName);
            Assert.Same(spear, hero.Weapon);
            HeroAnim anim = hero.GetComponent<HeroAnim>();
            List<string> seen = new List<string>();
            // Forty attacks three frames apart give the combo enough frames to run all four steps;
            // each step is recorded the first time its animator state is seen.
            for (int i = 0; i < 40; i++)
            {
                Player.Play(Attack + "wait 3\n");
                foreach (string step in new[] { "attackA", "attackAA", "attackAAA", "attackAAAA" })
                {
                    if (anim.cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack." + step) && !seen.Contains(step))
                        seen.Add(step);
                }
            }
            // List equality also checks order, so a combo that skips a step or shows them out of
            // order fails.
            Assert.Equal(new List<string> { "attackA", "attackAA", "attackAAA", "attackAAAA" }, seen);
        }

        [Fact]
        public void TheScreenShowsTheSpearsThrustAndTheTwinBladesLastCut()
        {
            Hero hero = InStartStage();
            TakeFromTheGround(hero, WeaponPrefabs.SpearName);
            // The screen prints the hero's current action in brackets, so the spear's first thrust
            // appears as spear_attackA right after one Attack.
            Assert.Contains(Lines(Screen(Attack)), l => l.StartsWith("hero ") && l.EndsWith(", attacking (spear_attackA)"));
            // Lets the spear's combo finish before the blades are taken, so the next swing starts
            // a fresh combo.
            Player.Play("wait 60\n");
            TakeFromTheGround(hero, WeaponPrefabs.BladesName);
            string screen = "";
            // Attacks until the fourth blades cut shows on screen or forty tries run out; the
            // assert after it catches the second case.
            for (int i = 0; i < 40 && !screen.Contains("(blades_attackAAAA)"); i++)
                screen = Screen(Attack + "wait 3\n");
            Assert.Contains(", attacking (blades_attackAAAA)", screen);
        }

        [Fact]
        public void TheStaffsSkillCastsItsHolyLightOnTheGuardAndIsRefusedUntilItHasCooledDown()
        {
            Hero hero = InStartStage();
            TakeFromTheGround(hero, WeaponPrefabs.StaffName);
            Monster guard = GuardBeside(hero);
            HeroAnim anim = hero.GetComponent<HeroAnim>();
            int hp = guard.propertiesInspector.CurrentHp;
            // Two frames after the tap the animator must already be in the skill state.
            Player.Play(Skill + "wait 2\n");
            Assert.Equal(Animator.StringToHash("Base Layer.skill.skill"), anim.cur_stateInfo.fullPathHash);
            Player.Play("wait 20\n");
            // Exactly one holy light object must exist, so a cast that spawns twice also fails.
            Assert.Single(Object.FindObjectsOfType<Skill_Holy_Light>());
            Player.Play("wait 40\n");
            // The hp is read before the cast, so any damage from the light counts, whatever its
            // size.
            Assert.True(guard.propertiesInspector.CurrentHp < hp);
            Assert.False(hero.Skill.IsCanUsed);

            // cooling down (5 s): refused
            Player.Play(Skill + "wait 2\n");
            Assert.NotEqual(Animator.StringToHash("Base Layer.skill.skill"), anim.cur_stateInfo.fullPathHash);
            // After the cooldown has run out, the same tap enters the skill state again.
            Player.Play("wait 240\n" + Skill + "wait 2\n");
            Assert.Equal(Animator.StringToHash("Base Layer.skill.skill"), anim.cur_stateInfo.fullPathHash);
        }

        [Fact]
        public void TheBowsArrowHitsAGuardOutOfASwordsReach()
        {
            Hero hero = InStartStage();
            TakeFromTheGround(hero, WeaponPrefabs.BowName);
            Monster guard = GuardBeside(hero, 3f);
            int hp = guard.propertiesInspector.CurrentHp;
            Player.Play(Attack + "wait 40\n");
            Assert.True(guard.propertiesInspector.CurrentHp < hp);
        }

        [Fact]
        public void ChainMailsDefenceShowsInTabAndTakesItsShareOffAGuardsBlow()
        {
            Hero hero = InStartStage();
            Monster guard = GuardBeside(hero);
            // Turns the guard to face left, towards the hero, so its blow lands.
            guard.changeDir(-1);
            // Measured first with the hero's starting cloth, as the baseline for the mail.
            int clothLoss = GuardsBlow(hero, guard);

            TakeFromTheGround(hero, EquipmentPrefabs.MailName);
            Assert.Equal(EquipmentPrefabs.MailName, hero.Armor.itemName);
            // 1 and the mail's 5
            Assert.Contains("  Defence  6(+5)", Lines(Screen(Tab + "wait 60\n")));
            // Closes the Tab panel so the next blow is taken with the normal input layer.
            Player.Play(Tab + "wait 30\n");
            int mailLoss = GuardsBlow(hero, guard);

            // the blow over 1 + defence / 30: the cloth's 3, then the mail's 6
            int blow = guard.transform.Find("noumenon/damageObject").GetComponent<DamageInfo>().damage;
            // Worked case: a blow of 30 gives (int)(30 / 1.1f) = 27 through the cloth and (int)(30
            // / 1.2f) = 25 through the mail.
            Assert.Equal((int)(blow / 1.1f), clothLoss);
            Assert.Equal((int)(blow / 1.2f), mailLoss);
            Assert.True(mailLoss < clothLoss);
        }

        /// <summary>The guard, just right of the hero (a blow knocks it back), swings at it as its AI would
        /// have it; the hp the hero loses.</summary>
        static int GuardsBlow(Hero hero, Monster guard)
        {
            // Moving the guard back to 0.6 before each strike keeps the distance the same for the
            // cloth and mail measurements, even though an earlier blow pushed it away.
            guard.transform.position = hero.transform.position + new Vector3(0.6f, 0f, 0f);
            int hp = hero.propertiesInspector.CurrentHp;
            // Calls the monster's first attack directly instead of waiting for its AI, so the
            // strike happens at a known frame.
            guard.GetComponent<MonsterAnim>().attack0();
            // Sixty frames cover the swing and the hit, and the hp difference is the loss from
            // that single blow.
            Player.Play("wait 60\n");
            return hp - hero.propertiesInspector.CurrentHp;
        }

        [Fact]
        public void TheMailsAttackBonusCountsOnlyWithATwoHandedWeapon()
        {
            Hero hero = InStartStage();
            TakeFromTheGround(hero, EquipmentPrefabs.MailName);
            // 10 and the sword's 5
            Assert.Equal(15, hero.propertiesInspector.attack);
            // Taking the axe swaps out the sword, so the sword's 5 no longer counts, and the
            // mail's weapon-category bonus now applies.
            TakeFromTheGround(hero, EquipmentPrefabs.AxeName);
            // 10, the axe's 12 and the mail's 2
            Assert.Equal(24, hero.propertiesInspector.attack);
        }

        [Fact]
        public void ALevelOneDropIsAWeaponOfTheFirstOrSecondTierThatARecordHasUnlocked()
        {
            InStartStage();
            EquipmentMgr equipment = GameSystem.equipMgr;
            HashSet<StageLevel> tiers = new HashSet<StageLevel>();
            // Forty random weapon drops: each one must be droppable, and its drop tier is
            // collected.
            for (int i = 0; i < 40; i++)
            {
                Equipment drop = equipment.GetEquipmentByConditionRandom(Equipment.EquipType.WEAPON);
                Assert.True(drop.isCanDrop, drop.itemName);
                tiers.Add(drop.m_dropConditions.stageLevel);
                // Each drop is destroyed right away so the draws do not build up in the scene.
                Object.Destroy(drop.gameObject);
            }
            // The set must equal exactly these two tiers, so any higher tier fails, and a run that
            // never draws one of the two tiers fails too.
            Assert.Equal(new HashSet<StageLevel> { StageLevel.level_1, StageLevel.level_2 }, tiers);
        }

        [Fact]
        public void TheSwordsShieldRaisedTowardsTheGuardTakesMostOfItsBlow()
        {
            Hero hero = InStartStage();
            Monster guard = GuardBeside(hero);
            guard.changeDir(-1);
            // Faces right towards the guard and holds J to raise the sword's shield;
            // isDefenseByShield must be set before the blow.
            Player.Play("tap RightArrow\npress J\nwait 5\n");
            Assert.True(hero.isDefenseByShield);
            int loss = GuardsBlow(hero, guard);
            Player.Play("release J\n");
            // a fifth of what the cloth lets through, and 1
            int blow = guard.transform.Find("noumenon/damageObject").GetComponent<DamageInfo>().damage;
            // Worked case: a blow of 30 passes the cloth as 27; (int)(27 * 0.2f) = 5, plus 1,
            // gives a loss of 6.
            Assert.Equal((int)((int)(blow / 1.1f) * 0.2f) + 1, loss);
        }

        [Fact]
        public void TheFireSwordsChargeSetsItsBladeAflameAndItsBlowBurnsTheGuard()
        {
            Hero hero = InStartStage();
            TakeFromTheGround(hero, WeaponPrefabs.FireSwordName);
            // The fire sword must come with a right-hand imbue part before its charge can set it
            // aflame.
            Assert.NotNull(hero.weaponImbue_rHand);
            Player.Play(Skill + "wait 40\n");
            Assert.True(hero.IsImbueElement);
            // The list must hold fire and nothing else.
            Assert.Equal(new List<WeaponImbue.WeaponImbueType> { WeaponImbue.WeaponImbueType.fire }, hero.imbueTypes);

            Monster guard = GuardBeside(hero);
            // The blow must leave a Burned debuff on the guard's children that is still running.
            Player.Play(Attack + "wait 20\n");
            Assert.Contains(guard.GetComponentsInChildren<Debuff>(), d => !d.isOver && d.getInfo().debuffType == Debuff.DebuffType.Burned);
        }

        [Fact]
        public void TheBlastSwordsChargeBurstsWhereItsBlowLands()
        {
            Hero hero = InStartStage();
            TakeFromTheGround(hero, WeaponPrefabs.BlastSwordName);
            // The charge comes before the guard is spawned, so the burst is caused by the charged
            // blow, not the charge.
            Player.Play(Skill + "wait 60\n");
            GuardBeside(hero);
            Player.Play(Attack + "wait 12\n");
            // The burst is found by the name of its effect object in the scene.
            Assert.Contains(Object.FindObjectsOfType<Effect_Animator>(), e => e.name == "fire_explode_effect");
        }

        [Fact]
        public void TheBoneStaffsSkillSummonsTwoSkullsThatFightOnTheHerosSide()
        {
            Hero hero = InStartStage();
            TakeFromTheGround(hero, WeaponPrefabs.BoneStaffName);
            Player.Play(Skill + "wait 60\n");
            AI_CharacterSummon_SkullSword[] skulls = Object.FindObjectsOfType<AI_CharacterSummon_SkullSword>();
            // Exactly two summons; each must follow this hero and count as a Player creature, so
            // monsters treat it as one of the hero's side.
            Assert.Equal(2, skulls.Length);
            foreach (AI_CharacterSummon_SkullSword skull in skulls)
            {
                Assert.Same(hero, skull.master);
                Assert.Equal(Creature.CreatureType.Player, skull.GetComponent<Monster>().MyCreateureType);
            }
        }
    }
}
