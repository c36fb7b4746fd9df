using System;
using System.Linq;
using Solvenex.Host;
using UnityEngine;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// Traps, hazards and transformations (issue 21), played as a player would: a trap's strike, a barrel set
    /// off, and a hero turned into a dog and back.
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
        public void AHitPowderBarrelBlowsUpAndHurtsTheHeroBesideIt()
        {
            GameObject barrel = StartWithTrap(Traps.PowderBarrel, 0.5f);
            int hp = LocalHero.propertiesInspector.CurrentHp;
            Player.Play("tap RightArrow\nwait 10\n" + Attack + "wait 60\n");
            Assert.True(barrel == null);
            Assert.True(LocalHero.propertiesInspector.CurrentHp < hp);
        }

        [Fact]
        public void TheDogHotkeyTurnsTheHeroIntoADogUntilItsTimeIsUp()
        {
            Environment.SetEnvironmentVariable("TEST_SCENE", "level_1_stage_UP_Right");
            try
            {
                StartAtMenu(Played(0));
                Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro + "tap P\nwait 30\n");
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
            }
            finally
            {
                Environment.SetEnvironmentVariable("TEST_SCENE", null);
            }
        }
    }
}
