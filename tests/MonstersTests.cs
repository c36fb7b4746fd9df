using System;
using System.Linq;
using Solvenex.Host;
using UnityEngine;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// The monsters met in the start stage, where each test puts the kinds it needs beside the hero
    /// (at (0, 0)): a strike and a shot that hurt the hero, a kill, and the rules of the kinds' own branches.
    /// </summary>
    public class MonstersTests
    {
        /// <summary>A played record to the start stage, with monsters of those prefab paths at those places.</summary>
        static void InStartStage(params (string path, float x, float y)[] monsters)
        {
            StartAtMenu(Played(0));
            foreach (var m in monsters)
                MonsterKinds.Place(StartStage, m.path, m.x, m.y);
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice);
        }

        /// <summary>The same, with a part of the start stage of the test's own.</summary>
        static void InStartStage(Action<GameStage> part)
        {
            StartAtMenu(Played(0));
            StageContents.Add(StartStage, part);
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice);
        }

        static void Until(Func<bool> condition, int max, string what)
        {
            for (int i = 0; i < max && !condition(); i++)
                Player.Play("wait 1");
            Assert.True(condition(), what);
        }

        static Monster Find(string name)
        {
            return GameObject.Find(name).GetComponent<Monster>();
        }

        static int HeroHp
        {
            get { return LocalHero.propertiesInspector.CurrentHp; }
        }

        [Fact]
        public void AGoblinsStrikeHurtsTheHero()
        {
            InStartStage((GoblinPrefabs.Goblin, 1.5f, 0f));
            Until(() => HeroHp < 100, 600, "the goblin's strike lands");
            // its attack of 6 against the hero's defence
            Assert.Equal(95, HeroHp);
            Assert.Contains(Lines(Screen("")), l => l.StartsWith("monster goblin hp 30/30 at"));
        }

        [Fact]
        public void TheHerosBlowsKillARootedPlantWhichDropsItsSoul()
        {
            InStartStage((PlantPrefabs.Shooter, 1f, 0f));
            Monster plant = Find("plant_shooter");
            for (int i = 0; i < 30 && plant.isAlive; i++)
                Player.Play(Attack + "wait 20\n");
            Assert.False(plant.isAlive);
            string screen = Screen("wait 60\n");
            Assert.Contains("monster plant_shooter hp 0/50 dead at", screen);
            // its soul, on the ground
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Soul>());
        }

        [Fact]
        public void AShootersArrowHurtsTheHeroFromAfar()
        {
            InStartStage((GoblinPrefabs.Shooter, 4f, 0f));
            Monster shooter = Find("goblin_shooter");
            bool flew = false;
            // the hero's worn gear may have rolled extra hp
            int full = HeroHp;
            for (int i = 0; i < 600 && HeroHp == full; i++)
            {
                Player.Play("wait 1");
                flew |= GameObject.Find("arrow") != null;
            }
            Assert.True(flew);
            Assert.True(HeroHp < full);
            Assert.True(shooter.transform.position.x > 2f);
        }

        [Fact]
        public void ABurningBulletBurnsTheHeroOnAfterItsHitUntilTheBurnEnds()
        {
            InStartStage((BeastPrefabs.Tortoise, 3f, 0f));
            Until(() => Screen("").Contains(", burned"), 600, "a fire bullet burns the hero");
            UnityEngine.Object.Destroy(Find("missle_tortoise").gameObject);
            Player.Play("wait 2");
            int hp = HeroHp;
            // a tick a second, for 4 seconds
            string screen = Screen("wait 70\n");
            Assert.Contains(", burned", screen);
            Assert.True(HeroHp < hp, screen);
            Assert.DoesNotContain(", burned", Screen("wait 240\n"));
        }

        [Fact]
        public void ABomberStaggeredWhileCarryingABombBlowsItUpInHand()
        {
            InStartStage(GoblinPrefabs.BomberCorner);
            Monster bomber = Find("goblin_bomber");
            Anim_Goblin_Bomber anim = bomber.GetComponent<Anim_Goblin_Bomber>();
            // carried (idle_sp, move_sp): at the mortar a hit no longer sets it off
            Until(() => anim.isHoldBomb() && anim.cur_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.mortar")
                && GameObject.Find("bomb") == null, 600, "the bomber carries a bomb");
            // a blow hard enough to stagger it, as BodyCollideDetector hands it on
            bomber.HardValueHandle(3, 0.2f, new Vector3(-1f, 0f, 0f), 0.8f);
            GameObject bomb = GameObject.Find("bomb(Clone)");
            Assert.NotNull(bomb);
            // its blast hurts the bomber itself
            Until(() => bomber.propertiesInspector.CurrentHp < 45, 120, "the blast hurts the bomber");
        }

        [Fact]
        public void ADrummersBeatSpeedsUpTheOtherGoblinsUntilItIsGone()
        {
            InStartStage((GoblinPrefabs.Drummer, 3f, 0f), (GoblinPrefabs.Goblin, 4f, 1f));
            Monster goblin = Find("goblin");
            Until(() => goblin.moveSpeed_factor > 1f, 600, "the drum inspires the goblin");
            Assert.Equal(1.25f, goblin.anim_speed_factor);
            Assert.NotNull(goblin.transform.Find("noumenon/body/head/inspire"));
            Assert.Equal(1f, Find("goblin_drummer").moveSpeed_factor);

            UnityEngine.Object.Destroy(Find("goblin_drummer").gameObject);
            Player.Play("wait 2");
            Assert.Equal(1f, goblin.moveSpeed_factor);
            Assert.Null(goblin.transform.Find("noumenon/body/head/inspire"));
        }

        [Fact]
        public void AGoblinGateLetsOutAGoblinThatFadesInAndGoesForAHero()
        {
            InStartStage((GoblinPrefabs.Gate, 3f, 0f));
            Until(() => UnityEngine.Object.FindObjectsOfType<MonsterAI>().Length > 0, 600, "the gate lets a goblin out");
            MonsterAI born = UnityEngine.Object.FindObjectsOfType<MonsterAI>()[0];
            Assert.False(born.enabled);
            Until(() => born.enabled, 300, "the goblin has faded in");
            Assert.Same(LocalHero.transform, born.getAttackTarget());
            Assert.Contains(born.name, new[] { "goblin", "goblin_shooter", "goblin_mage", "goblin_berserker" });
        }

        [Fact]
        public void AChargingBoarIsStoppedByTheRoomsWall()
        {
            // it charges at the hero (at 0) from the left and runs on past it, toward the room's right wall (x 8)
            InStartStage((BeastPrefabs.ZombieBoar, -5f, 0f));
            Monster boar = Find("zombie_boar");
            float farthest = float.MinValue;
            for (int i = 0; i < 900; i++)
            {
                Player.Play("wait 1");
                farthest = Math.Max(farthest, boar.transform.position.x);
            }
            Assert.True(farthest > 6f, "it runs up to the wall: " + farthest);
            Assert.True(farthest < 8f, "the wall stops it: " + farthest);
        }

        [Fact]
        public void ASlainBatFallsBeforeItLiesDeadAndDropsItsSoul()
        {
            InStartStage((BeastPrefabs.Bat, 2f, 0f));
            Monster bat = Find("bat");
            Until(() => Screen("").Contains("monster bat hp 20/20 at") && !Screen("").Contains(", unactivated"), 300, "the bat flies");
            // a killing blow, as BodyCollideDetector hands on a landed one
            int damage = bat.BeAttacked(100, 0.2f, false, 1, LocalHero.transform);
            bat.HardValueHandle(1, 0.2f, new Vector3(-1f, 0f, 0f), 0.8f, damage);
            Assert.Contains(", beKnockedDown", Screen("wait 2\n"));
            Until(() => Screen("").Contains(", die"), 60, "the bat lies dead");
            Assert.Contains("monster bat hp 0/20 dead at", Screen(""));
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Soul>());
        }
    }
}
