using System;
using Solvenex.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// The developers' own tools, turned on by the TEST_SCENE setting as a developer pressed Play
    /// with them in the scene: the stage jump and the server's hotkeys.
    /// </summary>
    public class DevToolsTests
    {
        /// <summary>With TEST_SCENE naming a stage, a played record through the start stage up to its hall,
        /// then the test's own steps; the setting is gone after.</summary>
        static void WithTools(string stage, Action then)
        {
            Environment.SetEnvironmentVariable("TEST_SCENE", stage);
            try
            {
                StartAtMenu(Played(0));
                Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro + "press RightArrow\nwait 120\nrelease RightArrow\nwait 90\n");
                then();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TEST_SCENE", null);
            }
        }

        [Fact]
        public void TheHallsWayOutGoesToTheStageTheSettingNames()
        {
            WithTools("level_2_room_UP", () =>
            {
                Assert.Equal(StartStage, SceneManager.GetActiveScene().name);
                Player.Play("press RightArrow\nwait 150\nrelease RightArrow\nwait 60\n");
                Assert.Equal("level_2_room_UP", SceneManager.GetActiveScene().name);
            });
        }

        [Fact]
        public void TheSoulHotkeyFillsEveryHerosBag()
        {
            WithTools("level_2_room_UP", () =>
            {
                BagSystem bag = GameSystem.bagMgr.GetBagSystem(LocalHero.name);
                int souls = bag.GetSoul();
                Player.Play("tap G\n");
                Assert.Equal(souls + 1000, bag.GetSoul());
            });
        }
    }
}
