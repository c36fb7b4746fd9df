/*
 * Spawns extra damage objects, such as projectiles, for a creature and keeps their setup in step
 * across a networked game. There are two routes. bornExtraDamageObj_inNet builds a registered
 * prefab on the server and hands it to NetworkServer.Spawn. bornExtraDamageObj and
 * bornSpecialExtraDamageObj go through a Command from the owning local player, or straight from
 * the server, to a ClientRpc, so every client instantiates its own local copy from the same random
 * seed. Target id, target position and the following flag are stored in fields beforehand and read
 * at birth, and the target id is cleared after each use. The static constructor registers the
 * Command and RPC handlers by id, and the Call methods write the matching messages.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using Solvenex;

namespace Solvenex
{
    /// <summary>
    /// The host object needs a NetworkIdentity, an Entity, and a child at noumenon/damageObject
    /// carrying a DamageInfo, because every birth method looks all of these up.
    /// </summary>
    public class Extra_DamageObject : NetworkBehaviour
    {
        /// <summary>
        /// Prefab used by the RPC routes, which instantiate it locally on each client. It needs
        /// noumenon/damageObject with a DamageInfo, an Entity and a FlyingObj, since the RPC bodies
        /// use all three without checking.
        /// </summary>
        public GameObject extra_damageObject;
        GameObject extra_damageObject_inNet; //添加在NetworkManager里的预设列表中的额外伤害物件
        //获取额外伤害物件的属性
        public GameObject Extra_damageObject_inNet { get { return extra_damageObject_inNet; } 
                                                     // The setter also registers the prefab with
                                                     // ClientScene, so clients can build their copy when
                                                     // NetworkServer.Spawn announces it. Assigning the
                                                     // backing field directly skips that registration.
                                                     set { extra_damageObject_inNet = value; ClientScene.RegisterPrefab(extra_damageObject_inNet);} }

        /// <summary>
        /// Found in Start. The RPC births parent new objects under its current stage layer, so a
        /// birth that arrives before Start has run would hit a null here.
        /// </summary>
        DDSystem ddSystem; 
        /// <summary>
        /// fly_angle (in degrees, passed to SetFlyDir) and fly_height are read only by
        /// RpcBornExtraDamangeObj, while fly_Dist is read by both RPC births. NonSerialized keeps
        /// all three out of Unity's serialized data, so they start from their initializers.
        /// </summary>
        [System.NonSerialized]
        public float fly_angle;              //飞行方向与水平方向的夹角
        //传递飞行距离给额外伤害物件
        [System.NonSerialized]
        public float fly_Dist = 5;
        //传递飞行高度给额外伤害物件
        [System.NonSerialized]
        public float fly_height = 0;
        /// <summary>
        /// Number of objects BornObj creates. Its direction table handles indices 0, 1 and 2 and
        /// up, so any count above 3 repeats the third object's angle and offset.
        /// </summary>
        private int flyingObj_count = 3; //记录额外伤害物体的数量，目前只用于伤害e型技能的分裂术
        /// <summary>
        /// Spread of the BornObj fan: the side objects aim at plus or minus maxAngle/2, which is
        /// 12.5 degrees with the default of 25.
        /// </summary>
        private float maxAngle = 25;     //定制额外飞行物体飞行方向与发射时飞行方向间的最大角度差

        /// <summary>
        /// Set on clients by RpcSetupAttackTarget and reset to Invalid after each birth. A target
        /// therefore reaches only the next single object, or only the first object of a BornObj
        /// burst.
        /// </summary>
        NetworkInstanceId attackTargetID = NetworkInstanceId.Invalid;
        /// <summary>
        /// Set by RpcSetupAttackPos. Unlike the target id it is kept between births, and only the
        /// single-object RPC passes it on.
        /// </summary>
        Vector3 attackPos = Vector3.zero;

        /// <summary>
        /// Changed only by MsgSetupIsFollowing, which runs locally without an RPC. Each peer's
        /// value therefore depends on that peer receiving the message itself.
        /// </summary>
        bool isFollowing = false;       //记录额外伤害物体是否是跟踪算法

        void Start()
        {
            // Looks up the scene object named "system" once. If no such object exists, Find
            // returns null and GetComponent throws.
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        public void bornExtraDamageObj_inNet(Creature.CreatureType creature_type)
        {
            // Only the server builds this object, and clients get their copy through the spawn
            // message. Called on a client, the method does nothing.
            if (isServer)
            {
                if(extra_damageObject_inNet == null)
                {
                    Debug.LogError("extra damageObj :  is  null");
                    return;
                }
                GameObject impactObject = (GameObject)Instantiate(extra_damageObject_inNet);
                // Removes Unity's "(Clone)" suffix so the instance keeps the prefab's name.
                impactObject.name = impactObject.name.Replace("(Clone)", string.Empty);
                // The birth point is the creature's damage collider child, not the creature root.
                DamageInfo creature_damageInfo = this.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                impactObject.transform.position = creature_damageInfo.transform.position;
                int dir = gameObject.GetComponent<Entity>().getDir();
                impactObject.GetComponent<Entity>().changeDir(dir);

                //把额外伤害物件的拥有者设置为该生物的netId， 使得额外伤害物件可以访问发射额外伤害物件生物上的属性
                impactObject.BroadcastMessage("MsgSetupOwner", netId);
                // This and the owner message before it run before Spawn, so only the server's
                // instance receives them. With no SendMessageOptions, Unity logs an error if no
                // component handles either message.
                impactObject.BroadcastMessage("MsgSetupOwnerType", creature_type);

                //额外伤害物件出生
                NetworkServer.Spawn(impactObject);

            }
        }

 
 
        //服务器发送命令
        public void bornExtraDamageObj(Creature.CreatureType creature_type)
        {
            // The check runs only on the calling peer, before any message is sent. The RPC side
            // instantiates the field without checking it again.
            if (extra_damageObject == null)
            {
                Debug.LogError("extra damageObj :  is  null");
                return;
            }
 
            // An object with local player authority must ask the server through a Command, and
            // only the local player's instance sends it, so on other peers the call does nothing
            // even on the server. A server-authoritative object goes straight to the RPC.
            if (localPlayerAuthority)
            {
                if (isLocalPlayer)
                {
                    CallCmdBornExtraDamageObj(creature_type);
                }
 
            }
            else if (isServer)
            {
                //添加随机因子
                int temp = UnityEngine.Random.Range(0, 10);
 
                // The Random.Range call just above advances Unity's global random state, so the
                // seed read here changes from one birth to the next. Every client seeds its new
                // FlyingObj with this same value, so their random choices can match.
                CallRpcBornExtraDamangeObj(creature_type, UnityEngine.Random.seed);
            }
        }

        /// <summary>
        /// Runs on the server for the owning client's request, then broadcasts the birth to all
        /// clients, including a host's own client.
        /// </summary>
        [Command]
        void CmdBornExtraDamageObj(Creature.CreatureType creature_type)
        {
            //添加随机因子
            int temp = UnityEngine.Random.Range(0, 10);
 
            CallRpcBornExtraDamangeObj(creature_type, UnityEngine.Random.seed);
        }

        /// <summary>
        /// Runs on every client and builds a purely local object that is never network-spawned.
        /// Only the creature type and seed come over the wire. fly_angle, fly_Dist, fly_height,
        /// attackPos, attackTargetID and isFollowing come from this peer's own fields.
        /// </summary>
        [ClientRpc]
        void RpcBornExtraDamangeObj(Creature.CreatureType creature_type, int seed)
        {
      
            GameObject impactObject = (GameObject)Instantiate(extra_damageObject);
            impactObject.name = impactObject.name.Replace("(Clone)", string.Empty);
            DamageInfo creature_damageInfo = this.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            DamageInfo extra_damageInfo = impactObject.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            impactObject.transform.position = creature_damageInfo.transform.position;
            // Position is set first in world space, and assigning the parent keeps the world
            // position. The object therefore stays at the birth point inside the stage's temp
            // layer.
            impactObject.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            int dir = gameObject.GetComponent<Entity>().getDir();
            impactObject.GetComponent<Entity>().changeDir(dir);

            extra_damageInfo.setupExtraDamageObjectInfo(creature_damageInfo);

            FlyingObj tempObj = impactObject.GetComponent<FlyingObj>();
            if (tempObj != null)
            {
                tempObj.seed = seed;
            }
            // The angle is in degrees. SetFlyDir turns it into a unit vector pointing right, and
            // FlyingObj.Start later mirrors it to match the creature's facing.
            tempObj.SetFlyDir(fly_angle);
            tempObj.fly_Dist = fly_Dist;

            // A non-zero height is applied once and the field is reset, so the next birth uses
            // zero unless the height is set again. Zero leaves the object's noumenon height
            // unchanged.
            if (fly_height != 0)
            {
                tempObj.fly_height = fly_height;
                fly_height = 0;
            }

            // Only a valid id is sent. This message has no DontRequireReceiver option, unlike the
            // messages that follow it.
            if (attackTargetID != NetworkInstanceId.Invalid)
            {
                impactObject.BroadcastMessage("MsgSetupAttackTarget", attackTargetID);
            }

            // Sent every time, so an unset position arrives as Vector3.zero.
            impactObject.BroadcastMessage("MsgSetupAttackPos", attackPos, SendMessageOptions.DontRequireReceiver);

            //设置额外伤害物件的归属Id 和 是否跟踪算法
            impactObject.BroadcastMessage("MsgIsFollowing", isFollowing, SendMessageOptions.DontRequireReceiver);
            impactObject.BroadcastMessage("MsgSetupOwner", netId, SendMessageOptions.DontRequireReceiver);

            // Cleared so that a stale target does not carry over to the next birth.
            attackTargetID = NetworkInstanceId.Invalid;

            //设置额外伤害物件TAG
            if (extra_damageInfo.gameObject.tag.Equals("Untagged"))
            {
                // Only an untagged collider is tagged, so a tag set on the prefab is kept. A
                // player's object gets mDamage_collider and an enemy's gets eDamage_collider; any
                // other creature type stays untagged.
                if (creature_type == Creature.CreatureType.Player)
                {
                    extra_damageInfo.gameObject.tag = "mDamage_collider";
                }
 
                else if (creature_type == Creature.CreatureType.Enemy)
                {
                    extra_damageInfo.gameObject.tag = "eDamage_collider";
                }
 
            }

            //触发额外伤害物体的飞行物体生成器
            impactObject.BroadcastMessage("ExtraObjGenerator", transform, SendMessageOptions.DontRequireReceiver);

        }

        //此函数专用于总在服务器端运行伤害物体的客户端（本地玩家）
        public void bornSpecialExtraDamageObj(Creature.CreatureType creature_type)
        {
            // Uses the same routing as bornExtraDamageObj but without the prefab null check. The
            // RPC ends in BornObj, which creates a fan of flyingObj_count objects.
            if (localPlayerAuthority)
            {
                if (isLocalPlayer)
                {
                    CallCmdBornSpecialExtraDamageObj(creature_type);
                }
 
            }
            else if (isServer)
            {
                //添加随机因子
                int temp = UnityEngine.Random.Range(0, 10);
 
                // Same seed derivation as in bornExtraDamageObj: Range advances the global state
                // before the seed is read.
                CallRpcBornSpecialExtraDamangeObj(creature_type, UnityEngine.Random.seed);
            }
        }

        [Command]
        void CmdBornSpecialExtraDamageObj(Creature.CreatureType creature_type)
        {
            //添加随机因子
            int temp = UnityEngine.Random.Range(0, 10);
 
            // Server-side handling for the owning client's request for a multi-object birth.
            CallRpcBornSpecialExtraDamangeObj(creature_type, UnityEngine.Random.seed);
        }

        [ClientRpc]
        void RpcBornSpecialExtraDamangeObj(Creature.CreatureType creature_type, int seed)
        {
            // The births run in a coroutine so they come out spaced in time. They stop if this
            // component is destroyed or its GameObject is deactivated partway through.
            StartCoroutine(BornObj(creature_type, seed));
        }
 
        //生成多个额外飞行物体的函数
        IEnumerator BornObj(Creature.CreatureType creature_type, int seed)
        {
            // Each pass creates one object and then waits 0.03 s, so with three objects the last
            // appears about 0.06 s after the first.
            for (int i = 0; i < flyingObj_count; i++)
            {
 
                GameObject extra_obj = (GameObject)Instantiate(extra_damageObject);
                // The index replaces "(Clone)", so a prefab named X yields X0, X1 and X2.
                extra_obj.name = extra_obj.name.Replace("(Clone)", i.ToString());
                DamageInfo creature_damageInfo = this.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                DamageInfo extra_damageInfo = extra_obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                // Vector3 is a struct, so the offsets below change only this copy and not the
                // creature's collider.
                Vector3 born_pos = creature_damageInfo.transform.position;
                extra_obj.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
                int dir = gameObject.GetComponent<Entity>().getDir();
                extra_obj.GetComponent<Entity>().changeDir(dir);

                extra_damageInfo.setupExtraDamageObjectInfo(creature_damageInfo);
                // Appends the index to the copied action name, so each object in the burst carries
                // a distinct name.
                extra_damageInfo.action_name += i;

                FlyingObj tempObj = extra_obj.GetComponent<FlyingObj>();
                tempObj.fly_Dist = fly_Dist;
                // Worked case with dir = 1 and fly_Dist = 5. Object 0 aims at 0 degrees with
                // fly_Dist 5. Object 1 aims at -12.5 degrees, starts 0.2 ahead and gets fly_Dist
                // 4.6. Object 2 aims at +12.5 degrees, starts 0.4 ahead and gets 4.1. With dir =
                // -1, the angles and x offsets change sign.
                float angle = 0;
                if (i == 0)
                {
                    angle = 0;
                }
                else if (i == 1)
                {
                    angle = -dir * maxAngle / 2;
                    born_pos.x += dir * 0.2f;
                    tempObj.fly_Dist -= 0.4f;
                }
                else
                {
                    angle = dir * maxAngle / 2;
                    born_pos.x += dir * 0.4f;
                    tempObj.fly_Dist -= 0.9f;
                }

                extra_obj.transform.position = born_pos;

                if (tempObj != null)
                {
                    tempObj.seed = seed;
                }
                // The fan angle is used here, and the fly_angle field is ignored on this route.
                tempObj.SetFlyDir(angle);

                // attackTargetID is cleared further down inside the loop, so only object 0 can
                // receive the target.
                if (attackTargetID != NetworkInstanceId.Invalid)
                {
                    extra_obj.BroadcastMessage("MsgSetupAttackTarget", attackTargetID);
                }
                extra_obj.BroadcastMessage("MsgIsFollowing", isFollowing);
                extra_obj.BroadcastMessage("MsgSetupOwner", netId);

                attackTargetID = NetworkInstanceId.Invalid;

                //设置额外伤害物件TAG
                if (extra_damageInfo.gameObject.tag.Equals("Untagged"))
                {
                    if (creature_type == Creature.CreatureType.Player)
                    {
                        extra_damageInfo.gameObject.tag = "mDamage_collider";
                    }
 
                    else if (creature_type == Creature.CreatureType.Enemy)
                    {
                        extra_damageInfo.gameObject.tag = "eDamage_collider";
                    }
 
                }

                // Passes the creature's transform. FlyingObj's default handler ignores it.
                extra_obj.BroadcastMessage("ExtraObjGenerator", transform, SendMessageOptions.DontRequireReceiver);

                yield return new WaitForSeconds(0.03f);
                
            }
        }

        /// <summary>
        /// Unlike the FlyingObj handler of the same name, this one takes a Transform and turns it
        /// into a network id, since only the id can travel in the RPC. A target without a
        /// NetworkIdentity is dropped silently.
        /// </summary>
        void MsgSetupAttackTarget(Transform attack_target)
        {
            NetworkIdentity targetNetIdentity = attack_target.GetComponent<NetworkIdentity>();
            if (targetNetIdentity != null)
            {
                CallRpcSetupAttackTarget(targetNetIdentity.netId);
            }
        }

        [ClientRpc]
        void RpcSetupAttackTarget(NetworkInstanceId attack_target_netId)
        {
            attackTargetID = attack_target_netId;
        }

        void MsgSetupAttackPos(Vector3 attack_pos)
        {
            // The RPC goes out only from an active server. The stored position must reach clients
            // before the birth RPC does, or the birth uses the old value.
            CallRpcSetupAttackPos(attack_pos);
        }

        [ClientRpc]
        void RpcSetupAttackPos(Vector3 attack_pos)
        {
            attackPos = attack_pos;
        }

        void MsgSetupIsFollowing(bool isFollowing)
        {
            // Stored only on this peer. No RPC spreads the value to other peers.
            this.isFollowing = isFollowing;
        }

        //UNET系统生成的方法

        void UNetVersion()
        {

        }

        /// <summary>
        /// Server-side entry for the Command message. It reads the creature type back as the Int32
        /// that CallCmdBornExtraDamageObj wrote, then runs the Command body on the target instance.
        /// </summary>
        protected static void InvokeCmdCmdBornExtraDamageObj(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBornExtraDamageObj called on client.");
                return;
            }
            ((Extra_DamageObject)obj).CmdBornExtraDamageObj((Creature.CreatureType)reader.ReadInt32());
        }

        /// <summary>
        /// Same pattern as the previous handler, for the multi-object Command.
        /// </summary>
        protected static void InvokeCmdCmdBornSpecialExtraDamageObj(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBornSpecialExtraDamageObj called on client.");
                return;
            }
            ((Extra_DamageObject)obj).CmdBornSpecialExtraDamageObj((Creature.CreatureType)reader.ReadInt32());
        }

        /// <summary>
        /// On a host, the Command body runs directly and no message is sent. Otherwise the message
        /// holds a zero short, message type 5 (UNET's Command type), the registered id, this
        /// object's netId and the creature type, sent on channel 0. The fields after the netId must
        /// stay in the order InvokeCmdCmdBornExtraDamageObj reads them.
        /// </summary>
        public void CallCmdBornExtraDamageObj(Creature.CreatureType creature_type)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdBornExtraDamageObj called on server.");
                return;
            }
            if (isServer)
            {
                CmdBornExtraDamageObj(creature_type);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdBornExtraDamageObj);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write((int)creature_type);
            SendCommandInternal(networkWriter, 0, "CmdBornExtraDamageObj");
        }

        /// <summary>
        /// Same layout as CallCmdBornExtraDamageObj, but under the multi-object command id.
        /// </summary>
        public void CallCmdBornSpecialExtraDamageObj(Creature.CreatureType creature_type)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdBornSpecialExtraDamageObj called on server.");
                return;
            }
            if (isServer)
            {
                CmdBornSpecialExtraDamageObj(creature_type);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdBornSpecialExtraDamageObj);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write((int)creature_type);
            SendCommandInternal(networkWriter, 0, "CmdBornSpecialExtraDamageObj");
        }

        /// <summary>
        /// The seed travels as a packed uint and is cast back to int, and the cast keeps the bits.
        /// For example, -1 is sent as 4294967295 and read back as -1, which FlyingObj.Start treats
        /// as no seed.
        /// </summary>
        protected static void InvokeRpcRpcBornExtraDamangeObj(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBornExtraDamangeObj called on server.");
                return;
            }
            ((Extra_DamageObject)obj).RpcBornExtraDamangeObj((Creature.CreatureType)reader.ReadInt32(), (int)reader.ReadPackedUInt32());
        }

        protected static void InvokeRpcRpcBornSpecialExtraDamangeObj(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBornSpecialExtraDamangeObj called on server.");
                return;
            }
            ((Extra_DamageObject)obj).RpcBornSpecialExtraDamangeObj((Creature.CreatureType)reader.ReadInt32(), (int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the target's netId in the form CallRpcSetupAttackTarget writes it.
        /// </summary>
        protected static void InvokeRpcRpcSetupAttackTarget(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetupAttackTarget called on server.");
                return;
            }
            ((Extra_DamageObject)obj).RpcSetupAttackTarget(reader.ReadNetworkId());
        }

        /// <summary>
        /// Reads the Vector3 written by CallRpcSetupAttackPos.
        /// </summary>
        protected static void InvokeRpcRpcSetupAttackPos(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetupAttackPos called on server.");
                return;
            }
            ((Extra_DamageObject)obj).RpcSetupAttackPos(reader.ReadVector3());
        }

        /// <summary>
        /// Server only. It writes message type 2 (UNET's Rpc type), the RPC id, this netId, then
        /// the creature type as Int32 and the seed as a packed uint. That order must match
        /// InvokeRpcRpcBornExtraDamangeObj.
        /// </summary>
        public void CallRpcBornExtraDamangeObj(Creature.CreatureType creature_type, int seed)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcBornExtraDamangeObj called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);

            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcBornExtraDamangeObj);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write((int)creature_type);
            networkWriter.WritePackedUInt32((uint)seed);
            SendRPCInternal(networkWriter, 0, "RpcBornExtraDamangeObj");
        }

        /// <summary>
        /// Same layout as CallRpcBornExtraDamangeObj, under the multi-object RPC id.
        /// </summary>
        public void CallRpcBornSpecialExtraDamangeObj(Creature.CreatureType creature_type, int seed)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcBornSpecialExtraDamangeObj called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);

            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcBornSpecialExtraDamangeObj);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write((int)creature_type);
            networkWriter.WritePackedUInt32((uint)seed);
            SendRPCInternal(networkWriter, 0, "RpcBornSpecialExtraDamangeObj");
        }

        /// <summary>
        /// The payload after the header is just the target's network id.
        /// </summary>
        public void CallRpcSetupAttackTarget(NetworkInstanceId attack_target_netId)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSetupAttackTarget called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);

            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcSetupAttackTarget);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(attack_target_netId);
            SendRPCInternal(networkWriter, 0, "RpcSetupAttackTarget");
        }

        /// <summary>
        /// The payload after the header is just the Vector3 position.
        /// </summary>
        public void CallRpcSetupAttackPos(Vector3 attack_pos)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSetupAttackPos called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);

            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcSetupAttackPos);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(attack_pos);
            SendRPCInternal(networkWriter, 0, "RpcSetupAttackPos");
        }


        /// <summary>
        /// Each Call method writes one of these ids, and the receiving peer finds the Invoke
        /// handler registered under it. An id must stay paired with the same delegate on every
        /// peer.
        /// </summary>
        static int kCmdCmdBornExtraDamageObj;
        static int kRpcRpcBornExtraDamangeObj;
        static int kCmdCmdBornSpecialExtraDamageObj;
        static int kRpcRpcBornSpecialExtraDamangeObj;
        static int kRpcRpcSetupAttackTarget;
        static int kRpcRpcSetupAttackPos;

        /// <summary>
        /// Runs once, before the type is first used, so the handlers are registered before any
        /// message for this class can be dispatched.
        /// </summary>
        static Extra_DamageObject()
        {
            kCmdCmdBornExtraDamageObj = 30468926;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Extra_DamageObject), kCmdCmdBornExtraDamageObj, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdBornExtraDamageObj));
            kCmdCmdBornSpecialExtraDamageObj = 1884669131;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Extra_DamageObject), kCmdCmdBornSpecialExtraDamageObj, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdBornSpecialExtraDamageObj));
            kRpcRpcBornExtraDamangeObj = 279871632;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Extra_DamageObject), kRpcRpcBornExtraDamangeObj, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcBornExtraDamangeObj));
            kRpcRpcBornSpecialExtraDamangeObj = -1902703473;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Extra_DamageObject), kRpcRpcBornSpecialExtraDamangeObj, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcBornSpecialExtraDamangeObj));
            kRpcRpcSetupAttackTarget = 1093741987;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Extra_DamageObject), kRpcRpcSetupAttackTarget, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSetupAttackTarget));
            kRpcRpcSetupAttackPos = -1267941502;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Extra_DamageObject), kRpcRpcSetupAttackPos, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSetupAttackPos));
            NetworkCRC.RegisterBehaviour("Extra_DamageObject", 0);
        }

        /// <summary>
        /// This component has no synchronized state, so nothing is written and no change is
        /// reported.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            return false;
        }

        /// <summary>
        /// Reads nothing, matching OnSerialize, which writes nothing.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }

}
