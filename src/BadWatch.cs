/*
 * On each effective stage change, while the current stage's monster layer has children, rolls
 * whether to change Time.timeScale. It has a 30% chance to fire, and when it fires, a 20% chance
 * of speeding up to 1.2 and otherwise slowing to 0.5. The rolls come from a private seed,
 * calcul_seed, which the server advances after each roll by sending its global Random seed to
 * clients through RpcCalculSeed, so instances holding the same calcul_seed draw the same pair of
 * rolls.
 */
using UnityEngine;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex
{
    public class BadWatch : PropTreasure, Observer
    {

        public float trigger_prob = 30.0f;
        public float speed_up_prob = 20.0f;
        public float speed_down_time_scale = 0.5f;
        public float speed_up_time_scale = 1.2f;

        /// <summary>
        /// Starts at 0 on every instance, so the first roll is identical everywhere before any RPC
        /// arrives.
        /// </summary>
        int calcul_seed;


        protected override void PickUp()
        {
            base.PickUp();
            EffectiveStageChangeSub.GetInstance().addObserver(this);
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.EffectiveStageChange:
                    OnTrigger();
                    break;
            }
        }
        void OnDestroy()
        {
            ClearSelfFromSub();
        }
        public void ClearSelfFromSub()
        {
            EffectiveStageChangeSub.GetInstance().removeObserver(this);
        }
        void OnTrigger()
        {
            if (ddSystem.stageCtrl.cur_stage.monster_layer.childCount > 0)
            {
                // The global Random seed is saved and restored around the two draws so they don't
                // consume the shared sequence; the saved value is also what the server sends out
                // as the next calcul_seed.
                int temp_seed = Random.seed;
                Random.seed = calcul_seed;
                int trigger_rand = Random.Range(0, 100);
                int speed_rand = Random.Range(0, 100);
                if (isServer)
                {
                    CallRpcCalculSeed(temp_seed);
                }
                Random.seed = temp_seed;

                // Random.Range with ints excludes the maximum, so both rolls are 0..99. Example:
                // trigger_rand 12 is below 30 so it fires, then speed_rand 45 is not below 20, so
                // timeScale becomes 0.5.
                if (trigger_rand < trigger_prob)
                {
                    if (speed_rand < speed_up_prob)
                    {      
                       Time.timeScale = this.speed_up_time_scale;
                    }
                    else
                    {
                        Time.timeScale = this.speed_down_time_scale;
                    }
                    if (this.props.owner.isLocalPlayer)
                    {
                        PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
                    }

                }
            }
        }
        [ClientRpc]
        void RpcCalculSeed(int seed)
        {
            calcul_seed = seed;
        }

        private static int kRpcRpcCalculSeed;

        protected static void InvokeRpcRpcCalculSeed(NetworkBehaviour obj, NetworkReader reader)
        {
            // InvokeRpc only runs the handler on an active client; the seed is read back as a
            // packed uint and cast to int, which round-trips negatives, e.g. -5 travels as
            // 4294967291 and returns as -5.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcCalculSeed called on server.");
                return;
            }
            ((BadWatch)obj).RpcCalculSeed((int)reader.ReadPackedUInt32());
        }

        public void CallRpcCalculSeed(int seed)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcCalculSeed called on client.");
                return;
            }
            // Message layout is two header shorts, the registered RPC id, this object's netId,
            // then the seed as a packed uint, sent on channel 0.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)BadWatch.kRpcRpcCalculSeed);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)seed);
            base.SendRPCInternal(networkWriter, 0, "RpcCalculSeed");
        }

        static BadWatch()
        {
            // The same id is used here for registration and in CallRpcCalculSeed for sending, so
            // the two must stay equal.
            BadWatch.kRpcRpcCalculSeed = 1507853866;
            NetworkBehaviour.RegisterRpcDelegate(typeof(BadWatch), BadWatch.kRpcRpcCalculSeed, new NetworkBehaviour.CmdDelegate(BadWatch.InvokeRpcRpcCalculSeed));
            NetworkCRC.RegisterBehaviour("BadWatch", 0);
        }
    }
}
