/*
 * Represents one talent node: its level, maximum level and soul cost per level, with a small
 * dictionary form for saving and loading. It finds its GeniusMgr two levels up the transform
 * hierarchy and uses it to price level-ups and take payment. A node counts as visible once all its
 * parents are active, and an object becomes active when it is loaded or levelled up. Subclasses
 * supply the actual effects through TakeEffect, GeniusEnd and GameRoundUp.
 */
using UnityEngine;
using System.Collections.Generic;

using MiniJSON;

namespace Solvenex
{
    public class Genius : MonoBehaviour
    {
        public DictionaryOfGameLanguageAndString genius_name;

        public DictionaryOfGameLanguageAndString genius_intro;

        public string Name
        {
            get
            {
                return genius_name[GameSettingMgr.singleton.language];
            }
        }

        public virtual string Intro
        {
            get
            {
                // 这里解决编辑器内\n转换的问题
                string intro = genius_intro[GameSettingMgr.singleton.language].Replace("\\n", "\n");

                return intro;
            }
        }

        /// <summary>
        /// Written into the saved info, but SetGenuisInfo does not read it back.
        /// </summary>
        public int index;
        protected int level;
        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        public int max_level;

        public List<int> levelup_soul_num;

        public List<Genius> parent_list;
        public List<Genius> child_list;

        protected GeniusMgr geniusMgr;

        /// <summary>
        /// The same lazy lookup is repeated in LevelUpSoul, IsCanLevelUp and LevelUp, because they
        /// can run before Start.
        /// </summary>
        protected virtual void Start()
        {
            if (geniusMgr == null)
            {
                geniusMgr = transform.parent.parent.GetComponent<GeniusMgr>();
            }
        }

        protected virtual void Update()
        { }

        public virtual void TakeEffect()
        {
            if (level == 0)
            {
                return;
            }
        }

        public virtual void TakeEffect(Hero h)
        {

        }

        #region data save part

        /// <summary>
        /// Loading a node activates it, which can make its children pass IsCanShow.
        /// </summary>
        public void SetGenuisInfo(object info_obj)
        {
            gameObject.SetActive(true);
            Dictionary<string, object> genuisMap = info_obj as Dictionary<string, object>;
            level = System.Convert.ToInt32(genuisMap["level"]);
            max_level = System.Convert.ToInt32(genuisMap["maxLevel"]);
        }

        public object GetGeniusInfo()
        {
            Dictionary<string, object> infoObj = new Dictionary<string, object>();
            infoObj.Add("index", index);
            infoObj.Add("level", level);
            infoObj.Add("maxLevel", max_level);
            return infoObj;
        }

        /// <summary>
        /// Sums the costs of every level reached so far. For example, with costs [5, 10, 20] and a
        /// saved level of 2, the refund is 5 + 10 = 15. levelup_soul_num needs at least level
        /// entries.
        /// </summary>
        public int RecoverToSoul(object info_obj)
        {
            Dictionary<string, object> genuisMap = info_obj as Dictionary<string, object>;
            int level = System.Convert.ToInt32(genuisMap["level"]);
            int soulNum = 0;

            for (int i = 0; i < level; i++)
            {
                soulNum += this.levelup_soul_num[i];
            }

            return soulNum;
        }
        #endregion

        public int LevelUpSoul()
        {
            if (geniusMgr == null)
            {
                geniusMgr = transform.parent.parent.GetComponent<GeniusMgr>();
            }

            // -1 marks a node already at its maximum level.
            if (level >= max_level)
            {
                return -1;
            }
            // The cost is this level's base cost, plus manager level × soulOfLevelRatio when the
            // manager level is above zero. For example, a base of 10 with manager level 3 and
            // ratio 2 costs 16.
            return geniusMgr.level > 0 ? this.levelup_soul_num[level] + geniusMgr.level * geniusMgr.soulOfLevelRatio : this.levelup_soul_num[level];
        }

        public bool IsCanLevelUp()
        {
            if (geniusMgr == null)
            {
                geniusMgr = transform.parent.parent.GetComponent<GeniusMgr>();
            }

            if (level >= max_level)
            {
                return false;
            }
            // IsCanLevelUp has already excluded max level, so the -1 from LevelUpSoul cannot reach
            // this comparison.
            if (geniusMgr.SoulNum < this.LevelUpSoul())
            {
                return false;
            }
            return true;
        }

        public virtual void LevelUp()
        {
            if (geniusMgr == null)
            {
                geniusMgr = transform.parent.parent.GetComponent<GeniusMgr>();
            }
            // The cost is read before UpgradeLevel and level++, so it is the price of the current
            // step.
            geniusMgr.SoulNum -= this.LevelUpSoul();
            geniusMgr.UpgradeLevel();
            level++;
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// A node can show when it has no parents or when every parent is active.
        /// </summary>
        public bool IsCanShow()
        {
            if (parent_list == null || parent_list.Count == 0)
            {
                return true;
            }
            for (int i = 0; i < parent_list.Count; i++)
            {
                if (!parent_list[i].gameObject.activeSelf)
                {
                    return false;
                }
            }

            return true;
        }

        public virtual void GameRoundUp(int gameRound)
        {

        }

        public virtual void GeniusEnd()
        {
            if (level == 0)
            {
                return;
            }
        }
    }
}
