/*
 * Keeps one save slot's progress: the round, the first-time and first-death flags, the difficulty,
 * the names of unlocked equipment, props and entities, and the talent data held by the child
 * GeniusMgr. LoadRecord replaces these fields from a dictionary and pushes the round and unlocks
 * into GameSettingMgr and the DDSystem managers. GetRecord builds a new dictionary with the same
 * keys. Awake must run before LoadRecord or GetRecord, because it sets geniusMgr. From Awake to
 * OnDestroy the slot listens to GameRoundUpSub and raises its own round.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Solvenex
{
    /// <summary>
    /// One save slot of one player, instantiated from GameDataMgr.recordMgr_prefab with a GeniusMgr
    /// child. LoadRecord reads a record in the shape of GameDataPersistance.default_record and
    /// GetRecord gives it back in the same shape, stamped with the time of saving.
    /// </summary>
    public class RecordMgr : MonoBehaviour, Observer
    {
        [NonSerialized]
        public int record_index;
        /// <summary>
        /// Starts at 1 for a fresh slot; LoadRecord overwrites it and each GameRoundUp event adds
        /// one.
        /// </summary>
        [NonSerialized]
        public int gameRound = 1;
        [NonSerialized]
        public bool isFirstTime = true;
        [NonSerialized]
        public bool isGameRoundUp;
        [NonSerialized]
        public bool isFirstDeath = true;
        [NonSerialized]
        public GameDifficultyMode.DifficultyMode gamemode;
        [NonSerialized]
        public GeniusMgr geniusMgr;

        /// <summary>
        /// Names of unlocked objects, without duplicates (AddName) and in order of first unlock.
        /// LoadRecord replaces each list whole rather than merging into it.
        /// </summary>
        List<string> unLockEquip = new List<string>();
        List<string> unLockProps = new List<string>();
        List<string> unLockEntity = new List<string>();

        void Awake()
        {
            // The true argument also finds a GeniusMgr on an inactive child.
            geniusMgr = GetComponentInChildren<GeniusMgr>(true);
            GameRoundUpSub.GetInstance().addObserver(this);
        }

        public void LoadRecord(object record)
        {
            // The record must be a Dictionary<string, object> holding every key read below. Any
            // other type leaves recordMap null and the first lookup throws; a missing key throws
            // KeyNotFoundException.
            Dictionary<string, object> recordMap = record as Dictionary<string, object>;
            // Convert accepts any boxed number or bool, so a value read back as long or double
            // still loads.
            gameRound = Convert.ToInt32(recordMap["gameRound"]);
            isFirstTime = Convert.ToBoolean(recordMap["isFirstTime"]);
            isGameRoundUp = Convert.ToBoolean(recordMap["isGameRoundUp"]);
            isFirstDeath = Convert.ToBoolean(recordMap["isFirstDeath"]);
            gamemode = (GameDifficultyMode.DifficultyMode)Convert.ToInt32(recordMap["DifficultyMode"]);
            unLockEquip = ToStringList(recordMap["unLockEquip"]);
            unLockProps = ToStringList(recordMap["unLockProps"]);
            unLockEntity = ToStringList(recordMap["unLockEntity"]);
            geniusMgr.LoadGeniusData(recordMap["genius"]);

            // The run's round and unlocks come from the record: drops read them from these managers.
            GameSettingMgr.singleton.gameRound = gameRound;
            // Needs a scene object named "system" with a DDSystem, or this line throws after the
            // fields above are already replaced.
            DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            // Only equipment and props are passed on here; unLockEntity stays in this slot and is
            // asked through GetIsHadUnLock.
            ddSystem.equipMgr.UnLockEquip(unLockEquip);
            ddSystem.propsMgr.UnLockProps(unLockProps);
        }

        public object GetRecord()
        {
            Dictionary<string, object> recordMap = new Dictionary<string, object>();
            recordMap.Add("gameRound", gameRound);
            recordMap.Add("isFirstTime", isFirstTime);
            recordMap.Add("isGameRoundUp", isGameRoundUp);
            // The time is stamped at minute precision; InvariantCulture keeps the slashes and
            // digits the same on every system locale.
            recordMap.Add("time", DateTime.Now.ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture));
            // Each list is copied into a List<object>, the element type ToStringList expects on
            // load, so later unlocks don't change a map that has already been returned.
            recordMap.Add("unLockEquip", new List<object>(unLockEquip));
            recordMap.Add("unLockProps", new List<object>(unLockProps));
            recordMap.Add("unLockEntity", new List<object>(unLockEntity));
            recordMap.Add("DifficultyMode", (int)gamemode);
            recordMap.Add("isFirstDeath", isFirstDeath);
            recordMap.Add("genius", geniusMgr.GetGeniusData());
            return recordMap;
        }

        /// <summary>
        /// The souls a record's talents cost, for the version upgrade that resets the talent trees.
        /// </summary>
        public int RecoverGeniusToSoul(Dictionary<string, object> infoMap)
        {
            // Reads the "genius" entry of the given map, not this slot's loaded talents; a map
            // without that key throws.
            return geniusMgr.RecoverGeniusToSoul(infoMap["genius"]);
        }

        public void UnLockEquip(List<Equipment> equip_list)
        {
            foreach (Equipment e in equip_list)
            {
                // The object's name is the key, so two objects with the same name count as one
                // unlock.
                AddName(unLockEquip, e.transform.name);
            }
        }

        public void UnLockProps(List<Props> props_list)
        {
            foreach (Props p in props_list)
            {
                AddName(unLockProps, p.transform.name);
            }
        }

        public void UnLockEntityByName(string entity_name)
        {
            AddName(unLockEntity, entity_name);
        }

        public bool GetIsHadUnLock(string entity_name)
        {
            // Exact, case-sensitive match against the entity names.
            return unLockEntity.Contains(entity_name);
        }

        public void onNotify(ObEvent obEvent)
        {
            // Only GameRoundUp changes anything; every other event type is ignored.
            switch (obEvent.type)
            {
                case ObEventType.GameRoundUp:
                    gameRound++;
                    // Keeps GameSettingMgr in step, as LoadRecord does.
                    GameSettingMgr.singleton.gameRound = gameRound;
                    geniusMgr.GameRoundUp();
                    break;
            }
        }

        void OnDestroy()
        {
            GameRoundUpSub.GetInstance().removeObserver(this);
        }

        static void AddName(List<string> list, string name)
        {
            // Contains is a linear scan; this is what keeps each name once.
            if (!list.Contains(name))
            {
                list.Add(name);
            }
        }

        static List<string> ToStringList(object obj)
        {
            List<string> list = new List<string>();
            // A value that is not a List<object> becomes null and foreach throws; an element that
            // is not a string throws InvalidCastException, while a null element is kept as null.
            foreach (object o in obj as List<object>)
            {
                list.Add((string)o);
            }
            return list;
        }
    }
}
