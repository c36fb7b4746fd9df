using System.Collections.Generic;
using MiniJSON;
using Solvenex.Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// The bosses, the final room and a new round (issue 16), played as a player would: the hall's way out is
    /// pointed at a boss room (the stage rule reaches it only after four stages), the boss fought to its death.
    /// </summary>
    public class BossTests
    {
        readonly ITestOutputHelper output;

        public BossTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        /// <summary>From the menu, a played record in slot 1, through the start stage up to the hall, and out of
        /// its way to the boss room.</summary>
        static void ToBossRoom(string scene)
        {
            StartAtMenu(Played(0));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro + "press RightArrow\nwait 120\nrelease RightArrow\nwait 90\n");
            GameSystem.stageCtrl.cur_stage.exit_ways[0].to_scene_name = scene;
            Player.Play("press RightArrow\nwait 150\nrelease RightArrow\nwait 30\n");
        }

        [Fact]
        public void TheDevilSpiderFightsDiesAndTheGateOpens()
        {
            ToBossRoom("boss_devil_spider");
            output.WriteLine(Screen("wait 1\n"));
            string screen = Screen("wait 300\n");
            output.WriteLine(screen);
            Assert.Contains("  boss hp [##########]", Lines(screen));
            Monster spider = GameObject.Find("devil_spider").GetComponent<Monster>();
            // worn down: the last blows
            spider.propertiesInspector.CurrentHp = 15;
            // the hero stands at its side and strikes until it falls
            for (int i = 0; i < 8 && spider.isAlive; i++)
            {
                LocalHero.transform.position = spider.transform.position - new Vector3(1f, 0f, 0f);
                LocalHero.changeDir(1);
                Player.Play(Attack + "wait 15\n");
            }
            screen = Screen("wait 240\n");
            output.WriteLine(screen);
            Assert.Contains("monster devil_spider hp 0/600 dead at", screen);
            Assert.DoesNotContain("boss hp", screen);
            Assert.NotNull(GameObject.Find("gold_chest(Clone)"));
            Gate gate = GameObject.Find("boss_gate").GetComponent<Gate>();
            Assert.True(gate.isOpen);
            Assert.True(gate.stageWay.GetComponent<Collider2D>().enabled);
        }

        [Fact]
        public void TheFinalRoomRaisesTheRoundSavesItAndGoesBackToTheMenu()
        {
            ToBossRoom("chapterFinal_dukeSecretRoom_firstRound");
            // the heroes walk in, the daggers strike, the figure walks in and turns into the earl, who speaks
            string screen = Screen("wait 600\n");
            Assert.Contains("You came all", screen);
            Assert.Equal(1, GameSettingMgr.singleton.gameRound);
            // his last line, then the round goes up, the record is saved and the ending shows
            screen = Screen("wait 720\n");
            Assert.Contains("  The end", Lines(screen));
            Dictionary<string, object> record = Saved(1);
            Assert.Equal(2L, record["gameRound"]);
            Assert.Equal(true, record["isGameRoundUp"]);
            List<object> trees = (List<object>)((Dictionary<string, object>)record["genius"])["tree_list"];
            Assert.Equal(true, ((Dictionary<string, object>)trees[3])["isUnLock"]);
            // then the main menu, and the record is in its second round
            Assert.Equal("== MainMenu ==", Lines(Screen("wait 500\n"))[0]);
            Assert.Contains("> Record 1  Round  2", Screen("wait 300\n" + SinglePlayer));
        }
    }
}
