/*
 * While the item is held, each hit on the owner may drop coins at the owner's position. PickUp
 * subscribes to be-attacked events, and onNotify passes each one to DropMoney. DropMoney keeps
 * only hits on the owner and rolls 0–99 against coin_drop_rate, using a seed that the server
 * shares. After every roll the server picks a new seed and sends it to clients through the
 * RpcCalculSeed ClientRpc.
 */
using UnityEngine;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex
{
    //血之售价
    public class PriceOfBlood : PropTreasure,Observer {
        /// <summary>
        /// The roll is 0..99 and the test is &lt;=, so 30 succeeds on 31 of 100 outcomes.
        /// </summary>
        public int coin_drop_rate = 30;
        /// <summary>
        /// The loop runs while i &lt; coin_num, so 1 gives one coin and 1.5 gives two.
        /// </summary>
        public float coin_num = 1;

        protected override void PickUp()
        {
            base.PickUp();

            CharacterBeAttackedSub.GetInstance().addObserver(this);
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.CharacterBeAttacked:
                    AttackInfo b = (AttackInfo)obEvent.obj;
                    DropMoney(b);
                    break;
            }
        }

        void OnDestroy()
        {
            ClearSelfFromSub();
        }

        public void ClearSelfFromSub()
        {
            CharacterBeAttackedSub.GetInstance().removeObserver(this);
        }

        /// <summary>
        /// 掉落金币
        /// </summary>
        /// <param name="attackInfo"></param>
        protected void DropMoney(AttackInfo attackInfo)
        {
            // Hits on other characters are ignored; the owner is matched by name.
            if (!attackInfo.injurer.name.Equals(props.owner.transform.name)) return;
            // Rolls with the shared seed and then restores the global state, so other users of
            // Random are unaffected and every peer gets the same roll.
            Random.State rand_state = Random.state;
            Random.seed = calcul_seed;
            int result = Random.Range(0, 100);
            Random.state = rand_state;
            // The server draws the next shared seed from its global generator; clients use it
            // on the following hit, so peers agree only once that RPC has arrived.
            if (isServer)
            {
                CallRpcCalculSeed(Random.Range(int.MinValue, int.MaxValue));
            }

            if (result <= coin_drop_rate)
            {
                for (int i = 0; i < coin_num; i++)
                {
                    ddSystem.itemDropSys.coin_dropSys.GetCoin(attackInfo.injurer.localPosition);
                }
                // The passive-trigger notice is raised only on the owner's own client.
                if (props.owner.isLocalPlayer) PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
            }
        }


        #region UNET
        // ----- SyncVar -----

        void UNetVersion()
        {
        }
        //随机数
        private int calcul_seed = 0;

        /// <summary>
        /// Receive side: reads the seed as a packed uint and casts it back to int. This restores
        /// negative seeds, because the send side cast the same bits to uint.
        /// </summary>
        protected static void InvokeRpcRpcCalculSeed(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcCalculSeed called on server.");
                return;
            }
            ((PriceOfBlood)obj).RpcCalculSeed((int)reader.ReadPackedUInt32());
        }
        /// <summary>
        /// Send side: writes two header shorts, the RPC hash registered in the static constructor
        /// and this object's netId, then the seed last, which matches the single read in
        /// InvokeRpcRpcCalculSeed. It sends on channel 0.
        /// </summary>
        public void CallRpcCalculSeed(int seed)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcCalculSeed called on client.");
                return;
            }

            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)s_RpcRpcCalculSeed);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);

            networkWriter.WritePackedUInt32((uint)seed);

            SendRPCInternal(networkWriter, 0, "RpcCalculSeed");
        }

        [ClientRpc]
        private void RpcCalculSeed(int seed)
        {
            // Stored for the next roll in DropMoney.
            calcul_seed = seed;
        }

        // ----- SyncList -----

        static int s_RpcRpcCalculSeed;

        static PriceOfBlood()
        {
            s_RpcRpcCalculSeed = 496345197;
            // Sends incoming RPCs with this hash to InvokeRpcRpcCalculSeed; CallRpcCalculSeed
            // writes the same hash.
            NetworkBehaviour.RegisterRpcDelegate(typeof(PriceOfBlood), s_RpcRpcCalculSeed, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcCalculSeed));
            NetworkCRC.RegisterBehaviour("PriceOfBlood", 0);
        }

        // ----- SyncList -----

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
