/*
 * Keeps equipment templates and hands out initialized clones for drops. Weapons and armors are
 * read from child objects by init, while the special weapon lists and lock_list come from the
 * inspector. Candidate lists are filtered by isCanDrop and by drop conditions compared with
 * GameSettingMgr.singleton.gameRound and the stage controller's level and stageIndex. A random
 * candidate is then instantiated, "(Clone)" is stripped from its name and init is called on it.
 * Start needs a "system" object with DDSystem, and init must run before any lookup that reads
 * weapons or armors.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
    public class EquipmentMgr : MonoBehaviour
    {
        private DDSystem ddSystem;
        public DictionaryOfGameLanguageAndString appendAttributeIntro;
        public List<DictionaryOfGameLanguageAndString> attributeTypeNameList;

        /// <summary>
        /// Filled by init from the children of the "weapons" object; the constructor creates this
        /// list and armors so both exist before init runs.
        /// </summary>
        public List<Equipment> weapons;
        public List<Equipment> armors;
        /// <summary>
        /// Assigned in the inspector and used only by GetCthulhuWeaponByRandom, which ignores drop
        /// conditions and isCanDrop; imperial_weapons works the same way through
        /// GetImperialWeaponByRandom.
        /// </summary>
        public List<Equipment> cthulhu_weapons;
        public List<Equipment> imperial_weapons;
        /// <summary>
        /// Equipment whose drop permission is gated: Start sets each entry to not droppable, and
        /// the UnLockEquip overloads turn entries back on.
        /// </summary>
        public List<Equipment> lock_list;

        /// <summary>
        /// Chance out of 100 that a mixed roll picks a weapon: Random.Range(0, 100) yields 0 to 99,
        /// so 33 gives weapons on 33 of 100 values and armor otherwise; 0 means always armor and
        /// 100 always weapon.
        /// </summary>
        public int weapon_percent = 33;


        /// <summary>
        /// The system lookup comes first because UnLockEquip(List&lt;Equipment&gt;) later calls
        /// into ddSystem; the reset then locks every lock_list entry.
        /// </summary>
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            ResetUnLockEquip();
        }


        public EquipmentMgr() 
        {
            weapons = new List<Equipment>();
            armors = new List<Equipment>();
        }



        /// <summary>
        /// Re-locks every entry, including ones unlocked earlier in the session.
        /// </summary>
        public void ResetUnLockEquip()
        {
            int count = lock_list.Count;
            for (int i = 0; i < count; i++)
            {
                lock_list[i].isCanDrop = false;
            }
        }

        /// <summary>
        /// Matches by transform name rather than itemName, and unlocks only the first lock_list
        /// entry for each name; names not found are ignored. Unlike the other overload, it does not
        /// pass anything to gameDataMgr.
        /// </summary>
        public void UnLockEquip(List<string> unLock)
        {
            if (null == unLock)
                return;
            if (unLock.Count == 0)
                return;
            for (int i = 0; i < unLock.Count; i++)
            {
                foreach (Equipment e in lock_list)
                {
                    if (e.transform.name.Equals(unLock[i]))
                    {
                        e.isCanDrop = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Marks every given item droppable, whether or not it is in lock_list, and then hands the
        /// list to gameDataMgr; a null or empty list returns before any of this happens.
        /// </summary>
        public void UnLockEquip(List<Equipment> equip_list)
        {
            if (null == equip_list)
                return;
            if (equip_list.Count == 0)
                return;
            for (int i = 0; i < equip_list.Count; i++)
            {
                equip_list[i].isCanDrop = true;
            }
            ddSystem.gameDataMgr.UnLockEquip(equip_list);
        }


        public void init()
        {
            // Clearing first means a repeated init reloads the lists instead of appending
            // duplicates.
            weapons.Clear();
            armors.Clear();
            loadData(weapons, "weapons");
            loadData(armors, "armors");
        }

        /// <summary>
        /// Adds the Equipment of each direct child of the child object named by type, in hierarchy
        /// order.
        /// </summary>
        private void loadData(List<Equipment> list, string type)
        {
            Transform parent = gameObject.transform.FindChild(type);
            for (int i = 0; i < parent.childCount; i++)
            {
                Equipment e = parent.GetChild(i).GetComponent<Equipment>();
                list.Add(e);
            }
        }

        /// <summary>
        /// Searches weapons and then armors by itemName, clones the first match and returns null if
        /// nothing matches. Instantiate appends "(Clone)" to the name, so stripping it gives the
        /// clone the same name as its template.
        /// </summary>
        public Equipment getEquipmentCloneAndInit(string equip_name)
        {
            foreach (Equipment e in weapons)
            {
                if (e.itemName.Equals(equip_name))
                { 
                    Equipment cloneEquip = (Equipment)Instantiate(e);
                    cloneEquip.transform.name = cloneEquip.transform.name.Replace("(Clone)", string.Empty);
                    cloneEquip.init();
                    return cloneEquip;
                }
            }
            foreach (Equipment e in armors)
            {
                if (e.itemName.Equals(equip_name))
                {
                    Equipment cloneEquip = (Equipment)Instantiate(e);
                    cloneEquip.transform.name = cloneEquip.transform.name.Replace("(Clone)", string.Empty);
                    cloneEquip.init();
                    return cloneEquip;
                }
            }
            return null;
        }

        public Equipment getEquipmentCloneAndInit(Equipment e)
        {
            Equipment cloneEquip = (Equipment)Instantiate(e);
            cloneEquip.transform.name = cloneEquip.transform.name.Replace("(Clone)", string.Empty);
            cloneEquip.init();
            return cloneEquip;
        }

        /// <summary>
        /// The array length is weapons.Count + armors.Count, with weapon names first; duplicate
        /// names are kept.
        /// </summary>
        public string[] getAllEquipNames()
        {
            string[] names = new string[weapons.Count + armors.Count];
            int index = 0;
            foreach (Equipment e in weapons)
            {
                names[index] = e.itemName;
                index++;
            }
            foreach (Equipment e in armors)
            {
                names[index] = e.itemName;
                index++;
            }
            return names;
        }

        /// <summary>
        /// Returns the live lists, not copies, and returns null for any type other than WEAPON or
        /// ARMOR.
        /// </summary>
        public List<Equipment> getEquipmentList(Equipment.EquipType type)
        {
            if (type == Equipment.EquipType.WEAPON)
            {
                return weapons;
            }
            else if (type == Equipment.EquipType.ARMOR)
            { 
                return armors;
            }
            Debug.LogError("EquipmentMgr: can find equip list!");
            return null;
        }

        /// <summary>
        /// Two rolls: the first picks weapon or armor against weapon_percent, and the second picks
        /// a uniform index in that list, ignoring isCanDrop and drop conditions.
        /// </summary>
        public Equipment getAllEquipmentCloneByRandom()
        {
            Equipment cloneEquip = null;
            int rand = Random.Range(0, 100);
            if (rand < weapon_percent)
            {
                rand = Random.Range(0, weapons.Count);
                cloneEquip = (Equipment)Instantiate(weapons[rand]);
            }
            else 
            { 
                rand = Random.Range(0, armors.Count);
                cloneEquip = (Equipment)Instantiate(armors[rand]);
            }
            cloneEquip.transform.name = cloneEquip.transform.name.Replace("(Clone)", string.Empty);
            cloneEquip.init();
            return cloneEquip;
        }

        /// <summary>
        /// Uniform pick from all weapons with no drop filtering; GetAllArmorCloneByRandom does the
        /// same for armors.
        /// </summary>
        public Equipment GetAllWeaponCloneByRandom()
        {
            Equipment cloneEquip = null;
            int rand = Random.Range(0, weapons.Count);
            cloneEquip = (Equipment)Instantiate(weapons[rand]);
            cloneEquip.transform.name = cloneEquip.transform.name.Replace("(Clone)", string.Empty);
            cloneEquip.init();
            return cloneEquip;
        }

        public Equipment GetAllArmorCloneByRandom()
        {
            Equipment cloneEquip = null;
            int rand = Random.Range(0, armors.Count);
            cloneEquip = (Equipment)Instantiate(armors[rand]);
            cloneEquip.transform.name = cloneEquip.transform.name.Replace("(Clone)", string.Empty);
            cloneEquip.init();
            return cloneEquip;
        }

        /// <summary>
        /// The strictest filter: round, level and stageIndex are each checked as independent
        /// minimums. For example, an item needing round 2, level_3 and index 1 passes in round 2 or
        /// later whenever the level is at least level_3 and the index is at least 1.
        /// </summary>
        public List<Equipment> GetEquipmentListByCondition(Equipment.EquipType type)
        {
            List<Equipment> sourceList = new List<Equipment>();
            List<Equipment> list = getEquipmentList(type);
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Equipment e = list[i];
                if (e.isCanDrop
                    && GameSettingMgr.singleton.gameRound >= e.m_dropConditions.gameRound
                    && ddSystem.stageCtrl.level >= e.m_dropConditions.stageLevel
                    && ddSystem.stageCtrl.stageIndex >= e.m_dropConditions.stageIndex) {
                    sourceList.Add(e);
                }
            }
            return sourceList;
        }

        /// <summary>
        /// Filters on the game round only, so level and index requirements are ignored.
        /// </summary>
        public List<Equipment> GetEquipmentListByGameRound(Equipment.EquipType type)
        {
            List<Equipment> sourceList = new List<Equipment>();
            List<Equipment> list = getEquipmentList(type);
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Equipment e = list[i];
                if (e.isCanDrop
                    && GameSettingMgr.singleton.gameRound >= e.m_dropConditions.gameRound)
                {
                    sourceList.Add(e);
                }
            }
            return sourceList;
        }

        /// <summary>
        /// Cumulative: any item whose required level is at or below the current level qualifies, so
        /// lower-level gear stays in the pool.
        /// </summary>
        public List<Equipment> GetEquipmentListByStageLevel(Equipment.EquipType type)
        {
            List<Equipment> sourceList = new List<Equipment>();
            List<Equipment> list = getEquipmentList(type);
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Equipment e = list[i];
                if (e.isCanDrop
                    && GameSettingMgr.singleton.gameRound >= e.m_dropConditions.gameRound
                    && ddSystem.stageCtrl.level >= e.m_dropConditions.stageLevel)
                {
                    sourceList.Add(e);
                }
            }
            return sourceList;
        }


        /// <summary>
        /// Picks weapons from exact-level pools around the current level. At level_1 it is 50/50
        /// between level_1 and level_2, at level_2 it is 50/50 between level_2 and level_3, at
        /// level_3 it is 60% level_3 and otherwise level_4, and at level_4 it is 40% level_3 and
        /// otherwise level_4. At level_5, or any unlisted level, it returns an empty list.
        /// </summary>
        public List<Equipment> GetWeaponListByStageLevel()
        {
            int rand = Random.Range(0, 100);
            List<Equipment> sourceList = new List<Equipment>();
            switch (ddSystem.stageCtrl.level)
            { 
                case StageLevel.level_1:
                    if (rand < 50)
                        sourceList = GetEquipmentListEqualStageLevel(Equipment.EquipType.WEAPON, StageLevel.level_1);
                    else
                        sourceList = GetEquipmentListEqualStageLevel(Equipment.EquipType.WEAPON, StageLevel.level_2);
                    break;
                case StageLevel.level_2:
                    if (rand < 50)
                        sourceList = GetEquipmentListEqualStageLevel(Equipment.EquipType.WEAPON, StageLevel.level_2);
                    else
                        sourceList = GetEquipmentListEqualStageLevel(Equipment.EquipType.WEAPON, StageLevel.level_3);
                    break;
                case StageLevel.level_3:
                    if (rand < 60)
                        sourceList = GetEquipmentListEqualStageLevel(Equipment.EquipType.WEAPON, StageLevel.level_3);
                    else 
                        sourceList = GetEquipmentListEqualStageLevel(Equipment.EquipType.WEAPON, StageLevel.level_4);
                    break;
                case StageLevel.level_4:
                    if (rand < 40)
                        sourceList = GetEquipmentListEqualStageLevel(Equipment.EquipType.WEAPON, StageLevel.level_3);
                    else
                        sourceList = GetEquipmentListEqualStageLevel(Equipment.EquipType.WEAPON, StageLevel.level_4);
                    break;
                case StageLevel.level_5:
                    Debug.LogError("without level5 weapon");
                    break;
            }
            return sourceList;
        }



        /// <summary>
        /// Looks one level ahead, so at level_2 items that need up to level_3 qualify; level + 1 is
        /// plain enum arithmetic on the underlying value.
        /// </summary>
        public List<Equipment> GetEquipmentListByNextStageLevel(Equipment.EquipType type)
        {
            List<Equipment> sourceList = new List<Equipment>();
            List<Equipment> list = getEquipmentList(type);
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Equipment e = list[i];
                if (e.isCanDrop
                    && GameSettingMgr.singleton.gameRound >= e.m_dropConditions.gameRound
                    && ddSystem.stageCtrl.level + 1 >= e.m_dropConditions.stageLevel) {
                    sourceList.Add(e);
                }
            }
            return sourceList;
        }




        /// <summary>
        /// Picks the candidate list by condition, then clones a random entry. For StageLevel and
        /// NextStageLevel, armor uses cumulative thresholds while weapons use exact-level pools.
        /// Unknown conditions fall back to the full round, level and index filter, and an empty
        /// pool gives null.
        /// </summary>
        public Equipment GetEquipmentByConditionRandom(Equipment.EquipType type, ConditionLevel level = ConditionLevel.StageLevel)
        {
            List<Equipment> sourceList = new List<Equipment>();
            switch(level)
            { 
                case ConditionLevel.GameRound:
                    sourceList = GetEquipmentListByGameRound(type);
                    break;
                case ConditionLevel.StageLevel:
                    if (type == Equipment.EquipType.ARMOR)
                        sourceList = GetEquipmentListByStageLevel(type);
                    else
                        sourceList = GetWeaponListByStageLevel();
                    break;
                case ConditionLevel.StageIndex:
                    sourceList = GetEquipmentListByCondition(type);
                    break;
                case ConditionLevel.NextStageLevel:
                    if (type == Equipment.EquipType.ARMOR)
                        sourceList = GetEquipmentListByNextStageLevel(type);
                    else
                        sourceList = GetEquipmentListEqualStageLevel(type, ddSystem.stageCtrl.level + 1);
                    break;
                default:
                    sourceList = GetEquipmentListByCondition(type);
                    break;
            }
            
            Equipment cloneEquip = null;
            // Returns null instead of indexing into an empty list; callers must handle a null
            // result.
            if (0 == sourceList.Count)
                return cloneEquip;
            int rand = Random.Range(0, sourceList.Count);
                cloneEquip = (Equipment)Instantiate(sourceList[rand]);
            cloneEquip.transform.name = cloneEquip.transform.name.Replace("(Clone)", string.Empty);
            cloneEquip.init();
            return cloneEquip;
        }


        /// <summary>
        /// Rolls weapon or armor against weapon_percent and does not fall back to the other type,
        /// so it returns null when the chosen type's pool is empty.
        /// </summary>
        public Equipment GetEquipmentByConditionRandom(ConditionLevel level = ConditionLevel.StageLevel)
        {
            Equipment cloneEquip = null;
            int rand = Random.Range(0, 100);
            if (rand < weapon_percent)
            {
                cloneEquip = GetEquipmentByConditionRandom(Equipment.EquipType.WEAPON, level);
            }
            else 
            {
                cloneEquip = GetEquipmentByConditionRandom(Equipment.EquipType.ARMOR, level);
            }
            return cloneEquip;
        }

        /// <summary>
        /// Uniform pick from the inspector list with no drop conditions; GetImperialWeaponByRandom
        /// below works the same way on imperial_weapons.
        /// </summary>
        public Equipment GetCthulhuWeaponByRandom()
        {
            Equipment cloneEquip = null;
            int rand = Random.Range(0, cthulhu_weapons.Count);
                cloneEquip = (Equipment)Instantiate(cthulhu_weapons[rand]);
            cloneEquip.transform.name = cloneEquip.transform.name.Replace("(Clone)", string.Empty);
            cloneEquip.init();
            return cloneEquip;
        }

        public Equipment GetImperialWeaponByRandom()
        {
            Equipment cloneEquip = null;
            int rand = Random.Range(0, imperial_weapons.Count);
                cloneEquip = (Equipment)Instantiate(imperial_weapons[rand]);
            cloneEquip.transform.name = cloneEquip.transform.name.Replace("(Clone)", string.Empty);
            cloneEquip.init();
            return cloneEquip;
        }


        /// <summary>
        /// Same cumulative filter as GetEquipmentListByStageLevel(type), but checked against the
        /// given level instead of the current one.
        /// </summary>
        public List<Equipment> GetEquipmentListByStageLevel(Equipment.EquipType type, StageLevel stage_level)
        {
            List<Equipment> sourceList = new List<Equipment>();
            List<Equipment> list = getEquipmentList(type);
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Equipment e = list[i];
                if (e.isCanDrop
                    && GameSettingMgr.singleton.gameRound >= e.m_dropConditions.gameRound
                    && stage_level >= e.m_dropConditions.stageLevel)
                {
                    sourceList.Add(e);
                }
            }
            return sourceList;
        }


        /// <summary>
        /// Exact level match. Levels above level_4 are clamped to it, so level_5 requests return the
        /// level_4 set.
        /// </summary>
        public List<Equipment> GetEquipmentListEqualStageLevel(Equipment.EquipType type, StageLevel stage_level)
        {
            List<Equipment> sourceList = new List<Equipment>();
            List<Equipment> list = getEquipmentList(type);
            stage_level = stage_level > StageLevel.level_4 ? StageLevel.level_4 : stage_level;
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                Equipment e = list[i];
                // The level must match exactly, while the game round is still only a minimum.
                if (e.isCanDrop
                    && GameSettingMgr.singleton.gameRound >= e.m_dropConditions.gameRound
                    && stage_level == e.m_dropConditions.stageLevel)
                {
                    sourceList.Add(e);
                }
            }
            return sourceList;
        }





    }
}
