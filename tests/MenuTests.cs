/*
 * Plays the program from boot through the main menu and its screens using key scripts, and checks
 * the text screen after each step. The constants chain into navigation paths that rely on the
 * fixed order of the menu and the key-settings layout. Each fact starts a fresh program. Facts
 * that check persistence restart it and read the menu again, so saved settings and key bindings
 * must survive a restart. Local co-op facts plug virtual pads first, to check which device picks
 * are allowed.
 */
using System;
using Solvenex.Host;
using UnityEngine;
using Xunit;

namespace Solvenex.Tests
{
    /// <summary>
    /// The program from its first scene to the main menu and its screens, played through the host
    /// as a player would: keys pressed and released, frames waited, the screen read.
    /// </summary>
    public class MenuTests
    {
        // Keys of the menus (the menu mapping: arrows, Return for PickUp, Escape for EXIT).
        const string Up = "tap UpArrow\n";
        /// <summary>
        /// Each tap ends with a newline so constants can be joined into one script.
        /// </summary>
        const string Down = "tap DownArrow\n";
        const string Left = "tap LeftArrow\n";
        const string Right = "tap RightArrow\n";
        const string PickUp = "tap Return\n";
        const string Exit = "tap Escape\n";

        // From the first menu entry: settings is entry 3 (Up wraps to Quit, then Settings).
        const string OpenSettings = Up + Up + PickUp;
        /// <summary>
        /// Game settings is the first entry of the settings screen.
        /// </summary>
        const string OpenGameSettings = OpenSettings + PickUp;
        /// <summary>
        /// Keyboard is the second entry.
        /// </summary>
        const string OpenKeyboard = OpenSettings + Down + PickUp;
        // In the key settings, which open on Back: Right goes to Reset, Up to row 6, six more to row 0 (Up).
        const string ToUpRow = Right + Up + Up + Up + Up + Up + Up + Up;
        // Save, from a row of the left column's top.
        const string SaveFromUpRow = Down + Down + Down + Down + Down + Down + Down + Right + PickUp;

        /// <summary>A fresh program, played until its menu has slid in and takes keys.</summary>
        static void StartAtMenu()
        {
            // Start gives a fresh program with no saved settings; Restart keeps what was saved.
            Fresh.Start();
            ToMenu();
        }

        static void RestartAtMenu()
        {
            Fresh.Restart();
            ToMenu();
        }

        static void ToMenu()
        {
            Player.Boot();
            // Four hundred frames let the menu intro finish so keys are taken.
            Player.Play("wait 400");
        }

        static string Screen(string script)
        {
            // Runs the script and then dumps the screen; the screen text is the result.
            return Player.Play(script + "screen");
        }

        static string[] Lines(string screen)
        {
            // Split on newlines so asserts can match whole lines, including the two-space or "> "
            // prefix that marks the selection.
            return screen.Split('\n');
        }

        [Fact]
        public void MenuSelectionMovesWithUpAndDownAndKeysStepOverLan()
        {
            StartAtMenu();
            Assert.Contains("> Single player", Lines(Screen("")));
            // From Local co-op, Down goes straight to Settings, so LAN is skipped by the keys.
            Assert.Contains("> Local co-op", Lines(Screen(Down)));
            Assert.Contains("> Settings", Lines(Screen(Down)));
            Assert.Contains("> Local co-op", Lines(Screen(Up)));
        }

        [Fact]
        public void MenuTakesNoKeysUntilItsIntroHasSlidIn()
        {
            Fresh.Start();
            Player.Boot();
            // the menu scene is up, its intro clip has not yet shown the menu
            Player.Play("wait 250\n" + Down);
            // Even after the intro, the selection is still on the first entry.
            Assert.Contains("> Single player", Lines(Screen("wait 200\n")));
        }

        [Fact]
        public void GameSettingsAreSavedAndReadBackOnTheNextStart()
        {
            StartAtMenu();
            // Holding Right 50 frames raises Music from its default 50 to 59; sound is lowered by
            // holding Left, vibration is toggled by PickUp, and Right picks the next resolution.
            string screen = Screen(OpenGameSettings + "press RightArrow\nwait 50\nrelease RightArrow\n"
                + Down + "press LeftArrow\nwait 100\nrelease LeftArrow\n"
                + Down + PickUp + Down + Down + Right);
            Assert.Contains("  Music  59", Lines(screen));
            Assert.Contains("  Sound  29", Lines(screen));
            Assert.Contains("  Vibration  [ ]", Lines(screen));
            Assert.Contains("> Resolution  1920 x 1080", Lines(screen));
            // Two PickUps save and leave; the wait lets the screen's transition finish before the
            // restart.
            Player.Play(PickUp + PickUp + "wait 250\n");

            RestartAtMenu();
            screen = Screen(OpenGameSettings);
            Assert.Contains("> Music  59", Lines(screen));
            Assert.Contains("  Sound  29", Lines(screen));
            Assert.Contains("  Vibration  [ ]", Lines(screen));
            Assert.Contains("  Resolution  1920 x 1080", Lines(screen));
            // The second resolution in the list, index 1, was the one saved.
            Assert.Equal(1, GameSettingMgr.singleton.resolution_index);
        }

