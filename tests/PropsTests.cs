/*
 * Each test places props and a slime in the start stage as (prefab path, x, y) entries through the
 * ToStartStage, WalkTo, Ground and Bag helpers brought in with PlayThrough and DropsTests. It
 * walks the hero onto a prop, picks it up, and for active props uses it with I. It then checks the
 * result, either through screen lines such as "monster slime hp a/b" and "hero … hp a/b" or by
 * reading hero, monster and bag fields directly. SlimeAt parks the slime, because a moving slime
 * would make distances and hit counts vary.
 */
using System;
using Solvenex.Host;
using UnityEngine;
using Xunit;
using static Solvenex.Tests.PlayThrough;
using static Solvenex.Tests.DropsTests;

namespace Solvenex.Tests
{
    /// <summary>
    /// Props, played in the start stage: props put where the hero stands and picked up with E
    /// (Return), an active one used with I, the treasures on the status screen (Tab).
    /// </summary>
    public class PropsTests
    {
        /// <summary>The slime of the start stage, held still at x.</summary>
        static Monster SlimeAt(float x)
        {
            Monster slime = GameObject.Find("slime").GetComponent<Monster>();
            // Zero speed factor and disabled MonsterAI keep the slime where it is put; tests that
            // need it to move restore moveSpeed_factor themselves.
            slime.transform.position = new Vector3(x, 0f, 0f);
            slime.moveSpeed_factor = 0f;
            slime.GetComponent<MonsterAI>().enabled = false;
            return slime;
        }

        [Fact]
        public void ABombUsedFromTheBagFliesAheadAndBurstsOnAMonster()
        {
            ToStartStage(("Props/bomb", 0.6f, 0f), ("Monsters/slime", 0f, 2f));
            WalkTo(0.6f, 0f);
            // The bag line shows the bomb selected after it is picked up.
            string[] screen = Lines(Screen("wait 40\n" + PickUp + "wait 20\n"));
            Assert.Contains(screen, l => l.StartsWith("  bag  > bomb"));
            // it lands four ahead of where the hero faces
            SlimeAt(LocalHero.transform.position.x + LocalHero.getDir() * 4f);
            screen = Lines(Screen("tap I\nwait 120\n"));
            Assert.DoesNotContain(screen, l => l.StartsWith("  bag  > bomb"));
            // After 120 frames the bomb has left the bag and the slime shows 0/20 hp.
            Assert.Contains(screen, l => l.StartsWith("monster slime hp 0/20 dead"));
        }

        /// <summary>The looks the demon hand, the fighting horn and the titan stomp put on the hero hurt no monster
        /// beside him; the stomp's landing from a jump does, and a blow that lands hastens him (the horn).</summary>
        [Fact]
        public void TreasureLooksHurtNoOneTheStompsLandingDoesAndTheHornHastens()
        {
            ToStartStage(("Props/fighting_horn", 0.6f, 0f), ("Props/demon_hand", -0.6f, 0f), ("Props/titan_stomp", -1.8f, 0f), ("Monsters/slime", 0f, 2f));
            // The props are picked up one after another by walking onto each x position in turn.
            foreach (float x in new[] { 0.6f, -0.6f, -1.8f })
            {
                WalkTo(x, 0f);
                Player.Play("wait 40\n" + PickUp + "wait 20\n");
            }
            Monster slime = SlimeAt(LocalHero.transform.position.x + 0.4f * LocalHero.getDir());
            Player.Play("wait 120\n");
            // 120 frames with the slime 0.4 ahead still leave it at the full 20 hp, so the looks
            // alone hurt nothing.
            Assert.Equal(20, slime.propertiesInspector.CurrentHp);
            Player.Play("tap Space\nwait 60\n");
            int hp = slime.propertiesInspector.CurrentHp;
            Assert.True(hp < 20);
            // The jump's landing lowers hp; the later attack lowers it again and leaves the hero's
            // speed factor above 1.
            Player.Play(Attack + "wait 5\n");
            Assert.True(slime.propertiesInspector.CurrentHp < hp);
            Assert.True(LocalHero.moveSpeed_factor > 1f);
        }

