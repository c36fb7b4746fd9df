using UnityEngine.SceneManagement;
using Solvenex.Host;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// Stage progression (issue 13): from the start stage's hall through the stages GameStageCtrl picks, the
    /// way back, the level change and the locked gate, played with keys as a player would.
    /// </summary>
    public class StageProgressionTests
    {
        /// <summary>From the menu, a played record in slot 1, through the start stage's gate up to the hall.</summary>
        static void ToHall()
        {
            StartAtMenu(Played(0));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro + "press RightArrow\nwait 120\nrelease RightArrow\nwait 90\n");
        }

        /// <summary>Holds a key long enough to cross a stage and go through the way at its end.</summary>
        static string Walk(string key)
        {
            return "press " + key + "\nwait 150\nrelease " + key + "\nwait 60\n";
        }

        [Fact]
        public void AWayOutLoadsTheStageGameStageCtrlPickedAndTheWayBackReturns()
        {
            ToHall();
            GameStageCtrl ctrl = GameSystem.stageCtrl;
            string picked = ctrl.cur_stage.exit_ways[0].to_scene_name;
            Assert.Equal("level_1_stage_LEFT_Right", picked);

            string[] screen = Lines(Screen(Walk("RightArrow")));
            Assert.Equal("== " + picked + " ==", screen[0]);
            Assert.Contains("stage The goblin tower: corridor", screen);
            Assert.Equal(1, ctrl.stageIndex);

            screen = Lines(Screen(Walk("LeftArrow")));
            Assert.Contains("stage The castle hall", screen);
            Assert.Equal(1, ctrl.stageIndex);
        }
    }
}
