/*
 * Drives a bramble monster that fires a line of six stings toward a nearby hero on a similar row.
 * attack plays the animation and records the aim vector. When EvtAttackSting runs on the server,
 * it may refresh that aim, then a coroutine spawns one sting every 0.25 s along the normalized
 * direction. Each sting position is broadcast through the RpcBornBrambleSting client RPC, which
 * takes an effect from the effects manager, places it and gives it the monster's attack as damage.
 * The static constructor registers the RPC handler for the id shared with the sender.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_BrambleAttacker : MonsterAI
    {
        /// <summary>
        /// Only this prefab's name is used, as the key for looking up the sting effect.
        /// </summary>
        public GameObject bramble_sting_prefab;

        /// <summary>
        /// Aim vector from the bramble to its target, captured when the attack starts.
        /// </summary>
        private Vector2 atk_dir;

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            attack_rate = 4;
        }
        protected override void resetTarget()
        {
            base.resetTarget();
            // The nearest hero within 8 units whose y differs by less than 1, skipping dead
            // creatures.
            attack_target = MyAI.getNearesTransformLimitY(ddSystem.stageCtrl.cur_stage.hero_layer.transform, transform, 8, 1);
        }

        protected override void attack()
        {
            base.attack();
            if (doAttack && monsterAnim.isCanAtk())
            {
                monsterAnim.attack0();
                turnToTarget();
                // Captured now so the sting line still has a direction if the target is lost
                // before the sting event.
                atk_dir = (Vector2)(attack_target.position - transform.position);
            }
        }

        private void EvtAttackSting()
        {
            if (isServer)
            {
                if (attack_target != null)
                {
                    Vector2 target_dir = (Vector2)(attack_target.position - transform.position);
                    // Re-aims only when the target is still on the same x side as the original
                    // aim. Otherwise the original direction is kept, so the line does not flip
                    // sides.
                    if (target_dir.x*atk_dir.x>0) { atk_dir = target_dir; }
                }
                // Normalized so the spacing in attackStingProcess depends only on gradient.
                StartCoroutine(attackStingProcess(atk_dir.normalized));
            }
        }
        IEnumerator attackStingProcess(Vector2 attack_dir)
        {
            // Spacing grows with the horizontal part of the aim. A level aim with x = ±1 gives 1.5
            // units between stings, and a straight vertical aim gives 0.5.
            float gradient = 0.5f+Mathf.Abs(attack_dir.x) / 1;
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < 6; i++)
            {
                // Skips the spawn when the bramble's transform is gone, but the loop keeps its
                // timing.
                if (transform != null)
                {
                    Vector3 born_pos = transform.position;
                    // Sting i sits i*gradient along the aim. With aim (1,0) the stings land at
                    // offsets 0, 1.5, 3, 4.5, 6 and 7.5 on x.
                    born_pos.x += i * attack_dir.x * gradient;
                    born_pos.y += i * attack_dir.y * gradient;   
                    // Stings are placed only when y lies within [-6, -1]. Skipped stings still use
                    // their 0.25 s slot.
                    if (born_pos.y >= -6 && born_pos.y <= -1)
                    {
                        CallRpcBornBrambleSting(born_pos);
                    }
                }

                yield return new WaitForSeconds(0.25f);
            }
        }

        /// <summary>
        /// Runs on each client. It places the effect and sets the child collider at
        /// noumenon/damageObject to the eDamage_collider tag and the monster's current attack
        /// value.
        /// </summary>
        [ClientRpc]
        private void RpcBornBrambleSting(Vector3 born_pos)
        {
            GameObject go = ddSystem.effectsMgr.getEffectByName(bramble_sting_prefab.name);
            go.transform.position = born_pos;
            DamageInfo damageInfo = go.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            damageInfo.tag = "eDamage_collider";
            damageInfo.damage = monster.propertiesInspector.attack;
        }

        private void UNetVersion()
        {
        }
        /// <summary>
        /// Handler registered for the RPC id. It reads the position written last by
        /// CallRpcBornBrambleSting and does nothing where no client is active.
        /// </summary>
        protected static void InvokeRpcRpcBornBrambleSting(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBornBrambleSting called on server.");
                return;
            }
            ((AI_BrambleAttacker)obj).RpcBornBrambleSting(reader.ReadVector3());
        }

        /// <summary>
        /// Server-only sender. It writes a two-short header, the packed RPC id, this object's netId
        /// and the position, then sends on channel 0. The position must stay last so the handler's
        /// single ReadVector3 gets it.
        /// </summary>
        public void CallRpcBornBrambleSting(Vector3 born_pos)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcBornBrambleSting called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcBornBrambleSting);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(born_pos);
            SendRPCInternal(networkWriter, 0, "RpcBornBrambleSting");
        }
        /// <summary>
        /// RPC id shared by the sender and the registered handler; set in the static constructor.
        /// </summary>
        static int kRpcRpcBornBrambleSting;

        /// <summary>
        /// Runs once before the type is first used, so the handler is registered before any RPC for
        /// this behaviour can arrive.
        /// </summary>
        static AI_BrambleAttacker()
        {
            kRpcRpcBornBrambleSting = -79571682;
            NetworkBehaviour.RegisterRpcDelegate(typeof(AI_BrambleAttacker), kRpcRpcBornBrambleSting, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcBornBrambleSting));
            NetworkCRC.RegisterBehaviour("AI_BrambleAttacker", 0);
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            //两个类里都写是因为如果N个类都有序列化方法，只调用自己的序列化无法执行他类的序列化方法
            bool ret=base.OnSerialize(writer, forceAll);//this call  MonsterAI' base.OnSerialize
            return ret;
        }
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

    }
}