        [Fact]
        public void SavingAnotherLanguageChangesTheTexts()
        {
            StartAtMenu();
            // Right on the language row picks the other language; two PickUps then save it.
            Player.Play(OpenGameSettings + Down + Down + Down + Right + PickUp + PickUp);
            Assert.Contains("> 游戏设置", Lines(Screen("wait 250\n")));
            // Escape goes back to settings, whose texts have changed as well.
            Assert.Contains("> 设置", Lines(Screen(Exit)));
            Assert.Contains("  单人游戏", Lines(Screen("")));
        }

        [Fact]
        public void LeavingGameSettingsWithoutSavingKeepsTheSavedValues()
        {
            StartAtMenu();
            Player.Play(OpenGameSettings + "press RightArrow\nwait 50\nrelease RightArrow\n" + Exit);
            // After Escape, the raised value is dropped, so reopening shows the default 50 and the
            // stored value is 0.5.
            Assert.Contains("> Music  50", Lines(Screen(PickUp)));
            Assert.Equal(0.5f, GameSettingMgr.singleton.bg_music_value);
        }

        [Fact]
        public void AVolumeStopsAtZero()
        {
            StartAtMenu();
            // Three hundred frames of Left would take it below zero, but it stays at 0.
            Assert.Contains("> Music  0", Lines(Screen(OpenGameSettings + "press LeftArrow\nwait 300\nrelease LeftArrow\n")));
        }

        [Fact]
        public void AReboundKeyIsSavedWorksInTheMenuAndComesBackOnTheNextStart()
        {
            StartAtMenu();
            // PickUp on the Up row waits for a key, and Q is then bound.
            Assert.Contains("> Up  Q", Lines(Screen(OpenKeyboard + ToUpRow + PickUp + "tap Q\n")));
            Player.Play(SaveFromUpRow + Exit);
            // Q now moves the menu up, from Settings to Local co-op
            Assert.Contains("> Local co-op", Lines(Screen("tap Q\n")));

            RestartAtMenu();
            // The reloaded keyboard screen shows Q with no selection mark because the screen opens
            // on Back.
            Assert.Contains("  Up  Q", Lines(Screen(OpenKeyboard)));
        }

        [Fact]
        public void AKeyAlreadyBoundAsksAndYesMovesIt()
        {
            StartAtMenu();
            // K is already bound to Attack, so binding it to Up asks first.
            string screen = Screen(OpenKeyboard + ToUpRow + PickUp + "tap K\n");
            Assert.Contains("  That key is already in use. Use it here instead?", Lines(screen));
            Assert.Contains("> No  Yes", Lines(screen));
            // Right moves to Yes; PickUp moves K from Attack to Up.
            screen = Screen(Right + PickUp);
            Assert.Contains("> Up  K", Lines(screen));
            // The Attack row is left with no key.
            Assert.Contains("  Attack", Lines(screen));
            Assert.DoesNotContain("  No  > Yes", Lines(screen));
        }

        [Fact]
        public void AKeyAlreadyBoundAndNoKeepsBothKeys()
        {
            StartAtMenu();
            // The dialog opens on No, so a PickUp keeps Up on W and Attack on K.
            string screen = Screen(OpenKeyboard + ToUpRow + PickUp + "tap K\n" + PickUp);
            Assert.Contains("> Up  W", Lines(screen));
            Assert.Contains("  Attack  K", Lines(screen));
            Assert.DoesNotContain("  That key is already in use. Use it here instead?", Lines(screen));
        }

        [Fact]
        public void ReturnAndEscapeAreNeverTakenAsTheNewKey()
        {
            StartAtMenu();
            // The second PickUp and the Escape are both ignored while a key is awaited, so the
            // prompt stays and Up keeps W.
            string screen = Screen(OpenKeyboard + ToUpRow + PickUp + PickUp + Exit);
            Assert.Contains("> Up  W", Lines(screen));
            Assert.Contains("  Press a key.", Lines(screen));
            // An ordinary key is still taken after those were ignored.
            Assert.Contains("> Up  Z", Lines(Screen("tap Z\n")));
        }

