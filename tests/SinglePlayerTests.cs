/*
 * Drives the single-player flow with key scripts built from PlayThrough's pieces, then checks the
 * screen text, the hero and the saved records. Each test sets up saved slots with StartAtMenu,
 * then plays steps with Player.Play or Screen, whose text output is split by Lines and searched
 * for exact rows, where a leading "> " marks the selected entry. Saved reads a slot's stored
 * dictionary by its slot number, so tests check what was saved rather than only what is in memory.
 * Steps carry on from where the previous one stopped, so tests that check several stages depend on
 * their order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Solvenex.Host;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// Single player from the main menu to a playable start stage, through the record screen, the
    /// talent screen and the start stage, played with keys as a player would.
    /// </summary>
    public class SinglePlayerTests
    {
        /// <summary>From the menu, a played record in slot 1 with souls, to the start stage with input.</summary>
        static void ToStartStage(int souls = 0)
        {
            // Only slot 1 is filled; the script picks single player, opens slot 1, sacrifices,
            // then plays Intro so the hero takes keys.
            StartAtMenu(Played(souls));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
        }

        [Fact]
        public void TheRecordScreenListsTheFourSlots()
        {
            // Passing null leaves slot 1 empty while slot 2 holds a played record, so the list
            // shows both a new-game row and a played row, with the cursor on record 1.
            StartAtMenu(null, Played(0));
            string[] screen = Lines(Screen(SinglePlayer));
            Assert.Equal("== LoadData ==", screen[0]);
            Assert.Contains("> Record 1  New game", screen);
            Assert.Contains("  Record 2  Round  1  Level  0  2024/05/01 10:30", screen);
            Assert.Contains("  Record 4  New game", screen);
            Assert.Contains("  Back", screen);
        }

        [Fact]
        public void AFirstGameOnASlotGoesToTheStoryAndThenTheSlotIsPlayed()
        {
            StartAtMenu();
            // With no saved slots, the loaded record has record_index 1 and the scene change
            // targets the first story scene rather than the talent screen.
            Player.Play(SinglePlayer + Down + StartSlot(1));
            GameDataMgr data = GameSystem.gameDataMgr;
            Assert.Equal(1, data.recordMgr_list[0].record_index);
            Assert.Equal(SceneChange.LoadScene.Story_1, UI.sceneChange.loadScene);

            // as the tutorial's end does
            data.SetFirstTime();
            data.SaveData();
            Assert.False(Convert.ToBoolean(Saved(2)["isFirstTime"]));
            Assert.True(Convert.ToBoolean(Saved(1)["isFirstTime"]));
        }

        [Fact]
        public void APlayedSlotOpensTheTalentScreen()
        {
            StartAtMenu(Played(30));
            // Thirty souls against the paladin's cost of 20 means one purchase fits, which the
            // buying tests below rely on.
            string[] screen = Lines(Screen(SinglePlayer + StartSlot(1)));
            Assert.Equal("== GeniusUI ==", screen[0]);
            Assert.Contains("  Souls  30", screen);
            Assert.Contains("  Paladin", screen);
            Assert.Contains("  Costs  20", screen);
            Assert.Contains("  Your souls are mine, little hero.", screen);
        }

        [Fact]
        public void AfterARecordsFirstDeathTheTalentScreenWaitsForTheFirstDeathScene()
        {
            Dictionary<string, object> record = Played(0);
            // With isFirstDeath set, the soul count is held back until a further wait of 100, and
            // the flag is cleared afterwards, as IsFirstDeath then returns false.
            record["isFirstDeath"] = true;
            StartAtMenu(record);
            string[] screen = Lines(Screen(SinglePlayer + StartSlot(1)));
            Assert.Equal("== GeniusUI ==", screen[0]);
            Assert.DoesNotContain("  Souls  0", screen);
            Assert.Contains("  Souls  0", Lines(Screen("wait 100\n")));
            Assert.False(GameSystem.gameDataMgr.IsFirstDeath());
        }

        [Fact]
        public void ATalentIsBoughtWithSoulsAndTheTalentGrowingFromItShows()
        {
            StartAtMenu(Played(30));
            Player.Play(SinglePlayer + StartSlot(1));
            // below the paladin: the heavy armour, unknown until the paladin is learned
            Assert.Contains("  ????", Lines(Screen(Down)));
            // Up returns to the paladin and PickUp buys it: 30 souls minus its cost of 20 leaves
            // 10, the talent level becomes 1 and the selected row reads max.
            string[] screen = Lines(Screen(Up + PickUp));
            Assert.Contains("  Souls  10", screen);
            Assert.Contains("  Talent level  1", screen);
            Assert.Contains("> max", screen);
            // Once the paladin is learned, the entry below shows its name instead of ????.
            screen = Lines(Screen(Down));
            Assert.Contains("  Heavy armour", screen);
            // 30 and the talent level's 1 x 2
            Assert.Contains("  Costs  32", screen);
        }

        [Fact]
        public void ATalentCostingMoreThanTheSoulsIsNotBought()
        {
            StartAtMenu(Played(15));
            Player.Play(SinglePlayer + StartSlot(1));
            // Fifteen souls are below the paladin's cost of 20, so PickUp changes nothing: souls
            // stay 15, talent level stays 0 and the entry reads 0/1.
            string[] screen = Lines(Screen(PickUp));
            Assert.Contains("  Souls  15", screen);
            Assert.Contains("  Talent level  0", screen);
            Assert.Contains("  0/1", screen);
        }

        [Fact]
        public void TheSacrificeSavesTheTalentsAndTakesTheSoulsThenTheStartStageLoads()
        {
            StartAtMenu(Played(30));
            // Buying the paladin for 20 of 30 souls and sacrificing saves genius level 1 and soul
            // 0, so the 10 souls left over are taken as well.
            Player.Play(SinglePlayer + StartSlot(1) + PickUp + Sacrifice);
            Assert.Equal(StartStage, SceneManager.GetActiveScene().name);
            Dictionary<string, object> genius = (Dictionary<string, object>)Saved(1)["genius"];
            Assert.Equal(1, Convert.ToInt32(genius["level"]));
            Assert.Equal(0, Convert.ToInt32(genius["soul"]));
        }

        [Fact]
        public void TheHeroIsSpawnedWithItsGearAndTheTalentAndTheArrowsMoveIt()
        {
            StartAtMenu(Played(30));
            Player.Play(SinglePlayer + StartSlot(1) + PickUp + Sacrifice + Intro);
            Assert.Single(GameSystem.heros);
            Hero hero = LocalHero;
            Assert.True(hero.isLocalPlayer);
            Assert.Equal("short_sword", hero.Weapon.itemName);
            Assert.Equal("cloth_tunic", hero.Armor.itemName);
            // 10, the sword's 5 and the paladin's 5
            Assert.Equal(20, hero.propertiesInspector.attack);
            float x = hero.transform.position.x;
            // Holding the left arrow over a wait of 20 must move the hero more than half a unit
            // left; the screen also shows a full 100/100 bar and a hero row.
            string[] screen = Lines(Screen("press LeftArrow\nwait 20\nrelease LeftArrow\n"));
            Assert.True(hero.transform.position.x < x - 0.5f);
            Assert.Contains("  100/100", screen);
            Assert.Contains(screen, l => l.StartsWith("hero character_"));
        }

        [Fact]
        public void SpaceJumpsAndKAttacks()
        {
            ToStartStage();
            Hero hero = LocalHero;
            HeroAnim anim = hero.GetComponent<HeroAnim>();
            // A short wait after Jump lifts the body transform above 0.1, and after a wait of 60
            // the jump has ended.
            Player.Play(Jump + "wait 5\n");
            Assert.True(hero.IsJumping);
            Assert.True(hero.BodyTransform.localPosition.y > 0.1f);
            Player.Play("wait 60\n");
            Assert.False(hero.IsJumping);
            // Attack then starts a common attack, and a further wait of 60 is long enough to
            // return to idle.
            Player.Play(Attack);
            Assert.True(anim.isCommonAttack());
            Player.Play("wait 60\n");
            Assert.True(anim.IsIdle());
        }

        [Fact]
        public void AComboChainsItsBlowsAndTheNextPressStartsAgainAtTheFirst()
        {
            ToStartStage();
            string wait = "wait 10\n";
            // Three presses spaced by a wait of 10 stay inside the combo, so the third blow plays
            // sword_attackAAA; after a wait of 60 a single press plays sword_attackA again.
            Assert.Contains(", attacking (sword_attackAAA)", Screen(Attack + wait + Attack + wait + Attack + "wait 15\n"));
            Assert.Contains(", attacking (sword_attackA)", Screen("wait 60\n" + Attack + "wait 3\n"));
        }

        /// <summary>Right held from the sacrifice on, and Escape under the cover: the hero stays at its place and
        /// the game is not paused until the intro ends with the gates opening.</summary>
        [Fact]
        public void TheStartStageGivesTheKeysBackOnlyWhenItsGatesOpen()
        {
            StartAtMenu(Played(0));
            // Exit is pressed on the talent screen and again during the intro while RightArrow is
            // held; timeScale 1 shows neither press paused the game, and x staying 0 to one
            // decimal shows the held key did not move the hero.
            Player.Play(SinglePlayer + StartSlot(1) + Exit + PickUp + "press RightArrow\nwait 160\n" + Exit + "wait 200\n");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0f, LocalHero.transform.position.x, 1);
            // The right arrow is never released, so once the gates open the hero walks past x 1.
            Player.Play("wait 300\n");
            Assert.True(LocalHero.transform.position.x > 1f);
        }

        [Fact]
        public void WalkingThroughTheGateTakesTheHeroToTheHall()
        {
            ToStartStage();
            // Walking right over a wait of 120 passes the gate and the wait of 90 lets the hall
            // load; the hero arrives at height 13 with input on the GAME layer.
            string[] screen = Lines(Screen("press RightArrow\nwait 120\nrelease RightArrow\nwait 90\n"));
            Assert.Contains("  The castle hall", screen);
            Assert.Equal(13f, LocalHero.transform.position.y, 1);
            Assert.Equal(InputController.InputLayer.GAME, GameSystem.inputCtrl.inputLayer);
        }

        [Fact]
        public void ExitPausesTheGameAndTheMenuResumesItOrGoesBackToTheMainMenu()
        {
            ToStartStage();
            // Exit opens the pause menu with Resume selected and timeScale 0; picking Resume
            // restores timeScale 1 and the GAME input layer.
            string[] screen = Lines(Screen(Exit));
            Assert.Contains("> Resume", screen);
            Assert.Equal(0f, Time.timeScale);
            screen = Lines(Screen(PickUp));
            Assert.DoesNotContain("  Main menu", screen);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(InputController.InputLayer.GAME, GameSystem.inputCtrl.inputLayer);

            // Down selects the main-menu entry, and the wait of 450 covers the scene change, after
            // which the system object has no GameDataMgr component.
            screen = Lines(Screen(Exit + Down + PickUp + "wait 450\n"));
            Assert.Equal("== MainMenu ==", screen[0]);
            Assert.Contains("> Single player", screen);
            Assert.Null(GameObject.Find("system").GetComponent<GameDataMgr>());
        }

        [Fact]
        public void APlayedSlotIsSavedWhenTheGameGoesBackToTheMainMenu()
        {
            StartAtMenu(Played(30), Played(5));
            // Only slot 1 was played, so only its saved time changes on the way back to the main
            // menu, while slot 2 keeps the time Played gave it.
            Player.Play(SinglePlayer + StartSlot(1) + PickUp + Sacrifice + Intro + Exit + Down + PickUp + "wait 450\n");
            Assert.NotEqual("2024/05/01 10:30", Saved(1)["time"]);
            Assert.Equal("2024/05/01 10:30", Saved(2)["time"]);
            string[] screen = Lines(Screen(SinglePlayer));
            Assert.Contains(screen, l => l.StartsWith("> Record 1  Round  1  Level  1  ") && !l.EndsWith("2024/05/01 10:30"));
        }

        [Fact]
        public void RecordsSurviveARestart()
        {
            StartAtMenu(Played(30));
            // The purchase and sacrifice are saved before the restart, so slot 1 reopens with
            // talent level 1 and 0 souls.
            Player.Play(SinglePlayer + StartSlot(1) + PickUp + Sacrifice);
            RestartAtMenu();
            string[] screen = Lines(Screen(SinglePlayer + StartSlot(1)));
            Assert.Contains("  Talent level  1", screen);
            Assert.Contains("  Souls  0", screen);
        }

        [Fact]
        public void DeletingASlotAfterItsConfirmationResetsIt()
        {
            StartAtMenu(Played(30));
            // PickUp opens slot 1's menu, two Lefts move from Start to Delete, and PickUp asks for
            // confirmation with No selected.
            string[] screen = Lines(Screen(SinglePlayer + PickUp + Left + Left + PickUp));
            Assert.Contains("  Delete this record for good?", screen);
            Assert.Contains("> No  Yes", screen);
            // Right then PickUp confirms, resetting slot 1 to a new game whose save has
            // isFirstTime true and a reset time.
            screen = Lines(Screen(Right + PickUp));
            Assert.Contains("> Record 1  New game", screen);
            Assert.True(Convert.ToBoolean(Saved(1)["isFirstTime"]));
            Assert.Equal("1970/01/01 00:00", Saved(1)["time"]);
        }

        [Fact]
        public void NoInTheDeleteConfirmationKeepsTheRecord()
        {
            StartAtMenu(Played(30));
            // Picking while No is still selected returns to the slot menu on Delete, leaving the
            // record and its saved flag unchanged.
            string[] screen = Lines(Screen(SinglePlayer + PickUp + Left + Left + PickUp + PickUp));
            Assert.Contains("> Delete  Cancel  Start", screen);
            Assert.Contains("> Record 1  Round  1  Level  0  2024/05/01 10:30", screen);
            Assert.False(Convert.ToBoolean(Saved(1)["isFirstTime"]));
        }

        [Fact]
        public void CancelClosesTheSlotMenuWithoutLoadingTheRecord()
        {
            StartAtMenu(Played(30));
            // One Left from Start reaches Cancel; no record is loaded, so recordMgr_list stays
            // empty, and Down still moves the list cursor to record 2.
            string[] screen = Lines(Screen(SinglePlayer + PickUp + Left + PickUp + "wait 100\n"));
            Assert.Equal("== LoadData ==", screen[0]);
            Assert.DoesNotContain("  What do you want to do with this record?", screen);
            Assert.Empty(GameSystem.gameDataMgr.recordMgr_list);
            Assert.Contains("> Record 2  New game", Lines(Screen(Down)));
        }

        [Fact]
        public void BackOnTheRecordScreenGoesToTheMainMenu()
        {
            StartAtMenu();
            // Exit on the record screen moves the cursor to Back instead of leaving, and PickUp
            // then returns to the main menu after the wait of 450.
            string[] screen = Lines(Screen(SinglePlayer + Exit));
            Assert.Contains("> Back", screen);
            screen = Lines(Screen(PickUp + "wait 450\n"));
            Assert.Equal("== MainMenu ==", screen[0]);
            Assert.Contains("> Single player", screen);
        }
    }
}