        [Fact]
        public void AHuntersTrapSetWhereTheHeroStandsHoldsTheMonsterThatStepsOnIt()
        {
            ToStartStage(("Props/hunter_trap_prop", 0.6f, 0f), ("Monsters/slime", 0f, 2f));
            WalkTo(0.6f, 0f);
            Player.Play("wait 40\n" + PickUp + "wait 20\n");
            Monster slime = GameObject.Find("slime").GetComponent<Monster>();
            // The slime starts 3 units away and keeps its AI here, so it can follow the hero onto
            // the trap.
            slime.transform.position = new Vector3(3f, 0f, 0f);
            Player.Play("tap I\nwait 10\n");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<HunterTrapInGround>());
            // the hero walks away, the slime follows over the trap
            WalkTo(-2f, 0f);
            // Polls in steps of 10 frames, up to 200, until the slime's speed factor drops to 0.
            for (int i = 0; i < 20 && slime.moveSpeed_factor > 0f; i++)
                Player.Play("wait 10\n");
            Assert.Equal(0f, slime.moveSpeed_factor);
            // let go when the trap's four seconds are over
            Player.Play("wait 250\n");
            Assert.True(slime.moveSpeed_factor > 0f);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<HunterTrapInGround>());
        }

        [Fact]
        public void AHuntersTrapWhoseMonsterIsSlainMeanwhileIsGoneWhenItsTimeIsUp()
        {
            ToStartStage(("Props/hunter_trap_prop", 0.6f, 0f), ("Monsters/slime", 0f, 2f));
            WalkTo(0.6f, 0f);
            Player.Play("wait 40\n" + PickUp + "wait 20\n");
            Monster slime = SlimeAt(-3f);
            Player.Play("tap I\nwait 10\n");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<HunterTrapInGround>());
            // SlimeAt zeroed the speed factor, so it is reset to 1 to make the trap's hold show as
            // a change back to 0.
            slime.moveSpeed_factor = 1f;
            slime.transform.position = LocalHero.transform.position;
            Player.Play("wait 5\n");
            Assert.Equal(0f, slime.moveSpeed_factor);
            // The slime is killed while held, yet the trap must still be removed once its time is
            // up.
            slime.die();
            Player.Play("wait 250\n");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<HunterTrapInGround>());
        }

        [Fact]
        public void TheScarecrowSetBeforeTheHeroDrawsTheMonstersBlows()
        {
            ToStartStage(("Props/scarecrow_doll", 0.6f, 0f), ("Monsters/slime", 0f, 2f));
            WalkTo(0.6f, 0f);
            Player.Play("wait 40\n" + PickUp + "wait 20\ntap I\nwait 10\n");
            ScareCrow crow = Assert.Single(UnityEngine.Object.FindObjectsOfType<ScareCrow>());
            // it stands one ahead of the hero with the hero's max hp; the hero goes off (the slime dashes at
            // the one most level with it), the slime comes near the scarecrow
            Assert.Equal(LocalHero.propertiesInspector.maxHp, crow.propertiesInspector.CurrentHp);
            // The hero moves to (-3, 1), off the slime's row, and the slime is set 1.5 to the
            // right of the scarecrow.
            WalkTo(-3f, 1f);
            GameObject.Find("slime").transform.position = crow.transform.position + new Vector3(1.5f, 0f, 0f);
            Player.Play("wait 300\n");
            Assert.True(crow.propertiesInspector.CurrentHp < crow.propertiesInspector.maxHp);
            // The scarecrow has lost hp while the hero is still at 100.
            Assert.Equal(100, LocalHero.propertiesInspector.CurrentHp);
        }

        [Fact]
        public void TheSummoningSkullRaisesASkullArcherThatShootsTheMonsters()
        {
            ToStartStage(("Props/summon_skull", 0.6f, 0f), ("Monsters/slime", 0f, 2f));
            WalkTo(0.6f, 0f);
            string[] screen = Lines(Screen("wait 40\n" + PickUp + "wait 20\ntap I\nwait 300\n"));
            // The summoned archer shows as a monster line, the slime is below 20/20, and the hero
            // keeps 100/100.
            Assert.Contains(screen, l => l.StartsWith("monster skull_bow_servant hp "));
            Assert.Contains(screen, l => l.StartsWith("monster slime hp ") && !l.StartsWith("monster slime hp 20/20"));
            Assert.Contains(screen, l => l.StartsWith("hero ") && l.Contains(" hp 100/100"));
        }

        [Fact]
        public void GemsOfOneKindStackTheirAttribute()
        {
            ToStartStage(("Props/ruby", 0.6f, 0f), ("Props/ruby", 0.6f, 0f));
            WalkTo(0.6f, 0f);
            int attack = LocalHero.propertiesInspector.attack;
            Player.Play("wait 40\n" + PickUp + "wait 20\n" + PickUp + "wait 20\n");
            // Two rubies give +2 attack in total but take only one passive slot, shown on the
            // status screen as "ruby x2" after Tab and two O presses.
            Assert.Equal(attack + 2, LocalHero.propertiesInspector.attack);
            Assert.Single(Bag.passive_props);
            Assert.Contains("  [ruby x2]", Lines(Screen("tap Tab\nwait 60\ntap O\nwait 20\ntap O\nwait 20\n")));
        }

        [Fact]
        public void ALockedPropDropsOnlyOnceTheRecordsUnlockIt()
        {
            ToStartStage();
            PropsMgr props = GameSystem.propsMgr;
            // Nothing drops at level 3 until spell_book is unlocked. After that it is the only
            // level-3 active prop, and level 4 stays empty.
            Assert.Empty(props.GetActivePropsByLevel(3));
            props.UnLockProps(new System.Collections.Generic.List<string> { "spell_book" });
            Assert.Equal("spell_book", Assert.Single(props.GetActivePropsByLevel(3)).name);
            Assert.Empty(props.GetActivePropsByLevel(4));
        }

        [Fact]
        public void TheVampireToothHealsTheHeroForAKillAndShowsAmongTheTreasures()
        {
            ToStartStage(("Props/vampire_tooth", 0.6f, 0f), ("Monsters/slime", 0f, 2f));
            WalkTo(0.6f, 0f);
            Player.Play("wait 40\n" + PickUp + "wait 20\n");
            // the status screen's third page: the treasures
            Assert.Contains("  [vampire_tooth]", Lines(Screen("tap Tab\nwait 60\ntap O\nwait 20\ntap O\nwait 20\n")));
            // Tab is pressed again before fighting.
            Player.Play("tap Tab\nwait 60\n");
            Monster slime = SlimeAt(1.3f);
            LocalHero.propertiesInspector.CurrentHp = 50;
            // Up to 10 attacks, 30 frames apart, until the slime at 1.3 dies.
            for (int i = 0; i < 10 && slime.isAlive; i++)
                Player.Play(Attack + "wait 30\n");
            Assert.False(slime.isAlive);
            // 2% of 100, and one more
            Assert.Contains(Lines(Screen("wait 10\n")), l => l.StartsWith("hero ") && l.Contains(" hp 53/100"));
        }

        [Fact]
        public void TheCureElfFollowsTheHeroAndHealsItWhileItIsHurt()
        {
            ToStartStage(("Props/cure_elf", 0.6f, 0f));
            WalkTo(0.6f, 0f);
            Player.Play("wait 40\n" + PickUp + "wait 20\n");
            // At 50 hp, moved off to -1.5, the hero is healed to 60 after 300 frames, and the
            // elf's line must name the hero and read "at (0.1, 0.0)".
            LocalHero.propertiesInspector.CurrentHp = 50;
            WalkTo(-1.5f, 0f);
            // the first heal five seconds on: 10% of 100
            string[] screen = Lines(Screen("wait 300\n"));
            Assert.Contains(screen, l => l.StartsWith("hero ") && l.Contains(" hp 60/100"));
            string elf = Array.Find(screen, l => l.StartsWith("elf Cure elf beside " + LocalHero.name));
            Assert.NotNull(elf);
            Assert.Contains(" at (0.1, 0.0)", elf);
        }

        [Fact]
        public void ATreasureAlreadyHeldIsRefusedWithTheAlreadyHadLine()
        {
            ToStartStage(("Props/eyepatch", 0.6f, 0f), ("Props/eyepatch", 0.6f, 0f));
            WalkTo(0.6f, 0f);
            Player.Play("wait 40\n" + PickUp + "wait 20\n");
            // The second eyepatch is refused with the already-have line; one eyepatch stays on the
            // ground and the bag holds one passive prop.
            string[] screen = Lines(Screen(PickUp + "wait 90\n"));
            Assert.Contains("  I already have Eyepatch.", screen);
            Assert.Single(Ground(screen), l => l.StartsWith("item Eyepatch at"));
            Assert.Single(Bag.passive_props);
        }
    }
}