        [Fact]
        public void ResetAndSaveBringBackTheDefaultKeys()
        {
            StartAtMenu();
            // Q is bound and saved first, so only the reset can bring W back.
            Player.Play(OpenKeyboard + ToUpRow + PickUp + "tap Q\n" + SaveFromUpRow);
            // the key settings open on Back; Left goes to Save, Left again to Reset
            Assert.Contains("  Up  W", Lines(Screen(PickUp + Left + Left + PickUp)));
            // Right from Reset goes to Save, which keeps the reset.
            Player.Play(Right + PickUp);

            RestartAtMenu();
            Assert.Contains("  Up  W", Lines(Screen(OpenKeyboard)));
        }

        [Fact]
        public void ExitGoesBackAScreenAtATime()
        {
            StartAtMenu();
            // Escape from the keyboard screen returns to settings with Keyboard still selected.
            Assert.Contains("> Keyboard", Lines(Screen(OpenKeyboard + Exit)));
            Assert.Contains("> Settings", Lines(Screen(Exit)));
            Assert.Contains("> Quit", Lines(Screen(Down)));
        }

        [Fact]
        public void LocalCoopRefusesToStartWithTheSameDeviceTwice()
        {
            StartAtMenu();
            // One pad is plugged in before local co-op opens.
            Player.Play("plug pad1\n" + Down + PickUp + "wait 100\n");
            string screen = Screen("");
            Assert.Contains("> Player 1  Keyboard", Lines(screen));
            Assert.Contains("  Player 2  Keyboard", Lines(screen));
            Assert.Contains("  Start (grey)", Lines(screen));
            // Right on player 1 changes its device from the keyboard to the first pad.
            screen = Screen(Right);
            Assert.Contains("> Player 1  Controller 1", Lines(screen));
            Assert.Contains("  pad1", Lines(screen));
            Assert.Contains("  Start", Lines(screen));
            // The second player is also given Controller 1, so Start is greyed and choosing it
            // starts nothing.
            screen = Screen(Down + Right + Down + PickUp + "wait 100\n");
            Assert.Contains("  Player 2  Controller 1", Lines(screen));
            Assert.Contains("> Start (grey)", Lines(screen));
            // player_num stays 0 because no game was set up.
            Assert.Equal(0, GameSettingMgr.singleton.player_num);
        }

        [Fact]
        public void LocalCoopWithoutAPadShowsOnePlayerAndCannotStart()
        {
            StartAtMenu();
            // With no pad plugged, only one player row is shown and Start stays grey even when
            // chosen.
            string screen = Screen(Down + PickUp + "wait 100\n" + Down + PickUp + "wait 100\n");
            Assert.Contains("  Player 1  Keyboard", Lines(screen));
            Assert.DoesNotContain("  Player 2  Keyboard", Lines(screen));
            Assert.Contains("> Start (grey)", Lines(screen));
            Assert.Equal(0, GameSettingMgr.singleton.player_num);
        }

        [Fact]
        public void LocalCoopGreysAPickWithNoPadBehindIt()
        {
            StartAtMenu();
            // The second Right picks Controller 2, which has no pad behind it, so the pick and
            // Start are greyed.
            string screen = Screen("plug pad1\n" + Down + PickUp + "wait 100\n" + Right + Right);
            Assert.Contains("> Player 1  Controller 2 (grey)", Lines(screen));
            Assert.Contains("  Start (grey)", Lines(screen));
        }

        [Fact]
        public void LocalCoopsRightOnBackGoesToStartWithTwoPads()
        {
            StartAtMenu();
            Player.Play("plug pad1\nplug pad2\n" + Down + PickUp + "wait 100\n");
            // back, Right to start, Up to player 2's row
            Assert.Contains("> Player 2  Keyboard", Lines(Screen(Down + Down + Down + Right + Up)));
        }

        [Fact]
        public void WithNoPadPluggedAControllerRebindEndsAndEscapeStillGoesBack()
        {
            StartAtMenu();
            // The third settings entry is Controller; with no pad, the rebind ends at once and
            // Escape returns to settings with Controller selected.
            Assert.Contains("> Controller", Lines(Screen(OpenSettings + Down + Down + PickUp + ToUpRow + PickUp + "wait 2\n" + Exit)));
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            StartAtMenu();
            // Up from the first entry wraps to Quit.
            Player.Play(Up + PickUp + "wait 10\n");
            Assert.True(EngineHost.QuitRequested);
            // Once quit has been asked for, Script.Run returns false for any further script.
            Assert.False(Script.Run("wait 1", Console.Out));
        }
    }
}
