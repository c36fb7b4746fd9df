/*
 * After pickup, each attack by the owner adds a temporary move-speed bonus and plays a trail
 * particle effect parented to the owner's "noumenon" child. The first trigger adds the full
 * speed_add_percent to moveSpeed_factor. Update then eases the bonus back to zero along a quarter
 * sine wave over duration seconds. It applies only the change since the last frame, so other
 * contributions to the factor are left alone. Triggering again while the bonus is active just
 * restarts the timer.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class FightingHorn : PropTreasure, Observer
    {
        public float speed_add_percent = 0.5f;
        public float duration = 2f;
        public GameObject move_tail_effect_prefab;
        GameObject move_tail_effect_obj;
        ParticleSystem move_tail_effect_ps;
        /// <summary>
        /// Seconds of bonus left; 0 means inactive.
        /// </summary>
        float timer;
        /// <summary>
        /// Amount this item has currently added to moveSpeed_factor, so that each frame applies
        /// only the difference.
        /// </summary>
        float old_percent;

        public FightingHorn()
        {
        }

        protected override void PickUp()
        {
            base.PickUp();
            CharacterAttackSub.GetInstance().addObserver(this);
            move_tail_effect_obj = UnityEngine.Object.Instantiate(move_tail_effect_prefab);
            move_tail_effect_obj.transform.parent = props.owner.transform.FindChild("noumenon");
            move_tail_effect_obj.transform.localPosition = new Vector3(-0.3f, -0.3f, 0.1f);
            move_tail_effect_obj.transform.localScale = move_tail_effect_prefab.transform.localScale;
            move_tail_effect_obj.transform.localRotation = move_tail_effect_prefab.transform.localRotation;
            move_tail_effect_ps = move_tail_effect_obj.GetComponentInChildren<ParticleSystem>();
        }

        #region implemented abstract members of Observer
        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.CharacterAttack:
                    var attackInfo = (AttackInfo)obEvent.obj;
                    if (null == attackInfo.attacker)
                    {
                        return;
                    }
                    if (!attackInfo.attacker.name.Equals(props.owner.transform.name))
                    {
                        return;
                    }
                    Trigger();
                    break;
            }
        }
        #endregion

        void OnDestroy()
        {
            ClearSelfFromSub();
        }

        public void ClearSelfFromSub()
        {
            CharacterAttackSub.GetInstance().removeObserver(this);
        }

        void Trigger()
        {
            move_tail_effect_ps.Play();
            if (timer <= 0)
            {
                timer = duration;
                old_percent = speed_add_percent;
                props.owner.moveSpeed_factor += speed_add_percent;
            }
            else
            {
                // old_percent keeps its decayed value, so the next Update raises the bonus back
                // toward full.
                timer = duration;
            }
        }

        void Update()
        {
            if(timer > 0)
            {
                timer -= Time.deltaTime;
                if(timer <= 0)
                {
                    // Clamped so the sine gives exactly 0 and the whole bonus is removed.
                    timer = 0;
                }
                // Example: speed_add_percent 0.5, duration 2, timer 1 → sin(π/4) ≈ 0.707 → res ≈
                // 0.354, so the factor drops by old_percent minus 0.354.
                float res = speed_add_percent * Mathf.Sin(timer / duration * Mathf.PI / 2);
                props.owner.moveSpeed_factor += res - old_percent;
                old_percent = res;
            }
        }
    }
}
