/*
 * When its owner lands an attack on a target, rolls a 20% chance to poison that target. The roll
 * is drawn from calcul_seed, and the server then sends its global Random seed to clients as the
 * next calcul_seed. On success it takes a DebuffPoinsoned from the debuff manager's cache and
 * replaces any same-named debuff already under the target's noumenon. It then sets the debuff's
 * damage and duration and places the poison hit effect at the target.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class BramblesFlower : PropTreasure, Observer
    {

        public float poinsoned_pro = 20.0f;
        /// <summary>
        /// Starts at 0 on every instance. The roll and the seed RPC happen on every qualifying
        /// attack whether or not poison lands, so the seed sequence advances once per owner attack.
        /// </summary>
        int calcul_seed;

        // 中毒持续时间
        public int duration = 3;

        // 每秒伤害
        public int damage = 5;

        protected override void PickUp()
        {
            base.PickUp();
            CharacterAttackSub.GetInstance().addObserver(this);
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.CharacterAttack:
                    AttackInfo attackInfo = (AttackInfo)obEvent.obj;
                    this.PoinsonedCalcul(attackInfo);
                    break;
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

        void PoinsonedCalcul(AttackInfo attackInfo) {


            if (attackInfo.injurer == null)
                return;
            if (attackInfo.attacker == null)
                return;
            // Only attacks made by the owner, matched by transform name, can poison; null attacker
            // or target exits before any roll, so the seed is not advanced for them.
            if (!attackInfo.attacker.name.Equals(this.props.owner.transform.name))
            {
                return;
            }

            int temp_seed = Random.seed;
            Random.seed = calcul_seed;
            int rand_int = Random.Range(0, 100);
            if (isServer)
            {
                CallRpcCalculSeed(temp_seed);
            }
            Random.seed = temp_seed;

            // rand_int is 0..99, so values 0 to 19 poison: 20 chances in 100 with poinsoned_pro at
            // 20.
            if (rand_int < poinsoned_pro)
            {
                Monster monster = attackInfo.injurer.GetComponent<Monster>();
                if(monster != null)
                {
                    // A Monster flagged as unaffected by debuffs stops everything, including the
                    // trigger notice and the visual; targets without a Monster component still get
                    // poisoned.
                    if (!monster.m_isEffectByDebuff)
                    {
                        return;
                    }
                }
                // 中毒buff
                Transform noumenon = attackInfo.injurer.FindChild("noumenon");
                DebuffPoinsoned debuffPoinsoned = ddSystem.debuffMgr.getDebuffPoinsonedInCache();
                // The old debuff is deactivated before Destroy because Destroy only takes effect
                // at the end of the frame, so deactivation removes it from play at once and a
                // repeat poisoning replaces rather than stacks.
                if (noumenon.FindChild(debuffPoinsoned.name) != null)
                {
                    Transform oldDebuff = noumenon.transform.FindChild(debuffPoinsoned.name);
                    oldDebuff.gameObject.SetActive(false);
                    
                    GameObject.Destroy(oldDebuff.gameObject);
                    
                }
                debuffPoinsoned.gameObject.SetActive(true);
                debuffPoinsoned.damage_value = this.damage;
                debuffPoinsoned.duration_time = this.duration;
                // Parenting under noumenon at local zero makes the debuff follow the target;
                // PreInit runs last, after fields and parent are set.
                debuffPoinsoned.transform.parent = noumenon;
                debuffPoinsoned.transform.localPosition = Vector3.zero;

                // 动态初始化
                debuffPoinsoned.PreInit();

                if (this.props.owner.isLocalPlayer)
                {
                    PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
                }
                // 播放被动特效
                GameObject atkWith_PoisonElementForce_fx = ddSystem.effectsMgr.getEffectByName("atkWith_PoisonElementForce");
                Vector3 pos = attackInfo.injurer.transform.position;
                // The effect root sits 0.01 below the target and each child 0.6 above the root; a
                // target at y 2.0 gives a root at 1.99 and children at 2.59.
                pos.y -= 0.01f;
                atkWith_PoisonElementForce_fx.transform.position = pos;
                Vector3 fxPos = pos;
                fxPos.y += 0.6f;
                for (int i = 0; i < atkWith_PoisonElementForce_fx.transform.childCount; i++)
                {
                    atkWith_PoisonElementForce_fx.transform.GetChild(i).position = fxPos;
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
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcCalculSeed called on server.");
                return;
            }
            ((BramblesFlower)obj).RpcCalculSeed((int)reader.ReadPackedUInt32());
        }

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
            networkWriter.WritePackedUInt32((uint)BramblesFlower.kRpcRpcCalculSeed);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)seed);
            base.SendRPCInternal(networkWriter, 0, "RpcCalculSeed");
        }

        static BramblesFlower()
        {
            BramblesFlower.kRpcRpcCalculSeed = -296250222;
            NetworkBehaviour.RegisterRpcDelegate(typeof(BramblesFlower), BramblesFlower.kRpcRpcCalculSeed, new NetworkBehaviour.CmdDelegate(BramblesFlower.InvokeRpcRpcCalculSeed));
            NetworkCRC.RegisterBehaviour("BramblesFlower", 0);
        }
    }
}
