/*
 * Gives the owner, after pickup, a chance to strike back when hit: a damage object is spawned at
 * the owner's feet dealing a multiple of the incoming damage. Pickup registers with the
 * character-attacked subject, and notifications reach Refelect. A cooldown flag is re-armed by
 * Update, and the random roll uses a seed that the server sends to clients so their rolls follow
 * the server's.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class HeartOfRevenge : PropTreasure, Observer
    {
        public GameObject revenge_prefab;
        /// <summary>
        /// Percent chance per qualifying hit; the roll is 0 to 99 and succeeds when below this.
        /// </summary>
        public int refelect_rate = 30;
        /// <summary>
        /// Reflected damage as a percent of the hit, e.g. 40 damage at 300 gives 120.
        /// </summary>
        public int refelect_damage_percent = 300;
        bool canActive;
        float active_interval_timer;
        /// <summary>
        /// Seed for the next roll; set on clients by RpcCalculSeed.
        /// </summary>
        int calcul_seed;

        private void Update()
        {
            if (!props.isPickup)
            {
                return;
            }

            // canActive starts false and the timer at 0, so the effect arms on the first frame
            // after pickup; after a trigger it waits 10 seconds.
            if (!canActive)
            {
                active_interval_timer -= Time.deltaTime;
                if (active_interval_timer < 0)
                {
                    canActive = true;

                    active_interval_timer = 10;
                }
            }
        }

        protected override void PickUp()
        {
            base.PickUp();
            // Registration happens only on pickup; OnDestroy removes it.
            CharacterBeAttackedSub.GetInstance().addObserver(this);
        }

        public void onNotify(ObEvent obEvent)
        {
            ObEventType type = obEvent.type;
            switch (type)
            {
                case ObEventType.CharacterBeAttacked:
                    AttackInfo msg = (AttackInfo)obEvent.obj;
                    Refelect(msg);
                    break;
                default:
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

        void Refelect(AttackInfo attackInfo)
        {
            if (attackInfo.attacker == null)
            {
                return;
            }

            // Only hits on this item's owner count, matched by object name.
            if (!attackInfo.injurer.name.Equals(props.owner.transform.name))
            {
                return;
            }

            if (!canActive)
            {
                return;
            }

            // The global Random seed is swapped for calcul_seed and restored afterwards, so other
            // Random users keep their own sequence.
            int temp = Random.seed;
            Random.seed = calcul_seed;
            int rand = Random.Range(0, 100);
            if (isServer)
            {
                // The server sends the previous global seed to clients, which becomes their
                // calcul_seed for the next roll.
                RpcCalculSeed(temp);
            }
            Random.seed = temp;

            if (rand < refelect_rate)
            {
                GameObject game_object = Instantiate<GameObject>(revenge_prefab);
                game_object.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
                Vector3 pos = props.owner.transform.position;
                // Placed slightly below the owner, 0.02 lower in y.
                pos.y -= 0.02f;
                game_object.transform.position = pos;

                DamageInfo damageInfo = game_object.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                damageInfo.damage = attackInfo.damage * refelect_damage_percent / 100;
                // Tag set on the damage object; refelect_damage_percent scales its damage.
                damageInfo.tag = "mDamage_collider";
                // Starts the cooldown; Update re-arms after active_interval_timer runs out.
                canActive = false;
            }
        }

        [ClientRpc]
        void RpcCalculSeed(int seed)
        {
            calcul_seed = seed;
        }


    }
}
