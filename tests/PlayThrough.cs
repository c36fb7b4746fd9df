using System.Collections.Generic;
using MiniJSON;
using Solvenex.Host;
using UnityEngine;

namespace Solvenex.Tests
{
    /// <summary>
    /// A single-player game played through the host as a player would: the keys of the menus and
    /// of the game, the script steps from the main menu to the start stage, the records written to
    /// PlayerPrefs "data" the way the game saves them, and the objects the game runs on.
    /// </summary>
    public static class PlayThrough
    {
        // Menu and game keys (the default mapping): arrows, Return picks up, Escape is EXIT, Space jumps,
        // K attacks.
        public const string Up = "tap UpArrow\n";
        public const string Down = "tap DownArrow\n";
        public const string Left = "tap LeftArrow\n";
        public const string Right = "tap RightArrow\n";
        public const string PickUp = "tap Return\n";
        public const string Exit = "tap Escape\n";
        public const string Jump = "tap Space\n";
        public const string Attack = "tap K\n";

        /// <summary>Main menu entry 0: the menu slides away, the cover falls, the host starts and the
        /// records are read.</summary>
        public const string SinglePlayer = PickUp + "wait 200\n";

        /// <summary>On the talent screen: EXIT goes to the sacrifice, which drains the souls and moves
        /// on to the start stage.</summary>
        public const string Sacrifice = Exit + PickUp + "wait 300\n";

        /// <summary>In the start stage, from its load until the heroes have input and the gate's way out
        /// is open (8 s).</summary>
        public const string Intro = "wait 500\n";

        public const string StartStage = "level_1_start";

        public static DDSystem GameSystem
        {
            get { return GameObject.Find("system").GetComponent<DDSystem>(); }
        }

        public static UIMgr UI
        {
            get { return GameObject.Find("UI_Root").GetComponent<UIMgr>(); }
        }

        public static Hero LocalHero
        {
            get { return GameSystem.heros[0]; }
        }

        /// <summary>From the main menu's record screen: the slot's menu (which opens on Start), then
        /// Start.</summary>
        public static string StartSlot(int slot)
        {
            string keys = "";
            for (int i = 1; i < slot; i++)
                keys += Down;
            return keys + PickUp + "wait 5\n" + PickUp + "wait 200\n";
        }

        /// <summary>A fresh program, its records as given (null: the defaults), played to the main
        /// menu.</summary>
        public static void StartAtMenu(params Dictionary<string, object>[] records)
        {
            Fresh.Start();
            if (records.Length > 0)
                SaveRecords(records);
            Boot();
        }

        /// <summary>The program started again, with what it saved.</summary>
        public static void RestartAtMenu()
        {
            Fresh.Restart();
            Boot();
        }

        static void Boot()
        {
            Player.Boot();
            Player.Play("wait 400");
        }

        /// <summary>A record played before: past the story, its first death behind it, with souls.</summary>
        public static Dictionary<string, object> Played(int souls)
        {
            Dictionary<string, object> record = DefaultRecord();
            record["isFirstTime"] = false;
            record["isFirstDeath"] = false;
            record["time"] = "2024/05/01 10:30";
            ((Dictionary<string, object>)record["genius"])["soul"] = souls;
            return record;
        }

        public static Dictionary<string, object> DefaultRecord()
        {
            return (Dictionary<string, object>)Records(GameDataPersistance.default_record)[0];
        }

        /// <summary>Slots 1, 2, ... as given, the others as the default has them.</summary>
        public static void SaveRecords(params Dictionary<string, object>[] records)
        {
            Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(GameDataPersistance.default_record);
            List<object> slots = (List<object>)data["record"];
            for (int i = 0; i < records.Length; i++)
            {
                if (records[i] != null)
                    slots[i] = records[i];
            }
            GameDataPersistance.SaveRecordData(Json.Serialize(data));
        }

        /// <summary>The saved records, slot by slot.</summary>
        public static List<object> SavedRecords()
        {
            return Records(PlayerPrefs.GetString("data", GameDataPersistance.default_record));
        }

        public static Dictionary<string, object> Saved(int slot)
        {
            return (Dictionary<string, object>)SavedRecords()[slot - 1];
        }

        static List<object> Records(string json)
        {
            return (List<object>)((Dictionary<string, object>)Json.Deserialize(json))["record"];
        }

        public static string Screen(string script)
        {
            return Player.Play(script + "screen");
        }

        public static string[] Lines(string screen)
        {
            return screen.Split('\n');
        }
    }
}
