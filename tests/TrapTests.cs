using System;
using System.Linq;
using Solvenex.Host;
using UnityEngine;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// Traps, hazards and transformations, played as a player would: a trap's strike and its
    /// burn, a barrel set off, a hero turned into a dog and back, and a monster into a frog and back.
    /// </summary>
    public class TrapTests
    {
        /// <summary>A played record into the start stage, with a trap of that path where the hero lands.</summary>
        static GameObject StartWithTrap(string path, float x)
        {
            StartAtMenu(Played(0));
            GameObject trap = null;
            StageContents.Add(StartStage, stage => trap = Traps.Place(stage, path, x, 0f));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
            return trap;
        }

        [Fact]
        public void TheSpearTrapHurtsTheHeroStandingInIt()
        {
            StartWithTrap(Traps.Spear, 0f);
            Assert.True(LocalHero.propertiesInspector.CurrentHp < LocalHero.propertiesInspector.maxHp);
        }

        [Fact]
        public void ATrapsHitGivesTheHeroWhoWalksIntoItItsDebuff()
        {
            StartWithTrap(Traps.Fire, 1.5f);
            int hp = LocalHero.propertiesInspector.CurrentHp;
            string screen = Screen("press RightArrow\nwait 32\nrelease RightArrow\n");
            for (int i = 0; i < 30 && !screen.Contains(", burned"); i++)
                screen = Screen("wait 5\n");
            Assert.Contains(", burned", screen);
            Assert.True(LocalHero.propertiesInspector.CurrentHp < hp);
        }

        [Fact]
        public void AHitPowderBarrelBlowsUpAndHurtsTheHeroBesideIt()
        {
            GameObject barrel = StartWithTrap(Traps.PowderBarrel, 0.5f);
            int hp = LocalHero.propertiesInspector.CurrentHp;
            Player.Play("tap RightArrow\nwait 10\n" + Attack + "wait 60\n");
            Assert.True(barrel == null);
            Assert.True(LocalHero.propertiesInspector.CurrentHp < hp);
        }

        /// <summary>A played record into the start stage (with the part given, if any) with the developers' hotkeys
        /// on (TEST_SCENE), then the keys given; the test goes on with the tools on.</summary>
        static void WithHotkeys(Action<GameStage> part, string keys, Action test)
        {
            Environment.SetEnvironmentVariable("TEST_SCENE", "level_1_stage_UP_Right");
            try
            {
                StartAtMenu(Played(0));
                if (part != null)
                    StageContents.Add(StartStage, part);
                Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro + keys);
                test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TEST_SCENE", null);
            }
        }

        [Fact]
        public void TheDogHotkeyTurnsTheHeroIntoADogUntilItsTimeIsUp()
        {
            WithHotkeys(null, "tap P\nwait 30\n", () =>
            {
                CharacterAnimal dog = UnityEngine.Object.FindObjectsOfType<CharacterAnimal>().Single();
                Assert.Equal(PlayerType.CharaDog, dog.playerType);
                float x = LocalHero.transform.position.x;
                Player.Play("press LeftArrow\nwait 30\nrelease LeftArrow\n");
                Assert.True(LocalHero.transform.position.x < x);
                Assert.Equal(LocalHero.transform.position.x, dog.transform.position.x, 2);

                // half of its 20 s for the local player's hero, then its fall back into the hero
                Player.Play("wait 700\n");
                Assert.Empty(UnityEngine.Object.FindObjectsOfType<CharacterAnimal>());
                Assert.True(LocalHero.transform.Find("noumenon/body").GetComponent<SpriteRenderer>().enabled);
                Player.Play(Attack + "wait 5\n");
                Assert.Contains(", attacking", Screen(""));
            });
        }

        [Fact]
        public void TheFrogHotkeyTurnsAMonsterIntoAFrogThatTurnsBackWhenItsTimeIsUp()
        {
            WithHotkeys(stage => MonsterKinds.Spawn(stage, MonsterPrefabs.GuardPath, 3f, 0f), "tap U\nwait 30\n", () =>
            {
                MonsterAI guard = GameObject.Find("castle_guard").GetComponent<MonsterAI>();
                Assert.Single(UnityEngine.Object.FindObjectsOfType<MonsterAnimal>());
                Assert.False(guard.enabled);

                // 6 s give or take a fifth, then its die clip gives the monster back
                Player.Play("wait 480\n");
                Assert.Empty(UnityEngine.Object.FindObjectsOfType<MonsterAnimal>());
                Assert.True(guard.enabled);
                Assert.True(guard.transform.Find("noumenon/body").GetComponent<SpriteRenderer>().enabled);
            });
        }
    }
}
