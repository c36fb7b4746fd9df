/*
 * Service NPC that first runs the base first-meeting dialogue and then normal talking. Once the
 * synced pedestal count arrives, it hides unused pedestals or hides itself when the count is zero.
 * Then, on the server only, it draws distinct random weapons from the level 1 or level 2 list and
 * spawns one on each shown pedestal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.InteropServices;

namespace Solvenex {
    public class WeaponNpcFunction : SpecialNpcFunction
    {
        // 武器站台
        public List<GameObject> m_pedestal;

        /// <summary>
        /// −1 means the count has not been set yet; Update waits for another value before
        /// initializing.
        /// </summary>
        [SyncVar]
        [System.NonSerialized]
        public int m_showPedestal_num = -1;

        // npc说的话
        public GameObject tips_npc;

        [SyncVar]
        [System.NonSerialized]
        public bool isCanDropLevel2 = false;

        private bool isInit = false;

        public override void Start()
        {
            base.Start();
        }

        private void Update()
        {
            // Init runs once on each instance, on the first frame after the synced count becomes
            // something other than −1.
            if (!isInit && m_showPedestal_num != -1)
            {
                isInit = !isInit;
                Init();
            }
        }

        private void Init()
        {
            // The count is clamped to the number of pedestals: 5 with 3 pedestals becomes 3.
            if (m_showPedestal_num > m_pedestal.Count)
            {
                m_showPedestal_num = m_pedestal.Count;
            }

            // A count of 0 hides every pedestal and deactivates the NPC object itself.
            if (m_showPedestal_num == 0)
            {
                for (int i = 0; i < m_pedestal.Count; i++)
                {
                    m_pedestal[i].SetActive(false);
                }
                gameObject.SetActive(false);
            }
            else
            {
                // The first n pedestals stay visible and the rest are hidden: with n = 2 of 4,
                // indexes 2 and 3 are hidden.
                for (int i = m_showPedestal_num; i < m_pedestal.Count; i++)
                {
                    m_pedestal[i].SetActive(false);
                }
                // npc说的话
                tips_npc.SetActive(false);

                // 武器站台
                InitWeapon();
            }
        }

        /// <summary>
        /// 与人物对话
        /// </summary>
        /// <returns></returns>
        public override bool Talking(bool isNeedTurn = false)
        {
            // While the first meeting is running, the base handles the press. Afterwards this
            // override uses normal NPC talking and hides the tips, and it returns true in both
            // cases.
            if (base.Talking(isNeedTurn))
            {
                return true;
            }
            else
            {
                npc.Talking(isNeedTurn);

                npcAnim.talking();

                HideTips();
            }

            return true;
        }

        /// <summary>
        /// 第一次见面
        /// </summary>
        public override void FirstMeetting()
        {
            base.FirstMeetting();
            ddSystem.achievementMgr.GainAchievement(AchievementType.Blacksmith_s_Gratitude);
        }

        /// <summary>
        /// 第一次见面结束
        /// </summary>
        protected override void EndFirstMeeting()
        {
            base.EndFirstMeeting();
        }

        /// <summary>
        /// 武器初始化
        /// </summary>
        private void InitWeapon()
        {
            // Weapons are chosen and spawned only on the server.
            if(!isServer)
            {
                return;
            }

            // 线下武器
            List<Equipment> weaponlist_1 = new List<Equipment>();

            List<Equipment> equipi_list;
            if(isCanDropLevel2)
            {
                equipi_list = ddSystem.equipMgr.GetEquipmentListByStageLevel(
                    Equipment.EquipType.WEAPON, StageLevel.level_2);
            }
            else
            {
                equipi_list = ddSystem.equipMgr.GetEquipmentListByStageLevel(
                    Equipment.EquipType.WEAPON, StageLevel.level_1);
            }

            // Each round picks randomly from the weapons not chosen yet. If the list has fewer
            // weapons than shown pedestals, the later pedestals get none: 3 pedestals with 2
            // weapons yields 2 picks.
            for (int i = 0; i < m_showPedestal_num; i++)
            {
                List<Equipment> list = new List<Equipment>();
                for (int j = 0; j < equipi_list.Count; j++)
                {
                    bool isHave = false;
                    for(int k = 0; k < weaponlist_1.Count; k++)
                    {
                        if(equipi_list[j] == weaponlist_1[k])
                        {
                            isHave = true;
                            break;
                        }
                    }
                    if(isHave == false)
                    {
                        list.Add(equipi_list[j]);
                    }
                }

                if(list.Count > 0)
                {
                    // The integer Random.Range excludes its maximum, so index runs from 0 to
                    // list.Count − 1.
                    int index = UnityEngine.Random.Range(0, list.Count);
                    weaponlist_1.Add(list[index]);
                }
            }
            
            for (int i = 0; i < weaponlist_1.Count; i++)
            {
                Transform parent = m_pedestal[i].transform;
                // The chosen weapon i is spawned by name under pedestal i at the pedestal's
                // origin.
                ddSystem.itemDropSys.equip_dropSys.GetEquipByName(weaponlist_1[i].name, parent, Vector3.zero);
                int rand = Random.Range(0, 1);
            }
        }

        public int Networkm_showPedestal_num
        {
            get
            {
                return m_showPedestal_num;
            }
            [param: In]
            set
            {
                // Assigning through this property instead of the field marks the value dirty with
                // bit 2, so the new count is sent to clients.
                SetSyncVar<int>(value, ref m_showPedestal_num, 2u);
            }
        }

        public bool NetworkisCanDropLevel2
        {
            get
            {
                return isCanDropLevel2;
            }
            [param: In]
            set
            {
                // Same as the pedestal count, using dirty bit 4 for the level 2 flag.
                SetSyncVar<bool>(value, ref isCanDropLevel2, 4u);
            }
        }
    }

}
