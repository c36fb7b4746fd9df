/*
 * Makes the drinker lose money over time while a "god of the poor" figure follows them. A seeded
 * roll first decides whether the potion is resisted. If not, it clears certain potions in use and
 * starts two timers. The server spawns the figure, and every 1.8–3 s may take a tenth of the
 * owner's money plus one. Money loss is decided only on the server and broadcast by a client RPC,
 * which also plays the effect. Stopping makes the figure disappear, both when the time runs out
 * and when a picked-up potion is destroyed.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class ImpoverishmentPotion : Potion
    {
        /// <summary>
        /// Chance out of 100 that a tick actually takes money.
        /// </summary>
        public int money_drop_prob = 50;//钱丢弃概率. 爆率
        /// <summary>
        /// Percent of the current money taken on a successful tick, before adding one.
        /// </summary>
        public int drop_money_prob = 10;//比例。剩余金币的
        public GameObject GodOfPoor_prefab;

        private bool isUse;
        private float takeEffectInterVal = 3;
        private float durationTimer;
        private float takeEffectTimer;
        private GameObject godOfPoorObj;

        protected override void Start()
        {
            base.Start();
        }

        protected override void DrinkPotion(int seed)
        {
            //随机决定此物品对英雄是否有作用
            int stack = Random.seed;
            Random.seed = seed;
            // The global seed is saved and restored around the roll, so the same seed always gives
            // the same result. A roll below the owner's resistance percent means the potion is
            // resisted.
            int isResist = Random.Range(0, 100);
            Random.seed = stack;

            if (isResist < owner.badPotionResistPercent)//抵抗
            {
                ShowResistDrinkTips();
            }
            else
            {
                isUse = true;
                durationTimer = this.duration;
                takeEffectTimer = takeEffectInterVal;

                // The bag of the owner's name is cleared of this potion, its stronger form and the
                // prosperity potion that are in use.
                this.ddSystem.bagMgr.GetBagSystem(this.owner.name).CleanUsingPotionByName("Potion of Impoverishment");
                this.ddSystem.bagMgr.GetBagSystem(this.owner.name).CleanUsingPotionByName("Potion of Impoverishment Strong");
                this.ddSystem.bagMgr.GetBagSystem(this.owner.name).CleanUsingPotionByName("Prosperous Gathering Potion");

                if (this.owner.isAlive)
                {
                    this.owner.Talking(this.GetUseDialog(), true, false, false);
                }

                if (isServer)
                {
                    godOfPoorObj = GameObject.Instantiate(GodOfPoor_prefab) as GameObject;

                    Vector3 pos = this.owner.transform.position;
                    // The figure starts half a unit behind the owner, against the facing direction
                    // returned by getDir.
                    pos.x -= owner.getDir() * 0.5f;
                    godOfPoorObj.transform.position = pos;
                    this.godOfPoorObj.GetComponent<GodOfWeathCtrl>().owner = this.owner;
                    NetworkServer.Spawn(godOfPoorObj);
                }
            }
        }

        protected override void TakeEffect()
        {
            if (!isServer)
            {
                return;
            }
            // Nothing is taken while the owner is moving on to the next stage.
            if(this.owner.Update_To_Next_Stage)
            {
                return;
            }
            BagSystem bag = this.ddSystem.bagMgr.GetBagSystem(this.owner.transform.name);          
            int left_money = bag.GetMoney();
            // Integer division plus one means at least one coin is taken. 250 coins gives 25 + 1 =
            // 26 and 5 coins gives 0 + 1 = 1. With 0 coins the amount is 1, which fails the check
            // below, so nothing is dropped.
            int drop_money = left_money * this.drop_money_prob / 100 + 1;
            if(left_money >= drop_money)
            {
                int drop_isSuccess = Random.Range(0, 100);

                if(drop_isSuccess < money_drop_prob)
                {
                    bag.CallRpcSetMoney(-drop_money, true);
                    CallRpcDropMoney();
                }
            }

            // Grants the achievement on the server machine when the owner is its local player, on
            // every tick that gets this far, whether or not money was dropped.
            if (null != this.owner && this.owner.isLocalPlayer)
            {
                this.ddSystem.achievementMgr.GainAchievement(AchievementType.Give_Me_the_Money_Back);
            }
        }

        [ClientRpc]
        void RpcDropMoney()
        {
            ShowEffect();
            // The owner on another machine than the server gains it here.
            if (!isServer && null != this.owner && this.owner.isLocalPlayer)
            {
                this.ddSystem.achievementMgr.GainAchievement(AchievementType.Give_Me_the_Money_Back);
            }
        }

        protected override void StopEffect()
        {
            if (null != godOfPoorObj)
            {
                godOfPoorObj.GetComponent<GodOfWeathCtrl>().Disappear();
            }
        }

        protected override void Update()
        {
            // Timers and ticks run only on the server. Clients just react to the RPC.
            if (!isServer)
            {
                return;
            }
            //随机获得影响持有者金钱及道具的运气
            if (isUse)
            {
                durationTimer -= Time.deltaTime;
                if (durationTimer <= 0)
                {
                    isUse = false;
                    StopEffect();
                    //气运消失
                    PotionDestorySelf();
                }

                takeEffectTimer -= Time.deltaTime;
                if (takeEffectTimer <= 0)
                {
                    // After each tick the next delay is drawn from 1.8–3 s, that is 0.6 to 1 times
                    // the 3 s interval.
                    takeEffectTimer = Random.Range(0.6f * takeEffectInterVal, takeEffectInterVal);
                    TakeEffect();
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The figure is only told to disappear if the potion had been picked up and still has
            // an owner when destroyed.
            if (this.isPickup && null != this.owner)
            {
                StopEffect();
            }
        }

        private static int kRpcRpcDropMoney;

        /// <summary>
        /// Runs when the RPC arrives on a client. It refuses to run where no client is active, then
        /// calls RpcDropMoney on the target object.
        /// </summary>
        protected static void InvokeRpcRpcDropMoney(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcDropMoney called on server.");
                return;
            }
            ((ImpoverishmentPotion)obj).RpcDropMoney();
        }

        /// <summary>
        /// Sends RpcDropMoney to clients. It only works while the server is active, writes two
        /// header values, the registered RPC id and this object's netId, then sends on channel 0.
        /// </summary>
        public void CallRpcDropMoney()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcDropMoney called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)ImpoverishmentPotion.kRpcRpcDropMoney);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            base.SendRPCInternal(networkWriter, 0, "RpcDropMoney");
        }

        /// <summary>
        /// Registers the RPC id with its handler for this type, so incoming RpcDropMoney messages
        /// reach InvokeRpcRpcDropMoney.
        /// </summary>
        static ImpoverishmentPotion()
        {
            ImpoverishmentPotion.kRpcRpcDropMoney = -356268341;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ImpoverishmentPotion), ImpoverishmentPotion.kRpcRpcDropMoney, new NetworkBehaviour.CmdDelegate(ImpoverishmentPotion.InvokeRpcRpcDropMoney));
            NetworkCRC.RegisterBehaviour("ImpoverishmentPotion", 0);
        }
    }
}
