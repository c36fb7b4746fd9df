/*
 * Checks the networking layer under single player, where the host is both server and client. A
 * hero command must run on the server and its RPC must reach the client side. An RPC must carry
 * the records to the server as a message, and a UI input message must reach the screen whose netId
 * it names. The remaining facts cover the hero's input handling, weapon swaps, item pickup, saving
 * and reloading a record, and the start stage's exit. Most facts drive the hero by direct method
 * calls and EngineHost.Run frames instead of key scripts.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using Solvenex.Host;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static Solvenex.Tests.PlayThrough;

namespace Solvenex.Tests
{
    /// <summary>
    /// The jobs beneath the single-player game the host builds: the UNet stand-in carrying the
    /// game's commands, rpcs and messages, the menu's single player as a local game, the
    /// hero and the records and stage choice.
    /// </summary>
    public class GameJoinTests
    {
        /// <summary>
        /// Opens the menu with the given records and enters single player, which stops on the
        /// record screen.
        /// </summary>
        static void ToRecordScreen(params Dictionary<string, object>[] records)
        {
            StartAtMenu(records);
            Player.Play(SinglePlayer);
        }

        /// <summary>The start stage with a played record (no talents), the hero holding the sword.</summary>
        static Hero InStartStage()
        {
            StartAtMenu(Played(0));
            Player.Play(SinglePlayer + StartSlot(1) + Sacrifice + Intro);
            return LocalHero;
        }

        static DamageInfo Blow(Hero hero)
        {
            // The hero's damage object holds the numbers of the blow under way: its damage, action
            // name and hard value.
            return hero.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
        }

        // the UNet stand-in

        [Fact]
        public void AHeroCommandRunsOnTheServerAndItsRpcOnTheClient()
        {
            Hero hero = InStartStage();
            // The command is sent through the hero's Cmd wrapper, so it must reach both the game
            // data manager and the client-side difficulty singleton.
            hero.CallCmdChangeDifficultyMode((int)GameDifficultyMode.DifficultyMode.Nightmare);
            Assert.Equal(GameDifficultyMode.DifficultyMode.Nightmare, GameSystem.gameDataMgr.GetGameMode());
            Assert.Equal(GameDifficultyMode.DifficultyMode.Nightmare, GameDifficultyMode.getSingleton().Mode);
            // The Nightmare marker in the status panel shows that the change reached the UI as
            // well.
            GameObject status = GameObject.Find("UI_Root").transform.FindChild("GameUI_Canvas/GameUI/character_info(Clone)/status/Nightmare").gameObject;
            Assert.True(status.activeSelf);
        }

        [Fact]
        public void GameDataMgrsRpcSendsTheRecordsToTheServerAsAMessageAndTheRecordScreenShowsThem()
        {
            ToRecordScreen();
            // The played record goes into the third slot, with the first two left empty, after the
            // record screen has already been built.
            SaveRecords(null, null, Played(0));
            // Only this call sends the records on, so the screen can show slot 3 only if the
            // message arrived.
            GameSystem.gameDataMgr.CallRpcSetDateToServer();
            Assert.Contains("  Record 3  Round  1  Level  0  2024/05/01 10:30", Lines(Screen("")));
        }

        [Fact]
        public void AUIInputMessageFromTheClientReachesTheScreenItNames()
        {
            ToRecordScreen();
            RecordUI records = UI.recordUI;
            // Sent from the client's own connection, addressed by the record UI's netId; one Down
            // moves the selection from the first record to the second.
            NetworkManager.singleton.client.Send(MyNetworkMessage.UIInput, new UIInputMessage(0, InputController.KeyType.Down, records.netId));
            Assert.Contains("> Record 2  New game", Lines(Screen("")));
        }

        // single player as a local game

        [Fact]
        public void TheMenusSinglePlayerIsALocalGameOnTheHostsConnection()
        {
            ToRecordScreen();
            Assert.Equal(GameType.LocalSingle, GameSettingMgr.singleton.gameType);
            // A local game has only one connection, the host's own client, so the list holds that
            // single id.
            Assert.Equal(new List<int> { NetworkManager.singleton.client.connection.connectionId }, GameSystem.gameDataMgr.connId_list);
            Assert.Equal(InputController.InputLayer.RecordUI, GameSystem.inputCtrl.inputLayer);
        }

        // the hero

        [Fact]
        public void AttackHandedToTheHeroStartsTheSwordsFirstBlow()
        {
            Hero hero = InStartStage();
            hero.HandleInput(InputController.KeyType.Attack);
            // Two frames are enough for the first blow to start and its damage object to be filled
            // in.
            EngineHost.Run(2);
            Assert.True(hero.GetComponent<HeroAnim>().isCommonAttack());
            // 10 and the sword's 5
            Assert.Equal(15, Blow(hero).damage);
            Assert.StartsWith("sword_attackA_", Blow(hero).action_name);
        }

        [Fact]
        public void AnItemTheHeroStandsOnIsFocusedAndPickUpPutsItInTheBag()
        {
            Hero hero = InStartStage();
            Equipment sword = hero.Weapon;
            // Loaded by its catalogue name and placed at the hero's feet so the hero is already
            // standing on it.
            Equipment axe = GameSystem.equipMgr.getEquipmentCloneAndInit("great_axe");
            axe.transform.position = hero.transform.position;
            NetworkServer.Spawn(axe.gameObject);
            // The focus on an item underfoot is set only after the item has landed.
            EngineHost.Run(60);
            Assert.Same(axe, hero.FocusItemOnGround);

            hero.HandleInput(InputController.KeyType.PickUp);
            EngineHost.Run(2);
            Assert.Same(axe, hero.Weapon);
            // An equipped weapon's parent is the hero's bag object.
            Assert.Same(GameSystem.bagMgr.GetBagSystem(hero.name).transform, axe.transform.parent);
            // the sword is dropped where the hero stands, and is the item in reach now
            Assert.Null(sword.owner);
            // The dropped sword goes back into the stage's item layer.
            Assert.Same(GameSystem.stageCtrl.cur_stage.item_layer, sword.transform.parent);
            Assert.Same(sword, hero.FocusItemOnGround);
        }

        [Fact]
        public void ChangeWeaponSwapsTheMovesTheSkillAndTheAttack()
        {
            Hero hero = InStartStage();
            Equipment axe = GameSystem.equipMgr.getEquipmentCloneAndInit("great_axe");
            // Spawned but never picked up: ChangeWeapon is called directly with an item that is
            // not on the ground.
            NetworkServer.Spawn(axe.gameObject);
            EngineHost.Run(2);
            hero.ChangeWeapon(axe);
            Assert.Same(axe, hero.Weapon);
            Assert.Equal("Ground smash", hero.Skill.GetSkillName);
            // 10 of the hero plus the axe's 12.
            Assert.Equal(22, hero.propertiesInspector.attack);
            Assert.Equal("ground_smash", hero.GetComponent<HeroAnim>().GetClipNameByState("skill"));

            hero.HandleInput(InputController.KeyType.Skill);
            EngineHost.Run(2);
            Assert.True(hero.GetComponent<HeroAnim>().isAttacking());
            // The ground smash hits for three times the attack: 3 × 22 = 66.
            Assert.Equal(66, Blow(hero).damage);
            Assert.Equal(6, Blow(hero).hard_value);
        }

        // the records and stage choice

        [Fact]
        public void ARecordChangedInPlayIsSavedAndReadBackTheSame()
        {
            ToRecordScreen();
            Player.Play(StartSlot(1));
            RecordMgr record = GameSystem.gameDataMgr.recordMgr_list[0];
            // Thirty souls; the level-up leaves 10, so raising the first talent of the first tree
            // cost 20.
            record.geniusMgr.SoulNum = 30;
            Genius paladin = record.geniusMgr.transform.GetChild(0).GetChild(0).GetComponent<Genius>();
            Assert.True(paladin.IsCanLevelUp());
            paladin.LevelUp();
            // lock_list[0] is the great axe, as the saved unLockEquip list shows.
            GameSystem.equipMgr.UnLockEquip(new List<Equipment> { GameSystem.equipMgr.lock_list[0] });
            GameSystem.gameDataMgr.SaveData();

            Dictionary<string, object> saved = Saved(1);
            Dictionary<string, object> genius = (Dictionary<string, object>)saved["genius"];
            Assert.Equal(1, Convert.ToInt32(genius["level"]));
            Assert.Equal(10, Convert.ToInt32(genius["soul"]));
            // Checks only the first tree's talent list: index 0 at level 1 of a maximum of 1.
            Assert.Equal("[{\"index\":0,\"level\":1,\"maxLevel\":1}]", Json.Serialize(((Dictionary<string, object>)((List<object>)genius["tree_list"])[0])["genius_list"]));
            Assert.Equal("[\"great_axe\"]", Json.Serialize(saved["unLockEquip"]));

            RestartAtMenu();
            Player.Play(SinglePlayer + StartSlot(1));
            // Reads the record the program loaded after a full restart, from the same slot.
            Dictionary<string, object> loaded = (Dictionary<string, object>)GameSystem.gameDataMgr.recordMgr_list[0].GetRecord();
            // The time field is copied over from the saved record so the comparison checks every
            // other field.
            loaded["time"] = saved["time"];
            Assert.Equal(Json.Serialize(saved), Json.Serialize(loaded));
            // After the reload the unlocked axe can be dropped again, so the unlock was read back
            // as well as written.
            Assert.True(GameSystem.equipMgr.lock_list[0].isCanDrop);
        }

        [Fact]
        public void TheStartStagesExitLeadsToAStageNamedInStagesList()
        {
            InStartStage();
            // Only the first exit is checked: it must lead to a stage that appears in the stage
            // list and must not be a room's way.
            StageWay exit = GameSystem.stageCtrl.cur_stage.exit_ways[0];
            // going right enters a stage from its left
            Assert.Equal("level_1_stage_LEFT_Right", exit.to_scene_name);
            Assert.False(exit.isRoomWay);
        }
    }
}
