/*
 * While the item is held by a living owner, it periodically summons a damaging hammer next to the
 * owner. Update runs only on the server, adds up elapsed time and fires the RpcThunder ClientRpc
 * once cd_time is reached. RpcThunder runs on each client: it creates the hammer under the owner's
 * noumenon child and sets its damage and an electrical debuff.
 */
using UnityEngine;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex {
	//奴役之锤
    public class ThrallHammer : PropTreasure {
        public GameObject thrall_hammer_prefab;
        public float cd_time = 10.0f;
        /// <summary>
        /// Starting at 9 makes the first strike come one second after pickup with the default
        /// cd_time of 10.
        /// </summary>
        private float cd_timer = 9.0f;
        public int damage = 20;

        [ServerCallback]
        void Update() {
            if (!NetworkServer.active) return;
            if (!props.isPickup) return;
            if (props.owner == null) return;

            // The timer keeps growing while the owner is dead, so a strike fires on the first
            // frame the owner is alive again.
            cd_timer += Time.deltaTime;

            if (cd_timer >= cd_time && props.owner.isAlive)
            {
                cd_timer = 0;
                CallRpcThunder();
            }
        }


        [ClientRpc]
        void RpcThunder() {
            GameObject hammer_obj = Instantiate(thrall_hammer_prefab);
            hammer_obj.transform.parent = props.owner.transform.FindChild("noumenon");
            Vector3 pos = props.owner.transform.FindChild("noumenon").position;
            // After parenting, the hammer is shifted by -0.3 times getDir() on x and 0.2 up, in
            // world coordinates.
            pos.x -= props.owner.getDir() * 0.3f;
            pos.y += 0.2f;
            hammer_obj.transform.position = pos;

            DamageInfo dif = hammer_obj.GetComponent<DamageInfo>();
            dif.damage = damage;
            // Integer division gives the debuff half the damage: 20 gives 10.
            Debuff.DebuffInfo info = Debuff.DebuffInfo.getElectricalInstance(damage/2,2, 0.2f);
            dif.debuff_obj = info;

            // Every client spawns a hammer, but only the owner's client raises the notice.
            if (props.owner.isLocalPlayer) PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
        }


        #region UNET
        // ----- SyncVar -----

        void UNetVersion()
        {
        }

        // ----- SyncList -----

        protected static void InvokeRpcRpcThunder(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcThunder called on server.");
                return;
            }
            ((ThrallHammer)obj).RpcThunder();
        }
        /// <summary>
        /// The RPC carries no arguments, only the header, the hash and the netId.
        /// </summary>
        public void CallRpcThunder()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcThunder called on client.");
                return;
            }

            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)s_RpcRpcThunder);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);

            SendRPCInternal(networkWriter, 0, "RpcThunder");
        }

        static int s_RpcRpcThunder;

        static ThrallHammer() {
            s_RpcRpcThunder = -266898779;
            // Sends incoming RPCs with this hash to InvokeRpcRpcThunder; CallRpcThunder writes the
            // same hash.
            NetworkBehaviour.RegisterRpcDelegate(typeof(ThrallHammer), s_RpcRpcThunder, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcThunder));
            NetworkCRC.RegisterBehaviour("ThrallHammer", 0);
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
