/*
 * Passive shield treasure that cuts damage from hits whose attack direction is LEFT while the
 * owner's getDir() is positive, or RIGHT while it is negative. It also raises the owner's
 * hard-value factor while that protection is active. PickUp attaches a shield effect and
 * subscribes to the character-attacked subject. onNotify passes only hits on the owner to
 * BeAttack, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    public class WeirdCarapax : PropTreasure, Observer
    {
        public GameObject effect_prefab;
        public float damageReduction = 0.3f;

        private Animator effect_animator;
        bool m_isReduceDamage = false;

        protected override void Start()
        {
            base.Start();
        }

        protected override void PickUp()
        {
            base.PickUp();

            GameObject effect = GameObject.Instantiate(effect_prefab);
            effect.transform.parent = props.owner.transform.FindChild("noumenon");
            effect.transform.localPosition = new Vector3(-0.45f, -0.3f, -0.03f);
            // Assigning transform.parent keeps the world scale and rotation, so the prefab's local
            // values are copied back to undo that change.
            effect.transform.localScale = effect_prefab.transform.localScale;
            effect.transform.localRotation = effect_prefab.transform.localRotation;

            effect_animator = effect.GetComponentInChildren<Animator>();
            m_isReduceDamage = false;

            CharacterBeAttackedSub.GetInstance().addObserver(this);
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.CharacterBeAttacked:
                    AttackInfo attackInfo = (AttackInfo)obEvent.obj;
                    // The owner is matched by comparing its transform name with the injurer's
                    // name.
                    if (!attackInfo.injurer.name.Equals(props.owner.transform.name))
                    {
                        return;
                    }
                    if (props.owner.isAlive)
                    {
                        BeAttack(attackInfo);
                    }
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

        void BeAttack(AttackInfo attackInfo)
        {
            float pect = 1f - damageReduction;

            if ((attackInfo.attack_dir == DIR.LEFT && props.owner.getDir() > 0) || (attackInfo.attack_dir == DIR.RIGHT && props.owner.getDir() < 0))
            {
                // The cast truncates: damage 25 with a reduction of 0.3 becomes 25 * 0.7 = 17.5,
                // stored as 17.
                attackInfo.damage = (int)(attackInfo.damage * pect);

                // m_isReduceDamage pairs each multiply by 5 with one divide on the next unblocked
                // hit, so repeated blocked hits do not compound the factor.
                if(!m_isReduceDamage)
                {
                    props.owner.beAttacked_hardValue_factor *= 5;
                    m_isReduceDamage = true;
                }
                if(props.owner.isLocalPlayer)
                    PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);

                effect_animator.Play("shield", 0, 0);
            }
            else if(m_isReduceDamage)
            {
                m_isReduceDamage = false;
                props.owner.beAttacked_hardValue_factor /= 5;
            }

            props.owner.ResetHardValueByArmor();
            
        }

    }
}
