/*
 * While the item is held, each attack by the owner can knock coins out of the target, with a
 * cooldown after every success. PickUp subscribes to attack events. onNotify acts only on the
 * server and only off cooldown, passing each event to DropMoney. DropMoney rolls against
 * steal_money_pro, drops coins at the injured character's position and sends a ClientRpc so the
 * owner's client can raise the passive-trigger notice. Update counts the cooldown down and then
 * allows stealing again.
 */
using UnityEngine;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex
{
	//贼之指环
    public class ThiefRing : PropTreasure,Observer {
        /// <summary>
        /// A percent threshold against a roll of 0..99; the test is &lt;=, so 30 succeeds on 31 of
        /// 100 rolls.
        /// </summary>
        public float steal_money_pro = 30.0f;
        /// <summary>
        /// The loop runs while i &lt; coin_num, so 2 gives two coins.
        /// </summary>
        public float coin_num = 2;

        private float active_interval = 10.0f;
        /// <summary>
        /// The timer starts at 0, so the first cooldown ends on the frame after the first success.
        /// Expiry refills the timer to active_interval, so every later cooldown lasts 10 seconds.
        /// </summary>
        private float active_timer = 0.0f;
        private bool isCanActive = true;

        protected override void Start() {
            base.Start();
        }

        void Update() {
            if (!isCanActive) {
                active_timer -= Time.deltaTime;
                if (active_timer < 0.0f) {
                    active_timer = active_interval;
                    isCanActive = true;
                }
            }
        }

        void OnDestroy()
        {
            ClearSelfFromSub();
        }

        public void ClearSelfFromSub()
        {
            CharacterAttackSub.GetInstance().removeObserver(this);
        }

        protected override void PickUp()
        {
            base.PickUp();
            CharacterAttackSub.GetInstance().addObserver(this);
        }

        public void onNotify(ObEvent obEvent)
        {
            // Only the server rolls; clients ignore the event.
            if (!isServer) return;
            if (!isCanActive) return;
            switch (obEvent.type)
            {
                case ObEventType.CharacterAttack:
                    AttackInfo a = (AttackInfo)obEvent.obj;
                    DropMoney(a);
                    break;
            }
        }


        /// <summary>
        /// 掉落金币
        /// </summary>
        /// <param name="attackInfo"></param>
        [Server]
        protected void DropMoney(AttackInfo attackInfo)
        {
            // Matches the [Server] attribute: on a client this logs a warning and returns.
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] function 'System.Void Solvenex.ThiefRing::DropMoney(Solvenex.AttackInfo)' called on client");
                return;
            }
            // Attacks with no attacker, or by someone other than the owner (matched by name), are
            // ignored.
            if (attackInfo.attacker == null) return;
            if (!attackInfo.attacker.name.Equals(props.owner.transform.name)) return;
            int result = Random.Range(0, 100);
            if (result <= steal_money_pro)
            {
                // Starts the cooldown; Update ends it.
                isCanActive = false;
                for (int i = 0; i < coin_num; i++) {
                    ddSystem.itemDropSys.coin_dropSys.GetCoin(attackInfo.injurer.localPosition);
                }

                CallRpcPropsActive();

            }
        }

        [ClientRpc]
        private void RpcPropsActive()
        {
            // Runs on every client, but only the owner's client raises the notice.
            if (props.owner.isLocalPlayer) PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
        }


        #region UNET
        // ----- SyncVar -----

        void UNetVersion()
        {
        }
        // ----- SyncList -----

        protected static void InvokeRpcRpcPropsActive(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcPropsActive called on server.");
                return;
            }
            ((ThiefRing)obj).RpcPropsActive();
        }
        /// <summary>
        /// The RPC carries no arguments, only the header, the hash and the netId.
        /// </summary>
        public void CallRpcPropsActive()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcPropsActive called on client.");
                return;
            }

            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)s_RpcRpcPropsActive);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);

            SendRPCInternal(networkWriter, 0, "RpcPropsActive");
        }

        static int s_RpcRpcPropsActive;

        static ThiefRing()
        {
            s_RpcRpcPropsActive = -1927611174;
            // Sends incoming RPCs with this hash to InvokeRpcRpcPropsActive; CallRpcPropsActive
            // writes the same hash.
            NetworkBehaviour.RegisterRpcDelegate(typeof(ThiefRing), s_RpcRpcPropsActive, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPropsActive));
            NetworkCRC.RegisterBehaviour("ThiefRing", 0);
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool dirty = false;
            
            return dirty | base.OnSerialize(writer, forceAll);
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
