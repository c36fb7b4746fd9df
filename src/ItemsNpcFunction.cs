/*
 * Runs a thief NPC that stands beside a row of chests, shows only the first m_showChest_num of
 * them, and grants an achievement at first meeting. m_showChest_num is synced from the server with
 * dirty bit 1 through Networkm_showChest_num and the serialize pair below, and -1 means no value
 * has arrived yet. Update waits for a real value, then runs Init once to clamp it and hide the
 * rest. When the count is 0, Init hides the NPC as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.InteropServices;
using UnityEngine.UI;

namespace Solvenex
{
    public class ItemsNpcFunction : SpecialNpcFunction
    {
        public List<Chest> m_chestList;

        /// <summary>
        /// Count of chests to keep visible, where -1 means unset. Writing it through
        /// Networkm_showChest_num marks dirty bit 1 so the new value is sent.
        /// </summary>
        [NonSerialized]
        [SyncVar]
        public int m_showChest_num = -1;

        /// <summary>
        /// Stops Init from running again after the first synced value arrives.
        /// </summary>
        bool isInit = false;

        /// <summary>
        /// Object hidden by Init whenever at least one chest is shown.
        /// </summary>
        public GameObject tips_npc;

        public override void Start()
        {
            base.Start();
        }

        void Update()
        {
            if(!isInit && m_showChest_num != -1)
            {
                isInit = true;
                Init();
            }
        }

        /// <summary>
        /// Clamps the count to the list size, then hides chests from that index on. Example: with 5
        /// chests, 3 keeps chests 0 to 2 and hides 3 and 4, while 8 is clamped to 5 and hides none.
        /// With 0, every chest and the NPC itself are deactivated.
        /// </summary>
        void Init()
        {
            if (m_showChest_num > m_chestList.Count)
                m_showChest_num = m_chestList.Count;
            if(m_showChest_num == 0)
            {
                for (int i =0; i < m_chestList.Count; i++)
                {
                    m_chestList[i].gameObject.SetActive(false);
                }
                gameObject.SetActive(false);
            }
            else
            {
                for (int i = m_showChest_num; i < m_chestList.Count; i++)
                {
                    m_chestList[i].gameObject.SetActive(false);
                }
                tips_npc.SetActive(false);
            }
                
        }

        #region 对话相关

        /// <summary>
        /// When base.Talking returns true it has handled the talk; otherwise the NPC plays its
        /// plain talk.
        /// </summary>
        public override bool Talking(bool isNeedTurn = false)
        {
            if(base.Talking(isNeedTurn))
            {
                return true;
            }

            npc.Talking(isNeedTurn);
            npcAnim.talking();
            HideTips();

            return true;
        }


        public override void FirstMeetting()
        {
            base.FirstMeetting();

            ddSystem.achievementMgr.GainAchievement(AchievementType.Thief_s_Gratitude);
        }

        protected override void EndFirstMeeting()
        {
            base.EndFirstMeeting();
        }
        #endregion

        #region UNet Version
        void UNetVersion()
        { }

        /// <summary>
        /// A full send writes only the count and returns early, without the base data. A delta send
        /// writes the base data, then the dirty mask, then the count if bit 1 is set; the mask is
        /// written even when nothing is dirty.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool wroteSyncVarDirtyBits = false;

            if (forceAll)
            {
                writer.WritePackedUInt32((uint)m_showChest_num);
                return true;
            }

            bool _wroteSyncVarDirtyBits = base.OnSerialize(writer, forceAll);

            wroteSyncVarDirtyBits = false;
            if ((syncVarDirtyBits & 1u) != 0u)
            {
                if (!wroteSyncVarDirtyBits)
                {
                    writer.WritePackedUInt32(syncVarDirtyBits);
                    wroteSyncVarDirtyBits = true;
                }

                writer.WritePackedUInt32((uint)m_showChest_num);
            }

            if (!wroteSyncVarDirtyBits) { writer.WritePackedUInt32(syncVarDirtyBits); }
            return wroteSyncVarDirtyBits || _wroteSyncVarDirtyBits;
        }

        /// <summary>
        /// Reads in the same order as the write: the count alone for the initial state, otherwise a
        /// mask and then the count if bit 1 is set.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
            if (initialState)
            {
                m_showChest_num = (int)reader.ReadPackedUInt32();
                return;
            }
            int num = (int)reader.ReadPackedUInt32();
            if ((num & 1) != 0)
            {
                m_showChest_num = (int)reader.ReadPackedUInt32();
            }


        }

        public int Networkm_showChest_num
        {
            get
            {
                return m_showChest_num;
            }
            [param: In]
            set
            {
                SetSyncVar<int>(value, ref m_showChest_num, 1u);
            }
        }
        #endregion

    }
}
