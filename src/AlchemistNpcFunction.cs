/*
 * Runs an alchemist NPC that hands out random potions to each hero who has been granted some.
 * AddGivePotion records a per-hero grant. The first talk with a granted hero who has not talked
 * yet plays the first-meeting dialog. When that dialog ends, BornPotion sends the hero's grant in
 * a SetPrepare message, and on the server GetPrepareData spawns that many potions at the crucible
 * with random launch velocities. The synced m_isShow decides once, in Update, whether the NPC is
 * shown at all.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Solvenex
{
    public class AlchemistNpcFunction : SpecialNpcFunction
    {
        /// <summary>
        /// Potions are placed at this object's local position, and it is hidden together with the
        /// NPC when m_isShow is 0.
        /// </summary>
        public GameObject crucible;
        /// <summary>
        /// Synced show state: -1 means no value has arrived yet, 0 hides the NPC and crucible, and
        /// any other value hides tips_npc instead.
        /// </summary>
        [System.NonSerialized]
        [SyncVar]
        public int m_isShow = -1;
        /// <summary>
        /// Grant per hero stored as "count_isPositive", for example "3_True"; both AddGivePotion
        /// and GetPrepareData split it on '_'.
        /// </summary>
        [System.NonSerialized]
        public Dictionary<Hero, string> givePostionDict;

        public int m_givePotionNum = 1;
        private bool isInit;
        public GameObject tips_npc;
        /// <summary>
        /// Heroes who have already finished the first-meeting dialog, so each hero gets it only
        /// once.
        /// </summary>
        List<Hero> talk_hero_list;

        public override void Start() {
            base.Start();
            givePostionDict = new Dictionary<Hero, string>();
            talk_hero_list = new List<Hero>();
        }

        void Update()
        {
            // Waiting for m_isShow to leave -1 lets a client run Init only after the synced value
            // has arrived, and isInit keeps it from running twice.
            if (false == isInit && m_isShow != -1)
            {
                isInit = true;
                Init();
            }
        }
        

        void Init() {
            if (m_isShow == 0) {
                crucible.SetActive(false);
                this.gameObject.SetActive(false);
            }
            else {
                tips_npc.SetActive(false);
            }
        }

        /// <summary>
        /// 添加药水
        /// <param name="h">玩家英雄</param>
        /// <param name="giveNum">给予的药水数量</param>
        /// <param name="isPositive">药水的药性 true:只添加正面药水</param>
        /// </summary>
        public void AddGivePotion(Hero h, int giveNum, bool isPositive) {
            if (!givePostionDict.ContainsKey(h)) {
                //结构
                //药水数量-加持的药水属性
                givePostionDict.Add(h, giveNum + "_" + isPositive);
            }
            else {
                string data = givePostionDict[h];
                string[] strs = data.Split('_');
                int num = int.Parse(strs[0]);
                // The count never shrinks, but the potion kind is always replaced: "3_False"
                // followed by AddGivePotion(h, 1, true) becomes "3_True".
                if (num > giveNum) {
                    giveNum = num;
                }
                givePostionDict[h] = giveNum + "_" + isPositive;
            }
        }

        /// <summary>
        /// 生成药水给予玩家
        /// </summary>
        void BornPotion() {
            string data = givePostionDict[focus_hero];
            SetPrepareMessage setPrepareInfo = new SetPrepareMessage(netId, data);
            NetworkManager.singleton.client.Send(MyNetworkMessage.SetPrepare, setPrepareInfo);
        }

        public void GetPrepareData(SetPrepareMessage data) {
            
            if (isServer)
            {
                // The server spawns what it granted the talking hero itself, whatever the message claims.
                string strData;
                // Nothing spawns without a focused hero or a recorded grant for that hero.
                if (focus_hero_netId == NetworkInstanceId.Invalid || !givePostionDict.TryGetValue(ClientScene.objects[focus_hero_netId].GetComponent<Hero>(), out strData))
                {
                    return;
                }
                string[] strs = strData.Split('_');
                // The flag was written with bool's ToString, so it reads back as "True" or
                // "False", which bool.Parse accepts.
                bool isPositive = bool.Parse(strs[1]);
                int num = int.Parse(strs[0]);
                if (false == isPositive)
                {

                    for (int i = 0; i < num; i++)
                    {
                        Potion potion = ddSystem.potionMgr.GetAllPotionByRandom();
                        if (null == potion)
                        {
                            continue;
                        }
                        DropEntity de = potion.GetComponent<DropEntity>();
                        potion.transform.localPosition = crucible.transform.localPosition;
                        // The integer Random.Range excludes its upper bound, so angles run from
                        // -170 to -11 degrees and the sine component is always negative.
                        int angle = UnityEngine.Random.Range(-170, -10);
                        float force = UnityEngine.Random.Range(2.5f, 6f);
                        // Near-vertical throws are weakened: at angle -90 with force 4, force
                        // becomes 2.8, giving a speed of about (0, -2.8).
                        if (angle < -60 && angle > -120)
                        {
                            force *= 0.7f;
                        }
                        de.SetSpeed(Mathf.Cos(angle * Mathf.Deg2Rad) * force, Mathf.Sin(angle * Mathf.Deg2Rad) * force);
                        NetworkServer.Spawn(potion.gameObject);
                        de.CallRpcDrop();
                    }
                }
                else
                {
                    for (int i = 0; i < num; i++)
                    {
                        Potion potion = ddSystem.potionMgr.GetAllPositivePotionByRandom();
                        if (null == potion)
                        {
                            continue;
                        }
                        DropEntity de = potion.GetComponent<DropEntity>();
                        potion.transform.localPosition = crucible.transform.localPosition;
                        // Positive potions use a wider arc, from -210 to 29 degrees, so they can
                        // also be thrown sideways or slightly upward.
                        int angle = UnityEngine.Random.Range(-210, 30);
                        float force = UnityEngine.Random.Range(2.5f, 5f);
                        if (angle < -60 && angle > -120)
                        {
                            force *= 0.7f;
                        }
                        de.SetSpeed(Mathf.Cos(angle * Mathf.Deg2Rad) * force, Mathf.Sin(angle * Mathf.Deg2Rad) * force);
                        NetworkServer.Spawn(potion.gameObject);
                        de.CallRpcDrop();
                    }
                }
            }
            
          
        }

        public override bool Talking(bool isNeedTurn = false)
        {
            // The hero is resolved from its network id when only the id is known.
            if (null == focus_hero && focus_hero_netId != NetworkInstanceId.Invalid)
            {
                focus_hero = ClientScene.objects[focus_hero_netId].GetComponent<Hero>();
            }

            // The grant dialog plays only while the NPC is unmet, the hero has a grant, and the
            // hero has not talked yet. Otherwise, or if base.Talking declines, the ordinary talk
            // below runs.
            if (false == m_isMeet) {
                if (givePostionDict.ContainsKey(focus_hero)) {
                    if (!talk_hero_list.Contains(focus_hero)) {
                        if (base.Talking(isNeedTurn))
                            return true;
                    }
                }
            }
            npc.Talking(isNeedTurn);
            npcAnim.talking();
            HideTips();
            return true;
        }

        public override void FirstMeetting()
        {
            base.FirstMeetting();
            ddSystem.achievementMgr.GainAchievement(AchievementType.Pharmacist_s_Gratitude);
        }

        protected override void EndFirstMeeting() {
            base.EndFirstMeeting();
            BornPotion();
            talk_hero_list.Add(focus_hero);
            // Until as many heroes as entries in type_list have talked, the meeting is reset so
            // the next hero gets their own first meeting.
            if (talk_hero_list.Count < GameSettingMgr.singleton.type_list.Count) {
                //还没对玩家选择谈话
                m_isMeet = false;
                ResetFirstMeet(); 
            }
        }

        public override void InterruptTalking()
        {
            // Cutting off the final first-meeting dialog before it finishes resets the meeting, so
            // the hero can replay it and still get the potions.
            if (IsEndFirstMeetDialog() && false == npc.dialogBox.isTalkingEnd)
            {
                ResetFirstMeet();
            }
            base.InterruptTalking();
        }

        public int Networkm_isShow
        {
            get
            {
                return m_isShow;
            }
            [param: In]
            set
            {
                // Setting the value through SetSyncVar with dirty bit 2 flags m_isShow to be sent
                // to clients.
                SetSyncVar<int>(value, ref m_isShow, 2u);
            }
        }
    }
}
