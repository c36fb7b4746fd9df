/*
 * Runs a networked slot machine that players pay to spin. The server charges the player, rolls the
 * outcome, and queues prize items, then tells every client which symbols the three reels must stop
 * on. Each RollingBar reports back through RollingEnd, and after all three have reported the
 * machine either opens its mouth or resets to idle. Prizes are then spat out one at a time in
 * random directions, or a thunder strike is aimed at the player instead. The player's network id
 * is a synced variable, so clients know whom the thunder targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.Networking;

namespace Solvenex
{
    public class OneArmBandit : SceneItem
    {
        /// <summary>
        /// Values 0 to 8 double as reel target indices, since RollingOnServer sends the enum value
        /// to all three reels; None (9) is never sent to a reel.
        /// </summary>
        public enum AwardType
        {
            Money = 0,    //金币
            ActProps,    //主动道具
            Item,    //被动道具
            Weapon,    //武器
            Armor,    //护甲
            Potion,    //药水
            Punish,    //惩罚
            Cthulhu,    //克苏鲁
            Supply,    //补给品

            None        //没有奖励
        }


        /// <summary>
        /// Use draws 0–99 and keeps the award when the draw is at most this value, so 70 gives 71
        /// winning outcomes out of 100.
        /// </summary>
        public int had_award_prob = 70;    //吐奖几率
        //奖品数量
        public List<float> money_reback_rate;

        /// <summary>
        /// Relative weights, not percents: Use adds all nine together and tests them as cumulative
        /// bands in the order money, potion, armor, weapon, punish, act props, item, cthulhu,
        /// supply.
        /// </summary>
        public int drop_act_props_prob = 20;
        public int drop_money_prob = 50;
        public int drop_potion_prob = 30;
        public int drop_weapon_prob = 20;
        public int drop_armor_prob = 20;
        public int drop_punish_prob = 20;
        public int drop_item_prob = 20; //drop passive ++
        public int drop_supply_prob = 20;
        public int drop_cthulhu_prob = 5;

        public int drop_passive_common_prob = 25; //到drop_item中随机的概率 = 该值/(passive_common_prob+passive_treature_prob)
        public int drop_passive_treature_prob = 20;//到drop_item中随机的概率 = 该值/(passive_common_prob+passive_treature_prob)


        /// <summary>
        /// Prizes rolled by Use and waiting to be dropped; UpdateDropItem removes one per drop
        /// tick.
        /// </summary>
        private List<Item> item_list;

        /// <summary>
        /// Counts down to the next drop; DropItem sets it to 0 so the first prize drops on the next
        /// update.
        /// </summary>
        private float dropTimer;
        private bool isDropItem = false;

        private bool isHadPunish = false; //是否转出惩罚的奖品
        private AwardType awardType;    //转出奖品的类型
        private bool isHadAward = false;
        
        public List<RollingBar> rollingBarList;
        /// <summary>
        /// Counts reels that have reported back; RollingEnd acts once it reaches three.
        /// </summary>
        private int rollindEndNum = 0;
        private bool isRollling = false;//是否正在转动，转动的情况下不能游戏


        /// <summary>
        /// Synced to clients so thunderPunish and RollingEnd can look up the paying player on every
        /// machine.
        /// </summary>
        [SyncVar]
        private NetworkInstanceId user_id;    //玩家ID
        
        private Animator animator;

        /// <summary>
        /// Price per spin, stepping one entry per use and staying on the last entry; it must hold
        /// at least one value.
        /// </summary>
        public List<int> m_priceList;
        private int m_priceIndex = 0;   //当前价格

        protected override void Start()
        {
            base.Start();

            item_list = new List<Item>();
            animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Prize dropping is driven each frame only while isDropItem is set.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            if (isDropItem)
            {
                UpdateDropItem();
            }
        }

        /// <summary>
        /// The localized intro text receives the current spin price as its format argument.
        /// </summary>
        public override string GetItemIntro(string player_name)
        {
            return string.Format(itemIntro[GameSettingMgr.singleton.language], GetPrice());
        }

        /// <summary>
        /// Ignores presses while a spin is running, and tells the hero there is not enough money
        /// when the bag holds less than the price. The price index is raised only after Use, so Use
        /// still computes coin prizes from the price actually charged.
        /// </summary>
        [Server]
        public override void Interaction(NetworkInstanceId playerId)
        {
            if (isRollling)
            {
                return;
            }
            Hero hero = ClientScene.objects[playerId].GetComponent<Hero>();
            string ply_name = hero.transform.name;
            BagSystem bag = ddSystem.bagMgr.GetBagSystem(ply_name);

            int money = bag.GetMoney();

            if (money >= GetPrice())
            {
                isRollling = true;
                bag.CallRpcSetMoney(-GetPrice(), true);
                base.Interaction(playerId);

                Use(playerId);

                //每次使用后价格递增
                m_priceIndex++;

                RpcAudioActive(true);
            }
            else
            {
                hero.CallRpcNotEnoughMoneyTalk();
            }
        }

        //开始转
        [Server]
        private void Use(NetworkInstanceId playerId)
        {
            // Resets the per-spin state, then picks a prize. Example with the default weights
            // (total 205): draws 0–49 give money, 50–79 potion, 80–99 armor, 100–119 weapon,
            // 120–139 punish, 140–159 act props, 160–179 passive item, 180–184 cthulhu, and
            // 185–204 supply.
            item_list.Clear();
            Networkuser_id = playerId;
            isHadAward = true;
            isHadPunish = false;
            rollindEndNum = 0;
            awardType = AwardType.None;


            int award_rand = Random.Range(0, 100);
            if (award_rand > had_award_prob)
            {
                isHadAward = false;
                RollingOnServer(AwardType.None);
                return;
            }
            
            
            int rand_total = drop_money_prob + drop_potion_prob + drop_armor_prob + drop_weapon_prob
                + drop_punish_prob + drop_act_props_prob + drop_item_prob + drop_cthulhu_prob + drop_supply_prob;
            int rand = Random.Range(0, rand_total);
            if (rand < drop_money_prob)
            {
                awardType = AwardType.Money;
                // Picks one multiplier from money_reback_rate, so that list must not be empty when
                // money wins. Example: price 10 at rate 0.35 gives CeilToInt(3.5) = 4 coins.
                int reback_rate_index = Random.Range(0, money_reback_rate.Count);
                int won_money_num = Mathf.CeilToInt((GetPrice() * money_reback_rate[reback_rate_index]));
                for(int i = 0; i < won_money_num; i++)
                {
                    Item itemClone = ddSystem.coinMgr.getCoinCloneByType(Coin.CoinType.COIN);
                    item_list.Add(itemClone);
                }
            }
            else if (rand < drop_money_prob + drop_potion_prob)
            {
                awardType = AwardType.Potion;
                Item itemClone = ddSystem.potionMgr.GetAllPotionByRandom();
                item_list.Add(itemClone);
            }
            else if (rand < drop_money_prob + drop_potion_prob + drop_armor_prob)
            {
                awardType = AwardType.Armor;
                Item itemClone =  ddSystem.equipMgr.GetEquipmentByConditionRandom(Equipment.EquipType.ARMOR, this.appear_condition);
                item_list.Add(itemClone);
            }
            else if (rand < drop_money_prob + drop_potion_prob + drop_armor_prob + drop_weapon_prob)
            {
                awardType = AwardType.Weapon;
                Item itemClone = ddSystem.equipMgr.GetEquipmentByConditionRandom(Equipment.EquipType.WEAPON, appear_condition);
                item_list.Add(itemClone);
            }
            else if (rand < drop_money_prob + drop_potion_prob + drop_armor_prob + drop_weapon_prob + drop_punish_prob)
            {
                awardType = AwardType.Punish;
                isHadPunish = true;
            }
            else if (rand < drop_money_prob + drop_potion_prob + drop_armor_prob + drop_weapon_prob + drop_punish_prob + drop_act_props_prob)
            {
                awardType = AwardType.ActProps;
                List<Props> listClone = ddSystem.propsMgr.GetActivePropsByRandom();
                for(int i = 0; i < listClone.Count; i++)
                {
                    item_list.Add(listClone[i]);
                }
            }
            else if (rand < drop_money_prob + drop_potion_prob + drop_armor_prob + drop_weapon_prob + drop_punish_prob + drop_act_props_prob + drop_item_prob)
            {
                // Passive prizes split again by weight: with 25 and 20, draws 0–24 of 0–44 give a
                // common prop (25/45) and the rest give a treasure.
                int rand_passive_sum = drop_passive_common_prob + drop_passive_treature_prob;
                int rand_passive = Random.Range(0, rand_passive_sum);
                if (rand_passive < drop_passive_common_prob)
                {
                    Item itemClone = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Common, appear_condition);
                    item_list.Add(itemClone);
                }
                else
                {
                    Item itemClone = ddSystem.propsMgr.GetPassPropsByConditonRandom(Props.PassiveType.Treasure, appear_condition);
                    item_list.Add(itemClone);
                }
                awardType = AwardType.Item;
            }
            else if(rand < drop_money_prob + drop_potion_prob + drop_armor_prob + drop_weapon_prob + drop_punish_prob + drop_act_props_prob 
                + drop_item_prob + drop_cthulhu_prob)
            {
                awardType = AwardType.Cthulhu;
                Item itemClone = ddSystem.equipMgr.GetCthulhuWeaponByRandom();
                item_list.Add(itemClone);
            }
            //补给品
            else
            {
                awardType = AwardType.Supply;
                Item itemClone = ddSystem.supplyMgr.getSupplyColneByRandom();
                item_list.Add(itemClone);
            }

            RollingOnServer(awardType);
            

        }

        //转至随机数字
        [Server]
        private void RollingOnServer(AwardType award_type)
        {
            // A prize makes all three reels stop on its enum value. No prize picks three random
            // symbols from 0–8 with the first two forced apart, so the reels never show three of a
            // kind. For example, if both draws give 8, the second becomes (8+1)%9 = 0.
            switch (award_type)
            {
                case AwardType.Money:
                case AwardType.ActProps:
                case AwardType.Item:
                case AwardType.Weapon:
                case AwardType.Armor:
                case AwardType.Potion:
                case AwardType.Punish:
                case AwardType.Cthulhu:
                case AwardType.Supply:
                    CallRpcRolling((int)award_type, (int)award_type, (int)award_type);
                    break;
                case AwardType.None:
                    int gloab_rand = 9;
                    int rand_1 = Random.Range(0, gloab_rand);
                    int rand_2 = Random.Range(0, gloab_rand);
                    if(rand_1 == rand_2)
                    {
                        rand_2 = ((rand_1 + 1) % gloab_rand);
                    }
                    int rand_3 = Random.Range(0, gloab_rand);
                    CallRpcRolling(rand_1, rand_2, rand_3);
                    break;
            }
        }

        /// <summary>
        /// Runs on each client, restarting that client's reel counter and sending each reel its
        /// target symbol.
        /// </summary>
        [ClientRpc]
        void RpcRolling(int rolling_1, int rolling_2, int rolling_3)
        {
            rollindEndNum = 0;
            rollingBarList[0].Roll(rolling_1);
            rollingBarList[1].Roll(rolling_2);
            rollingBarList[2].Roll(rolling_3);
            animator.Play("rolling");
        }

        /// <summary>
        /// Does nothing unless this spin won. The sound played depends on whether the prize is a
        /// punishment.
        /// </summary>
        [Server]
        private void DropItem()
        {
            if(isHadAward)
            {
                dropTimer = 0f;
                isDropItem = true;

                if(isHadPunish)
                {
                    CallRpcAudioBad();
                }
                else
                {
                    CallRpcAudioGood();
                }
            }
        }

        /// <summary>
        /// Starts the looping spin sound, or stops it when play is false.
        /// </summary>
        private void RpcAudioActive(bool play)
        {
            if (play)
                ddSystem.audioMgr.playSoundEffect(AudioCategory.OneArmBandit_active.ToString(), true, false, true);
            else
                ddSystem.audioMgr.stopSoundEffect(AudioCategory.OneArmBandit_active.ToString());
        }

        [ClientRpc]
        void RpcAudioGood()
        {
            ddSystem.audioMgr.playSoundEffect(AudioCategory.OneArmBandit_good.ToString(), false, false);
        }

        [ClientRpc]
        void RpcAudioBad()
        {
            ddSystem.audioMgr.playSoundEffect(AudioCategory.OneArmBandit_bad.ToString(), false, false);
        }

        [ClientRpc]
        void RpcAudioFail()
        {
            ddSystem.audioMgr.playSoundEffect(AudioCategory.OneArmBandit_fail.ToString(), false, false);
        }

        /// <summary>
        /// Clients run the thunder strike as a coroutine, so the delay inside it does not block.
        /// </summary>
        [ClientRpc]
        void RpcPunish()
        {
            StartCoroutine(thunderPunish());
        }

        #region 特殊惩罚

        /// <summary>
        /// After half a second, the thunder effect's damage object is set to 10% of the player's
        /// max HP plus 80% of their defence, truncated, and the effect is placed just below the
        /// player. Example: maxHp 100 and defence 5 give 10 + 4 = 14. If the damage child is
        /// missing, nothing is set or moved.
        /// </summary>
        IEnumerator thunderPunish()
        {
            yield return new WaitForSeconds(0.5f);
            GameObject thunder_obj = ddSystem.effectsMgr.getEffectByName("thunder");
            Transform thunder_damageObj = thunder_obj.transform.FindChild("noumenon/damageObject");
            if (thunder_damageObj != null)
            {
                DamageInfo d_info = thunder_damageObj.GetComponent<DamageInfo>();
                Creature hero = ClientScene.objects[user_id].GetComponent<Creature>();
                d_info.damage = (int)((hero.propertiesInspector.maxHp) * 0.1f + (hero.propertiesInspector.defence * 0.8f));
                d_info.hard_value = 1;
                Vector3 pos = hero.transform.position;
                pos.y -= 0.15f;
                thunder_obj.transform.position = pos;
            }
            
        }

        #endregion

        /// <summary>
        /// A punishment ends dropping at once and fires the thunder instead of items. Otherwise,
        /// each 0.05–0.2 s one random queued item is spawned at the machine, and dropping ends when
        /// the queue is empty.
        /// </summary>
        [Server]
        private void UpdateDropItem()
        {
            if (isHadPunish)
            {
                EndDropItem();
                CallRpcPunish();
                return;
            }

            if(item_list.Count == 0)
            {
                EndDropItem();
                return;
            }
            dropTimer -= Time.deltaTime;
            if (dropTimer < 0f)
            {
                dropTimer = Random.Range(0.05f, 0.2f);
                int rand = Random.Range(0, item_list.Count);
                Item item = item_list[rand];
                item.gameObject.SetActive(true);
                DropEntity dpItem = item.GetComponent<DropEntity>();
                item.transform.localPosition = this.transform.localPosition;
                // The integer angle runs from -150 to -31 degrees, so the sine part of the
                // velocity is always negative.
                int deg = Random.Range(-150, -30);
                float speed = Random.Range(2.5f, 6f);
                //锐减移动距离 : 经分析该范围内走的路线都比较尖，最后处理为近似范围
                if (deg < -60 && deg > -120)
                {
                    speed *= 0.7f;
                }
                dpItem.SetSpeed(Mathf.Cos(deg * Mathf.Deg2Rad) * speed, Mathf.Sin(deg * Mathf.Deg2Rad) * speed);

                item.transform.FindChild("shadow").GetComponent<BoxCollider2D>().enabled = true;

                item_list.Remove(item);

                // The item is spawned on the network before its drop RPC is sent, so clients hold
                // the object the RPC targets.
                NetworkServer.Spawn(item.gameObject);

                dpItem.CallRpcDrop();
            }
        }

        //结束吐东西
        void EndDropItem()
        {
            // Clears both flags, so Update stops calling UpdateDropItem and a later spin starts
            // without a stale punishment.
            isDropItem = false;
            isHadPunish = false;
            StartCoroutine(CloseDelay());
        }

        /// <summary>
        /// The mouth closes half a second after the last prize.
        /// </summary>
        IEnumerator CloseDelay()
        {
            yield return new WaitForSeconds(0.5f);
            animator.Play("close_mouth");
        }

        //机子滚动结束（必须都滚动结束）
        public void RollingEnd()
        {
            // Each reel calls this on every instance that ran RpcRolling. Only after the third
            // call does the machine open its mouth for a win, or re-enable spinning and go idle
            // for a loss. The fail sound and the stopping of the spin sound are only sent from the
            // server.
            rollindEndNum++;
            if (rollindEndNum >= 3)
            {
                
                if (isHadAward)
                {
                    animator.Play("open_mouth");
                }
                else
                {
                    CanRoll();
                    animator.Play("idle");
                    if (isServer)
                    {
                        CallRpcAudioFail();
                    }
                }
                //成就数据
                NetworkIdentity playerNI = ClientScene.objects[user_id];
                // Only the client that owns the paying player records the gambler achievement.
                if (playerNI != null && playerNI.isLocalPlayer)
                {
                    ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Gambler);
                }
            }
            //音效
            if (isServer)
            {
                RpcAudioActive(false);
            }
        }

        //允许转动
        void CanRoll()
        {
            // Re-enables spinning after a 0.5 s delay, not at once.
            StartCoroutine(CanRollRelay());
        }

        IEnumerator CanRollRelay()
        {
            yield return new WaitForSeconds(0.5f);
            isRollling = false;
        }

        //获取当前价格
        private int GetPrice()
        {
            // Clamps to the last price. Example: with prices [5, 10, 20], index 3 or higher
            // returns 20.
            if (m_priceIndex >= m_priceList.Count)
            {
                return m_priceList[m_priceList.Count - 1];
            }
            else
            {
                return m_priceList[m_priceIndex];
            }
        }

        #region unet version 169 rpc

        /// <summary>
        /// Reads come straight from the field. Writes go through SetSyncVar with dirty bit 1, which
        /// marks the value for the next OnSerialize.
        /// </summary>
        public NetworkInstanceId Networkuser_id
        {
            get
            {
                return user_id;
            }
            //server can use it
            [param: In]
            set
            {
                SetSyncVar<NetworkInstanceId>(value, ref user_id, 1u);
            }
        }
        
        /// <summary>
        /// Receive side of RpcRolling. It reads the three packed values in the same order
        /// CallRpcRolling writes them and casts them back to int.
        /// </summary>
        protected static void InvokeRpcRpcRolling(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcRolling called on server.");
                return;
            }
            ((OneArmBandit)obj).RpcRolling((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// The audio and punish invokers carry no arguments; each only checks that a client is
        /// active and calls the matching method.
        /// </summary>
        protected static void InvokeRpcRpcAudioGood(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcAudioGood called on server.");
                return;
            }
            ((OneArmBandit)obj).RpcAudioGood();
        }

        protected static void InvokeRpcRpcAudioBad(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcAudioBad called on server.");
                return;
            }
            ((OneArmBandit)obj).RpcAudioBad();
        }

        protected static void InvokeRpcRpcAudioFail(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcAudioFail called on server.");
                return;
            }
            ((OneArmBandit)obj).RpcAudioFail();
        }

        protected static void InvokeRpcRpcPunish(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcPunish called on server.");
                return;
            }
            ((OneArmBandit)obj).RpcPunish();
        }

        /// <summary>
        /// Builds the RPC message: two header shorts, the RPC hash, and this object's netId,
        /// followed by the three reel targets packed as uints. The receiver uses the hash to find
        /// InvokeRpcRpcRolling.
        /// </summary>
        public void CallRpcRolling(int rolling_1, int rolling_2, int rolling_3)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcRolling called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcRolling);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)rolling_1);
            networkWriter.WritePackedUInt32((uint)rolling_2);
            networkWriter.WritePackedUInt32((uint)rolling_3);
            SendRPCInternal(networkWriter, 0, "RpcRolling");
        }

        /// <summary>
        /// The audio and punish callers write the same header, hash and netId as CallRpcRolling but
        /// no arguments. Each is refused when no server is active.
        /// </summary>
        public void CallRpcAudioGood()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcAudioGood called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcAudioGood);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcAudioGood");
        }

        public void CallRpcAudioBad()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcAudioBad called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcAudioBad);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcAudioBad");
        }

        public void CallRpcAudioFail()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcAudioFail called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcAudioFail);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcAudioFail");
        }

        public void CallRpcPunish()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcPunish called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcPunish);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcPunish");
        }

        /// <summary>
        /// Each hash is written into outgoing messages by its CallRpc method and matched to its
        /// invoker in the static constructor, so a caller and its registration must use the same
        /// constant.
        /// </summary>
        static int kRpcRpcRolling = 705187225; //"RpcRolling".GetStableHashCode();
        static int kRpcRpcAudioGood = -1277586425; //"RpcAudioGood".GetStableHashCode();
        static int kRpcRpcAudioBad = 1621350267; //"RpcAudioBad".GetStableHashCode();
        static int kRpcRpcAudioFail = -1277629848; //"RpcAudioFail".GetStableHashCode();
        static int kRpcRpcPunish = -1830027519; //"RpcPunish".GetStableHashCode();

        /// <summary>
        /// Registers every invoker under its hash once per type, before any message for this class
        /// can be dispatched.
        /// </summary>
        static OneArmBandit()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(OneArmBandit), kRpcRpcRolling, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcRolling));
            NetworkBehaviour.RegisterRpcDelegate(typeof(OneArmBandit), kRpcRpcAudioGood, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcAudioGood));
            NetworkBehaviour.RegisterRpcDelegate(typeof(OneArmBandit), kRpcRpcAudioBad, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcAudioBad));
            NetworkBehaviour.RegisterRpcDelegate(typeof(OneArmBandit), kRpcRpcAudioFail, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcAudioFail));
            NetworkBehaviour.RegisterRpcDelegate(typeof(OneArmBandit), kRpcRpcPunish, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPunish));
            NetworkCRC.RegisterBehaviour("OneArmBandit", 0);
        }

        /// <summary>
        /// A full write sends only user_id. A delta write sends the dirty-bit mask first, then
        /// user_id if bit 1 is set; the mask is written even when nothing changed.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool flag = base.OnSerialize(writer, forceAll);
            if (forceAll)
            {
                writer.Write(user_id);
                return true;
            }
            bool flag2 = false;
            if ((base.syncVarDirtyBits & 1u) != 0u)
            {
                if (!flag2)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    flag2 = true;
                }
                writer.Write(user_id);
            }
            if (!flag2)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
            }
            return flag2 || flag;
        }

        /// <summary>
        /// Reads must mirror OnSerialize exactly: only the id on initial state, otherwise the mask
        /// and then the id when bit 1 is set.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
            if (initialState)
            {
                user_id = reader.ReadNetworkId();
                return;
            }
            int num = (int)reader.ReadPackedUInt32();
            if ((num & 1) != 0)
            {
                user_id = reader.ReadNetworkId();
            }
        }

        private void UNetVersion()
        {
        }

        #endregion unet

    }

}
