/*
 * Gives the owner a chance to turn an attack into a critical hit. After pickup, the item listens
 * to character-attack events. For each non-critical attack by the owner, it swaps Unity's global
 * random seed for calcul_seed, rolls, and then restores the global seed. On the server, each roll
 * also sends the global seed to clients as their next calcul_seed. A successful roll marks the
 * attack critical, reports the passive trigger on the local player's machine and attaches an
 * effect to the owner.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Eyepatch : PropTreasure, Observer
    {
        /// <summary>
        /// Seed used only for the crit roll; it is 0 until the first RpcCalculSeed arrives.
        /// </summary>
        int calcul_seed;
        /// <summary>
        /// Percent chance out of 100: with 10, Range(0, 100) yields 0..99, and the ten values 0..9
        /// crit.
        /// </summary>
        public float critical_pro = 10;

        public Eyepatch()
        {
        }

        protected override void Start()
        {
            base.Start();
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

        #region implemented abstract members of Observer
        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.CharacterAttack:
                    var attackInfo = (AttackInfo)obEvent.obj;
                    CriticalCalcul(attackInfo);
                    break;
            }
        }
        #endregion

        void CriticalCalcul(AttackInfo attackInfo)
        {
            if (null == attackInfo.attacker)
            {
                return;
            }
            // Attacks by anyone else are ignored; the owner is matched by transform name.
            if (!attackInfo.attacker.name.Equals(props.owner.transform.name))
            {
                return;
            }
            if (attackInfo.isCritial)
            {
                return;
            }

            // Saved so the roll leaves the global random sequence as it was; it is restored below.
            int LocalSeed = UnityEngine.Random.seed;
            UnityEngine.Random.seed = calcul_seed;
            int res = UnityEngine.Random.Range(0, 100);
            if (isServer)
            {
                RpcCalculSeed(LocalSeed);
            }
            UnityEngine.Random.seed = LocalSeed;

            if (res < critical_pro)
            {
                attackInfo.isCritial = true;
                if (props.owner.isLocalPlayer)
                {
                    PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
                }
                GameObject obj = ddSystem.effectsMgr.getEffectByName("eyepatch_effect");
                obj.transform.parent = props.owner.transform;
                obj.transform.localPosition = new Vector3(0, 0, -0.1f);
            }
        }

        [ClientRpc]
        void RpcCalculSeed(int seed)
        {
            calcul_seed = seed;
        }
    }
}
