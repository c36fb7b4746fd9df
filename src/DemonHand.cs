/*
 * Periodically grants its owner demon strength. Update runs on the server only: while the owner
 * lacks demon strength, is alive and is neither common- nor jump-attacking, it accumulates
 * cd_timer. Past 3 seconds it resets the timer and sends RpcGainDemonStrength, which on clients
 * sets the owner's flag, attaches a devil power instance to each hand and shows the hand effects.
 * When the flag turns from true to false between frames, RpcLoseDemonStrength destroys those
 * instances and hides the effects. PickUp must run first, since it caches the HeroAnim and the
 * hand effect transforms.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class DemonHand : PropTreasure
    {


        public GameObject devilPower_prefab;

        GameObject devilPower_obj_rhand;
        GameObject devilPower_obj_lhand;

        /// <summary>
        /// Holds the previous frame's flag so the loss RPC goes out once, on the true-to-false
        /// change, instead of every frame.
        /// </summary>
        bool lastFrame_hero_isDemonStrength = false;
        float cd_time = 3;
        /// <summary>
        /// Starting at cd_time means the first eligible frame after pickup already exceeds 3 and
        /// grants at once. After that, the reset to 0 requires 3 seconds of eligible time before
        /// the next grant; the count pauses while attacking, dead or already powered.
        /// </summary>
        float cd_timer = 3;

        HeroAnim heroAnim;

        Transform owner_lHand_effect;
        Transform owner_rHand_effect;

        protected override void Start()
        {
            base.Start();
        }

        [ServerCallback]
        void Update()
        {
            // Matches the ServerCallback attribute; together they keep the timer and every RPC
            // send on the server.
            if (!NetworkServer.active)
            {
                return;
            }
            if (!this.props.isPickup)
            {
                return;
            }
            if (this.props.owner == null)
            {
                return;
            }
            // Runs before the gain check, so a loss and a new countdown can start in the same
            // frame.
            if (!this.props.owner.IsGainDemonStrength && this.lastFrame_hero_isDemonStrength)
            {
                CallRpcLoseDemonStrength();
            }
            if (!this.props.owner.IsGainDemonStrength && this.props.owner.isAlive && !this.heroAnim.isCommonAttack() && !this.heroAnim.isJumpAttack())
            {
                this.cd_timer += Time.deltaTime;
                if (cd_timer > cd_time)
                {
                    cd_timer = 0;
                    CallRpcGainDemonStrength();
                }
            }
            this.lastFrame_hero_isDemonStrength = this.props.owner.IsGainDemonStrength;
        }
        [ClientRpc]
        void RpcLoseDemonStrength()
        {
            if (devilPower_obj_rhand != null)
            {
                Destroy(devilPower_obj_rhand);
            }
            if (devilPower_obj_lhand != null)
            {
                Destroy(devilPower_obj_lhand);
            }
            if (owner_lHand_effect != null)
            {
                owner_lHand_effect.gameObject.SetActive(false);
            }
            if (owner_rHand_effect != null)
            {
                owner_rHand_effect.gameObject.SetActive(false);
            }
        }
        [ClientRpc]
        void RpcGainDemonStrength()
        {
            // Sets the owner's flag where the RPC is received; Update compares it with
            // lastFrame_hero_isDemonStrength to detect when it is lost.
            this.props.owner.IsGainDemonStrength = true;
            devilPower_obj_rhand = GameObject.Instantiate(this.devilPower_prefab);
            Transform rhand_transf = this.props.owner.transform.FindChild("noumenon/Rhand");
            devilPower_obj_rhand.transform.parent = rhand_transf.transform;
            Vector3 pos_rhand = Vector3.zero;
            // Each hand gets a prefab instance at local offset (0, 0, -0.1) under its hand
            // transform; pos_rhand is reused for the left hand.
            pos_rhand.z = -0.1f;
            devilPower_obj_rhand.transform.localPosition = pos_rhand;


            devilPower_obj_lhand = GameObject.Instantiate(this.devilPower_prefab);
            Transform lhand_transf = this.props.owner.transform.FindChild("noumenon/Lhand");
            devilPower_obj_lhand.transform.parent = lhand_transf.transform;
            pos_rhand = Vector3.zero;
            pos_rhand.z = -0.1f;
            devilPower_obj_lhand.transform.localPosition = pos_rhand;



            // Null checks cover hand effect paths that FindChild did not find in PickUp.
            if (owner_lHand_effect != null)
            {
                owner_lHand_effect.gameObject.SetActive(true);
            }
            if (owner_rHand_effect != null)
            {
                owner_rHand_effect.gameObject.SetActive(true);
            }

            if (this.props.owner.isLocalPlayer)
            {
                PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
            }

        }

        protected override void PickUp()
        {
            base.PickUp();
            this.heroAnim = this.props.owner.GetComponent<HeroAnim>();
            // These paths are looked up once here; the RPC handlers only toggle the cached
            // transforms.
            owner_lHand_effect = this.props.owner.transform.FindChild("noumenon/Lhand/spEffectLhand");
            owner_rHand_effect = this.props.owner.transform.FindChild("noumenon/Rhand/spEffectRhand");
        }

        private static int kRpcRpcLoseDemonStrength;
        private static int kRpcRpcGainDemonStrength;

        protected static void InvokeRpcRpcLoseDemonStrength(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcLoseDemonStrength called on server.");
                return;
            }
            ((DemonHand)obj).RpcLoseDemonStrength();
        }

        protected static void InvokeRpcRpcGainDemonStrength(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcGainDemonStrength called on server.");
                return;
            }
            ((DemonHand)obj).RpcGainDemonStrength();
        }

        public void CallRpcLoseDemonStrength()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcLoseDemonStrength called on client.");
                return;
            }
            // Layout is two header shorts, the registered RPC id and this object's netId with no
            // payload, sent on channel 0; CallRpcGainDemonStrength uses the same layout.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)DemonHand.kRpcRpcLoseDemonStrength);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            base.SendRPCInternal(networkWriter, 0, "RpcLoseDemonStrength");
        }

        public void CallRpcGainDemonStrength()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcGainDemonStrength called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)DemonHand.kRpcRpcGainDemonStrength);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            base.SendRPCInternal(networkWriter, 0, "RpcGainDemonStrength");
        }

        static DemonHand()
        {
            // Each id is used both to register its handler here and to tag outgoing messages, so
            // the pairs must match.
            DemonHand.kRpcRpcLoseDemonStrength = -1347475416;
            NetworkBehaviour.RegisterRpcDelegate(typeof(DemonHand), DemonHand.kRpcRpcLoseDemonStrength, new NetworkBehaviour.CmdDelegate(DemonHand.InvokeRpcRpcLoseDemonStrength));
            DemonHand.kRpcRpcGainDemonStrength = -926321912;
            NetworkBehaviour.RegisterRpcDelegate(typeof(DemonHand), DemonHand.kRpcRpcGainDemonStrength, new NetworkBehaviour.CmdDelegate(DemonHand.InvokeRpcRpcGainDemonStrength));
            NetworkCRC.RegisterBehaviour("DemonHand", 0);
        }
    }
}
