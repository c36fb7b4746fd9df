/*
 * Keeps a hero's talent state: a level, a soul count and child GeniusTree objects whose own
 * children are Genius components. Until TakeEffect binds an owner, the soul count lives in a local
 * field. After that, SoulNum reads and writes the owner's bag instead. LoadGeniusData and
 * GetGeniusData convert between this hierarchy and a dictionary with "level", "soul" and
 * "tree_list" keys, matching tree entries to children by position. RecoverGeniusToSoul prices a
 * saved record in souls, RecoverSoul takes away a share of the current souls, and GameRoundUp
 * passes the round number down to every tree.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Solvenex {
    public class GeniusMgr:MonoBehaviour, Observer {
        [NonSerialized]public int level;
        /// <summary>
        /// Cached soul count. It is authoritative only while owner is null, and each read of
        /// SoulNum overwrites it from the bag once an owner exists.
        /// </summary>
        int soul_num;
        /// <summary>
        /// Percent of souls that RecoverSoul removes; values above 100 are treated as 100 there.
        /// </summary>
        [NonSerialized]public int recover_soul_percent = 100;
        /// <summary>
        /// Soul floor for RecoverSoul: counts at or below it are left alone, and removal never
        /// drops the count below it.
        /// </summary>
        [NonSerialized]public int recover_mini_soul;
        /// <summary>
        /// Souls per level step in RecoverGeniusToSoul, where level k contributes k times this
        /// value.
        /// </summary>
        public int soulOfLevelRatio = 2;
        public List<Genius> sync_genius_list;
        /// <summary>
        /// Null until TakeEffect; decides whether SoulNum goes through the bag or through soul_num.
        /// </summary>
        Hero owner;
        [NonSerialized]
        public RecordMgr recordMgr;
        DDSystem ddSystem;
        /// <summary>
        /// With an owner, the getter refreshes the cache from the bag. The setter clamps negatives
        /// to 0 and adds the difference rather than setting the bag directly: bag 30 and value 12
        /// gives AddSoul(-18).
        /// </summary>
        public int SoulNum {
            get { 
                if (owner != null) {
                    soul_num = ddSystem.bagMgr.GetBagSystem (owner.name).GetSoul();
                }
                return soul_num; 
            }
            set { 
                if (value < 0) {
                    value = 0;
                }
                if (owner != null) {
                    int temp = ddSystem.bagMgr.GetBagSystem (owner.name).GetSoul();
                    int dis = value - temp;
                    ddSystem.bagMgr.GetBagSystem (owner.name).AddSoul (dis);
                } else {
                    soul_num = value;
                }
            }
        }
        
        /// <summary>
        /// Depends on a scene object named "system" and on a RecordMgr on the parent object.
        /// </summary>
        void Start () {
            ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
            recordMgr = transform.parent.GetComponent<RecordMgr>();
            GameRoundUpSub.GetInstance().addObserver(this);
        }
        
        /// <summary>
        /// Tree entries are matched to children by list position i, so tree_list order must follow
        /// child order. Locked entries leave their child as it is. Soul goes through SoulNum, so it
        /// lands in the bag only if an owner is already set.
        /// </summary>
        public void LoadGeniusData(object genius_list_obj) {
            Dictionary<string, object> genius_list_infos = genius_list_obj as Dictionary<string, object>;
            this.level = Convert.ToInt32 (genius_list_infos ["level"]);
            this.SoulNum = Convert.ToInt32 (genius_list_infos ["soul"]);
            List<object> tree_list_infos = genius_list_infos ["tree_list"] as List<object>;
            for (int i = 0; i < tree_list_infos.Count; i++) {
                Dictionary<string, object> tree_infos = tree_list_infos[i] as Dictionary<string, object>;
                bool isUnLock = Convert.ToBoolean(tree_infos["isUnLock"]);
                if (isUnLock) {
                    this.transform.GetChild(i).GetComponent<GeniusTree>().SetTreeInfo(tree_list_infos[i]);
                }
            }
        }
        
        /// <summary>
        /// Writes one entry for every child tree, locked or not, so list positions line up with the
        /// child index LoadGeniusData uses.
        /// </summary>
        public object GetGeniusData() {
            Dictionary<string, object> geniusRecordInfo = new Dictionary<string, object>();
            geniusRecordInfo.Add("level", level);
            geniusRecordInfo.Add ("soul", SoulNum);
            List<object> tree_list_info = new List<object>();
            for (int i = 0; i < transform.childCount; i++) {
                object tree_info = transform.GetChild(i).GetComponent<GeniusTree>().GetTreeInfo();
                tree_list_info.Add(tree_info);
            }
            geniusRecordInfo.Add("tree_list", tree_list_info);
            return geniusRecordInfo;
        }
        
        /// <summary>
        /// Totals the souls a saved record is worth: the saved soul count, plus what each unlocked
        /// tree returns for its talents, plus the level cost.
        /// </summary>
        public int RecoverGeniusToSoul (object genius_list_obj) {
            Dictionary<string, object> genius_list_infos = genius_list_obj as Dictionary<string, object>;
            int soul = Convert.ToInt32(genius_list_infos["soul"]);
            List<object> tree_list_infos = genius_list_infos["tree_list"] as List<object>;
            for (int i = 0; i < tree_list_infos.Count; i++) {
                Dictionary<string, object> tree_infos = tree_list_infos[i] as Dictionary<string, object>;
                bool isUnLock = Convert.ToBoolean(tree_infos["isUnLock"]);
                if (isUnLock) {
                    int temp = transform.GetChild(i).GetComponent<GeniusTree>().RecoverGeniusToSoul(tree_list_infos[i]);
                    soul += temp;
                }
            }
            int _level = Convert.ToInt32(genius_list_infos["level"]);
            // Level 4 with ratio 2 adds 0 + 2 + 4 + 6 = 12; level 0 or 1 adds nothing.
            for(int k = 0; k < _level; k++){
                soul += k * this.soulOfLevelRatio;
            }
            return soul;
        }
        
        /// <summary>
        /// Binds the owner, then applies talents, skipping inactive trees and inactive talents
        /// inside active trees.
        /// </summary>
        public void TakeEffect(Hero h) {
            this.owner = h;
            // Now that owner is set, this moves the count held in soul_num into the bag: the
            // setter adds soul_num minus the bag's current count.
            this.SoulNum = soul_num;
            for(int i = 0; i < transform.childCount; i++) {
                Transform geniusTree = transform.GetChild (i);
                if (!geniusTree.gameObject.activeSelf) {
                    continue;
                }
                for (int j = 0; j < geniusTree.childCount; j++) {
                    Transform genius = geniusTree.GetChild(j);
                    if (genius.gameObject.activeSelf) {
                        genius.GetComponent<Genius>().TakeEffect(this.owner);
                    }
                }
            }
        }
        
        /// <summary>
        /// Example: 50 souls, 80 percent, floor 5 removes 40 and leaves 10. At 100 percent the
        /// count drops to 0 and is then raised to the floor of 5. Returns the resulting count.
        /// </summary>
        public int RecoverSoul () {
            float recover = recover_soul_percent / 100f;
            if (recover > 1) {
                recover = 1;
            }
            int soul_num = SoulNum;
            if (soul_num > recover_mini_soul) {
                int result = 0; 
                // A single soul is removed whole, since flooring 1 times any percent below 100
                // would remove nothing.
                if (soul_num > 1) {
                    result = Mathf.FloorToInt(SoulNum * recover);
                } else {
                    result = soul_num;
                }
                SoulNum = soul_num - result;
                if (SoulNum < recover_mini_soul) {
                    SoulNum = recover_mini_soul;
                }
            }
            return SoulNum;
        }
        
        /// <summary>
        /// Every event type, GameRoundUp included, only breaks here.
        /// </summary>
        public void onNotify(ObEvent obEvent) {
            switch (obEvent.type) {
            case ObEventType.GameRoundUp: {
                break;
                }
            default:
                break;
            }
        }
       
        /// <summary>
        /// For the local player, both treasure-hunter achievement counters are saved with the new
        /// level.
        /// </summary>
        public void UpgradeLevel() {
            level++;
            if (owner != null && owner.isLocalPlayer) {
                ddSystem.achievementMgr.SaveAchievementConstInPrefs(AchievementType.Rookie_Treasure_Hunter, level);
                ddSystem.achievementMgr.SaveAchievementConstInPrefs(AchievementType.Senior_Treasure_Hunter, level);
            }
        }
        
        /// <summary>
        /// Fetches recordMgr again if it is still null, so this works even if it runs before Start.
        /// </summary>
        public void GameRoundUp() {
            if (recordMgr == null) {
                recordMgr = transform.parent.GetComponent<RecordMgr>();
            }
            // Round 2 activates the fourth child tree before the round is passed on, so that tree
            // also receives it.
            if (recordMgr.gameRound == 2) {
                transform.GetChild (3).gameObject.SetActive (true);
            }
            // Every tree receives the round, active or not.
            for (int i = 0; i < transform.childCount; i++) {
                transform.GetChild(i).GetComponent<GeniusTree>().GameRoundUp(recordMgr.gameRound);
            }
        }
        
        void OnDestroy() {
            ClearSelfFromSub ();
        }
        
        /// <summary>
        /// Public so the subscription can be dropped before destruction; OnDestroy also calls it.
        /// </summary>
        public void ClearSelfFromSub() {
            GameRoundUpSub.GetInstance().removeObserver(this);
        }
    }
}
