using System;
using Solvenex.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// Death, game over and revive, and local co-op played with two devices, the keyboard and a pad:
    /// a fallen single player ends in the game-over menu, whose restart goes to the talent screen (after the
    /// first-death scene, once); in co-op a fallen hero waits for the other, who revives it with a timed press,
    /// and only both fallen is game over.
    /// </summary>
    public class DeathTests
    {
        /// <summary>A hit no hero survives, through the hero's own damage path.</summary>
        static void Fall(Hero hero)
        {
            hero.BeAttacked(10000, 0.5f);
        }

        const string Pad = "pad1";

        /// <summary>From the banner to the menu risen and taking keys: 1 s, 2 s, the banner's 2 s, the
        /// menu's slide.</summary>
        const string ToGameOverMenu = "wait 420\n";

        static string PadTap(string control)
        {
            return "tap " + Pad + "." + control + "\n";
        }

        /// <summary>Single player on a played record, to the start stage with input.</summary>
        static void ToStartStage()
        {
            StartAtMenu(Played(0));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
        }

        /// <summary>Local co-op from the menu, the keyboard for player 1 and the pad for player 2, to the
        /// record screen, with two played records.</summary>
        static void ToCoopRecordScreen()
        {
            StartAtMenu(Played(0), Played(0));
            Player.Play("plug " + Pad + "\n" + Down + PickUp + "wait 100\n" + Down + Right + Down + PickUp + "wait 300\n");
        }

        /// <summary>On from the record screen, each player choosing a record in turn and sacrificing on
        /// the talent screen, to the start stage with input.</summary>
        static void ToCoopStartStage()
        {
            ToCoopRecordScreen();
            // player 1 takes slot 1, then player 2 slot 2 on the pad (its menu's pick-up is the right trigger)
            Player.Play(StartSlot(1).Replace("wait 200\n", "wait 10\n"));
            Player.Play(PadTap("DPadDown") + PadTap("RightTrigger") + "wait 5\n" + PadTap("RightTrigger") + "wait 300\n");
            // the pad's exit in play is Action7
            Player.Play(Sacrifice + PadTap("Action7") + PadTap("RightTrigger") + "wait 300\n" + Intro);
        }

        [Fact]
        public void AFallenHeroEndsInTheGameOverMenuAndRestartGoesToTheTalentScreenAfterTheFirstDeathSceneOnce()
        {
            ToStartStage();
            // as a record fresh from the tutorial has it: its first death still to come
            GameSystem.gameDataMgr.recordMgr_list[0].isFirstDeath = true;
            Fall(LocalHero);
            string[] screen = Lines(Screen("wait 200\n"));
            Assert.Contains("  Game over", screen);
            Assert.Contains(screen, l => l.StartsWith("hero character_") && l.Contains(" hp 0/100 dead"));
            screen = Lines(Screen("wait 220\n"));
            Assert.DoesNotContain("  Game over", screen);
            Assert.Contains("  Press to try again  E", screen);
            Assert.Equal(InputController.InputLayer.OverMenu, GameSystem.inputCtrl.inputLayer);

            screen = Lines(Screen(PickUp + "wait 150\n"));
            Assert.Equal("== GeniusUI ==", screen[0]);
            Assert.Contains("  You died. The demon smiles: your soul is his now.", screen);
            Assert.DoesNotContain("  Sacrifice and go", screen);
            screen = Lines(Screen("wait 200\n"));
            Assert.Contains("  Sacrifice and go", screen);
            Assert.DoesNotContain("  You died. The demon smiles: your soul is his now.", screen);

            // the sacrifice saves the record, its first death behind it; the next death goes straight on
            Player.Play(Sacrifice + Intro);
            Assert.Equal(StartStage, SceneManager.GetActiveScene().name);
            Assert.False(Convert.ToBoolean(Saved(1)["isFirstDeath"]));
            Fall(LocalHero);
            screen = Lines(Screen(ToGameOverMenu + PickUp + "wait 150\n"));
            Assert.Contains("  Sacrifice and go", screen);
            Assert.DoesNotContain("  You died. The demon smiles: your soul is his now.", screen);
        }

        [Fact]
        public void InCoopEachDeviceDrivesItsOwnHeroAndAFallenHeroIsRevivedByTheOther()
        {
            ToCoopStartStage();
            Assert.Equal(2, GameSystem.heros.Count);
            Hero keys = GameSystem.heros[0], pad = GameSystem.heros[1];
            float keysX = keys.transform.position.x, padX = pad.transform.position.x;
            Player.Play("press LeftArrow\npress " + Pad + ".DPadRight\nwait 20\nrelease LeftArrow\nrelease " + Pad + ".DPadRight\n");
            Assert.True(keys.transform.position.x < keysX - 0.5f);
            Assert.True(pad.transform.position.x > padX + 0.5f);

            Fall(pad);
            string[] screen = Lines(Screen("wait 60\n"));
            Assert.Contains("  Help me up", screen);
            Assert.Contains(screen, l => l.StartsWith("hero " + pad.name + " hp 0/100 dead"));
            // the other walks back to it and presses pick-up: the bar runs for 5 s, and a second press in
            // its zone (always around 3.5 s in) revives
            screen = Lines(Screen("press RightArrow\nwait 40\nrelease RightArrow\n" + PickUp + "wait 200\n"));
            Assert.Contains("  Press again in the zone", screen);
            Assert.DoesNotContain("  Help me up", screen);
            screen = Lines(Screen(PickUp + "wait 60\n"));
            Assert.True(pad.isAlive);
            Assert.True(pad.propertiesInspector.CurrentHp > 0);
            Assert.DoesNotContain("  Press again in the zone", screen);
            Assert.DoesNotContain("  Help me up", screen);
        }

        [Fact]
        public void TheCoopRecordScreenTakesEachPlayersDeviceInTurnAndASlotOnce()
        {
            ToCoopRecordScreen();
            // player 1's turn: the pad moves nothing, the keyboard's Return opens the slot's menu
            Assert.Contains("> Record 1  Round  1  Level  0  2024/05/01 10:30", Lines(Screen(PadTap("DPadDown"))));
            Assert.Contains("  What do you want to do with this record?", Lines(Screen(PickUp)));
            string[] screen = Lines(Screen(PickUp + "wait 10\n"));
            Assert.Contains(screen, l => l.StartsWith("> Record 1  Round (grey)"));
            // player 2's turn: the keyboard moves nothing, and the slot player 1 took cannot be taken
            Assert.Contains(Lines(Screen(Down)), l => l.StartsWith("> Record 1"));
            Assert.DoesNotContain("  What do you want to do with this record?", Lines(Screen(PadTap("RightTrigger"))));
            Assert.Contains("  What do you want to do with this record?", Lines(Screen(PadTap("DPadDown") + PadTap("RightTrigger"))));
            Player.Play(PadTap("RightTrigger"));
            Assert.Equal(new[] { 0, 1 }, GameSystem.gameDataMgr.recordMgr_list.ConvertAll(r => r.record_index));
        }

        [Fact]
        public void OneFallenHeroIsNoGameOverButBothFallenAreAndTheRecordsAreSaved()
        {
            ToCoopStartStage();
            Fall(GameSystem.heros[1]);
            string[] screen = Lines(Screen(ToGameOverMenu));
            Assert.DoesNotContain("  Press to try again  E", screen);
            Assert.Equal(InputController.InputLayer.GAME, GameSystem.inputCtrl.inputLayer);

            // the records as they were before the talent screen saved them
            SaveRecords(Played(0), Played(0));
            Fall(GameSystem.heros[0]);
            screen = Lines(Screen(ToGameOverMenu));
            Assert.Contains(screen, l => l.StartsWith("  Press to try again"));
            Assert.NotEqual("2024/05/01 10:30", Saved(1)["time"]);
            Assert.NotEqual("2024/05/01 10:30", Saved(2)["time"]);
        }

        [Fact]
        public void ASecondPressOutsideTheZoneRevivesNoOneAndTheTipComesBack()
        {
            ToCoopStartStage();
            Hero keys = GameSystem.heros[0], pad = GameSystem.heros[1];
            // the heroes stand side by side as they come in
            Fall(pad);
            string[] screen = Lines(Screen("wait 60\n" + PickUp + "wait 30\n" + PickUp + "wait 5\n"));
            Assert.False(pad.isAlive);
            Assert.Contains("  Help me up", screen);
            Assert.DoesNotContain("  Press again in the zone", screen);
            // a hero who is saving no one moves again
            float x = keys.transform.position.x;
            Player.Play("press RightArrow\nwait 20\nrelease RightArrow\n");
            Assert.True(keys.transform.position.x > x + 0.5f);
        }

        [Fact]
        public void UnpluggingAPadInPlayPausesTheGameAndPluggingItBackResumesIt()
        {
            ToCoopStartStage();
            string[] screen = Lines(Screen("unplug " + Pad + "\nwait 2\n"));
            Assert.Contains("> Resume", screen);
            Assert.Equal(0f, Time.timeScale);
            screen = Lines(Screen("plug " + Pad + "\nwait 2\n"));
            Assert.DoesNotContain("> Resume", screen);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void APadPluggedBackMovesItsHeroAgain()
        {
            ToCoopStartStage();
            Hero pad = GameSystem.heros[1];
            float x = pad.transform.position.x;
            Player.Play("unplug " + Pad + "\nwait 2\nplug " + Pad + "\nwait 2\npress " + Pad + ".DPadRight\nwait 20\nrelease " + Pad + ".DPadRight\n");
            Assert.True(pad.transform.position.x > x + 0.5f);
        }

        [Fact]
        public void TheScreenEdgeReddensOnlyWhileTheHeroIsBelowHalfItsHp()
        {
            ToStartStage();
            Image edge = GameObject.Find("UI_Root/GameUI_Canvas/BloodEdg/edg").GetComponent<Image>();
            Assert.Equal(0f, edge.color.a);
            LocalHero.BeAttacked(70, 0.5f);
            Player.Play("wait 60\n");
            Assert.True(LocalHero.propertiesInspector.CurrentHp < 50);
            Assert.True(edge.color.a > 0.2f);
        }
    }
}
