using System;
using System.Collections.Generic;
using System.Reflection;
using Solvenex.Host;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// A record's first game: the chapter-0 story and the tutorial between the record screen and the
    /// start stage, played with keys, and the rules that path rests on: the earl's dialog, a hero's blows on
    /// the tutorial's slime, the gates that wait for every hero, and the slime's AI choosing a move.
    /// </summary>
    public class FirstGameTests
    {
        const string Story = "chapter0_scene1_dukeSecretRoom";
        const string Tutor = "chapter2_scene1_tutor";

        /// <summary>A hero right of this x is in the tutorial's second room (the rooms are 30 apart along x).</summary>
        const float SecondRoom = 20f;

        static string Scene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        static InputController.InputLayer Layer
        {
            get { return GameSystem.inputCtrl.inputLayer; }
        }

        /// <summary>Runs frames until the condition holds; fails after max frames.</summary>
        static void Until(Func<bool> condition, int max, string what)
        {
            for (int i = 0; i < max && !condition(); i++)
                Player.Play("wait 1");
            Assert.True(condition(), what);
        }

        /// <summary>Single player on a fresh slot 1: the story, as the earl walks in.</summary>
        static void ToStory()
        {
            StartAtMenu();
            Player.Play(SinglePlayer + StartSlot(1));
            Assert.Equal(Story, Scene);
        }

        /// <summary>The story played with the pick-up key through to the tutorial, where the hero has
        /// input.</summary>
        static void ToTutorial()
        {
            ToStory();
            for (int i = 0; i < 100 && Scene == Story; i++)
                Player.Play(PickUp + "wait 30\n");
            Until(() => Scene == Tutor && Layer == InputController.InputLayer.GAME, 600, "the tutorial gives the hero input");
        }

        /// <summary>The hero walks right onto the room's gate and on into the next room.</summary>
        static void ThroughGate()
        {
            Player.Play("press RightArrow\n");
            Until(() => Layer == InputController.InputLayer.IGNORE, 600, "the gate takes the hero");
            Player.Play("release RightArrow\n");
            Until(() => Layer == InputController.InputLayer.GAME, 300, "the hero has input in the next room");
        }

        static Monster Slime
        {
            get { return GameObject.Find("slime").GetComponent<Monster>(); }
        }

        [Fact]
        public void AFirstGameRunsTheStoryAndTheTutorialToTheStartStageAndTheRecordIsNoLongerNew()
        {
            ToTutorial();
            Assert.Single(GameSystem.heros);
            ThroughGate();
            ThroughGate();
            ThroughGate();
            // the last room is a cut-scene: no keys until the start stage
            Until(() => Scene == StartStage, 1800, "the tutorial ends in the start stage");
            Assert.False(GameSystem.gameDataMgr.recordMgr_list[0].isFirstTime);
            Assert.Equal(0, GameSystem.bagMgr.GetBagSystem(LocalHero.name).GetSoul());
            Assert.Contains("  Where... am I?", Lines(Screen("wait 330\n")));
            Assert.True(Convert.ToBoolean(Saved(1)["isFirstTime"]));

            // back to the main menu: the record is saved, and slot 1 is played
            Player.Play("wait 200\n" + Exit + Down + PickUp + "wait 450\n");
            Assert.False(Convert.ToBoolean(Saved(1)["isFirstTime"]));
            Assert.Contains(Lines(Screen(SinglePlayer)), l => l.StartsWith("> Record 1  Round  1  Level  0  "));
        }

        [Fact]
        public void TheEarlsLinesGoOnOnlyWithPickUpAndAPressFirstShowsTheWholeLine()
        {
            ToStory();
            const string first = "  At last, the seal is broken.";
            Func<string, bool> writing = l => l.StartsWith("  At") && l != first;
            Until(() => Array.Exists(Lines(Screen("")), l => writing(l)), 200, "the earl's first line is being written");
            Assert.Equal(InputController.InputLayer.Listener, Layer);
            string screen = Screen(Attack + Jump + Right);
            Assert.True(Array.Exists(Lines(screen), l => writing(l)), screen);
            Assert.Contains(first, Lines(Screen(PickUp)));
            Assert.Contains("  Press to go on  E", Lines(Screen("")));
            screen = Screen(PickUp + "wait 20\n");
            Assert.False(screen.Contains("At last"), screen);
            Assert.True(Array.Exists(Lines(screen), l => l.StartsWith("  Come") && l != "  Come forth, servant of the abyss!"), screen);

            // the rest of the second line, the last line and all of it: his next press opens the portal
            Player.Play(PickUp + PickUp + PickUp);
            Assert.False(GameObject.Find("portal") != null);
            Player.Play(PickUp);
            Assert.True(GameObject.Find("portal") != null);
        }

        [Fact]
        public void EachSwingThatReachesTheSlimeHitsItOnceAndItsDeathBringsTheItemHints()
        {
            ToTutorial();
            ThroughGate();
            Monster slime = Slime;
            Hero hero = LocalHero;
            Assert.Equal(20, slime.propertiesInspector.CurrentHp);
            // no critical blow
            hero.propertiesInspector.critical = 0;
            List<int> blows = new List<int>();
            for (int i = 0; i < 40 && slime.isAlive; i++)
            {
                // step up to it while it is out of reach, else swing
                if (slime.transform.position.x - hero.transform.position.x > 0.9f)
                {
                    Player.Play("press RightArrow\nwait 5\nrelease RightArrow\nwait 10\n");
                    continue;
                }
                int hp = slime.propertiesInspector.CurrentHp;
                Player.Play(Attack + "wait 30\n");
                if (slime.propertiesInspector.CurrentHp != hp)
                    blows.Add(hp - slime.propertiesInspector.CurrentHp);
            }
            // the hero's attack (the sword's 15 and what its roll added) against the slime's defence of 1,
            // one blow a swing
            Assert.False(slime.isAlive);
            List<int> expected = new List<int>();
            for (int left = 20; left > 0; left -= hero.propertiesInspector.attack - 1)
                expected.Add(System.Math.Min(hero.propertiesInspector.attack - 1, left));
            Assert.Equal(expected, blows);
            string[] screen = Lines(Screen("wait 90\n"));
            Assert.Contains("  Press  E  to pick up", screen);
            Assert.Contains("  Press  I  to use an item", screen);
            // its body is gone
            Assert.DoesNotContain("monster slime", string.Join("\n", screen));
            // Chapter2MonsterItemDrop's drop, on the ground
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Equipment>(), e => e.itemName == "great_axe" && e.owner == null);
        }

        [Fact]
        public void AGateTakesNoHeroOnUntilEveryHeroStandsOnIt()
        {
            ToStory();
            // a second player, as SpawnPlayer adds one per controller
            for (int i = 0; i < 100 && Scene == Story; i++)
                Player.Play(PickUp + "wait 30\n");
            Until(() => Scene == Tutor && GameSystem.heros.Count == 1, 300, "the tutorial spawns the hero");
            ClientScene.AddPlayer(8);
            Until(() => GameSystem.heros.Count == 2 && Layer == InputController.InputLayer.GAME, 600, "both heroes are in");
            Hero first = GameSystem.heros[0];
            Hero second = GameSystem.heros[1];
            Assert.Equal(8, second.playerControllerId);
            Transform gate = GameObject.Find("stage_change_1/gate").transform;

            Player.Play("press RightArrow\n");
            Until(() => first.transform.position.x > gate.position.x, 300, "the first hero reaches the gate");
            Player.Play("release RightArrow\nwait 60\n");
            Assert.Equal(InputController.InputLayer.GAME, Layer);
            Assert.True(first.transform.position.x < SecondRoom);
            Assert.False(GameObject.Find("tutor_part2") != null);

            second.transform.position = gate.position;
            Until(() => Layer == InputController.InputLayer.IGNORE, 10, "the gate takes both heroes");
            Player.Play("wait 120\n");
            Assert.True(first.transform.position.x > SecondRoom);
            Assert.True(second.transform.position.x > SecondRoom);
            Assert.True(GameObject.Find("tutor_part2") != null);
        }

        [Fact]
        public void TheSlimeWithNoMoveRunningChoosesToRestOrToComeAtTheHero()
        {
            ToTutorial();
            ThroughGate();
            MonsterAI ai = Slime.GetComponent<MonsterAI>();
            FieldInfo moveType = typeof(MonsterAI).GetField("m_moveType", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.Equal("None", moveType.GetValue(ai).ToString());
            float x = Slime.transform.position.x;

            // a step towards it: it sees the hero, and its AI picks a move where none runs
            Player.Play("press RightArrow\nwait 20\nrelease RightArrow\n");
            string chosen = "None";
            for (int i = 0; i < 120 && chosen == "None"; i++)
            {
                Player.Play("wait 1");
                chosen = moveType.GetValue(ai).ToString();
            }
            Assert.Contains(chosen, new[] { "Rest", "MoveToTargetYPrefered" });
            Player.Play("wait 60\n");
            if (chosen == "MoveToTargetYPrefered")
                Assert.True(Slime.transform.position.x < x - 0.5f);
        }
    }
}
