/*
 * Animated gas cloud that poisons creatures it overlaps. On trigger enter and on every
 * trigger-stay frame, a body collider tagged mBody_collider or eBody_collider is tested by
 * IsAttacked. If it passes, a DebuffPoinsoned is either taken from the debuff manager's cache and
 * attached with 3 seconds and 5 damage, or, when one is already a child, reset to those values. A
 * Hero that is hit also speaks the smell_dialog line for the current language.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class FartEffect : Effect_Animator
    {
        private BoxCollider2D damage_collider;
        public DictionaryOfGameLanguageAndString smell_dialog;

        protected override void Start()
        {
            base.Start();
            damage_collider = GetComponent<BoxCollider2D>();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if(other.tag.Equals("mBody_collider") || other.tag.Equals("eBody_collider"))
            {
                // The creature is read from the collider's parent, so body colliders are expected
                // as direct children of the Creature object.
                Creature creature = other.transform.parent.GetComponent<Creature>();
                if (IsAttacked(creature))
                {
                    if (null == other.transform.FindChild("DebuffPoinsoned"))
                    {
                        DebuffPoinsoned debuff = ddSystem.debuffMgr.getDebuffPoinsonedInCache();
                        debuff.duration_time = 3;
                        debuff.damage_value = 5;
                        debuff.transform.parent = other.transform;
                        debuff.transform.position = other.transform.parent.position;
                        debuff.gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObject debuffGo = other.transform.FindChild("DebuffPoinsoned").gameObject;
                        Debuff debuff = debuffGo.GetComponent<Debuff>();
                        debuff.damage_value = 5;
                        debuff.ResetDuration(3);
                    }

                    // On enter the Hero talks whether the poison was new or refreshed;
                    // OnTriggerStay2D talks only when it attaches a new debuff, so staying in the
                    // cloud doesn't repeat the line every frame.
                    if (creature is Hero)
                    {
                        creature.Talking(smell_dialog[GameSettingMgr.singleton.language]);
                    }
                }
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (other.tag.Equals("mBody_collider") || other.tag.Equals("eBody_collider"))
            {
                Creature creature = other.transform.parent.GetComponent<Creature>();
                if (IsAttacked(creature))
                {
                    // Looking for an existing child by name keeps one poison debuff per collider;
                    // contact that continues only resets it to 3 seconds.
                    if (null == other.transform.FindChild("DebuffPoinsoned"))
                    {
                        DebuffPoinsoned debuff = ddSystem.debuffMgr.getDebuffPoinsonedInCache();
                        debuff.duration_time = 3;
                        debuff.damage_value = 5;
                        debuff.transform.parent = other.transform;
                        debuff.transform.position = other.transform.parent.position;
                        debuff.gameObject.SetActive(true);

                        if (creature is Hero)
                        {
                            creature.Talking(smell_dialog[GameSettingMgr.singleton.language]);
                        }
                    }
                    else
                    {
                        GameObject debuffGo = other.transform.FindChild("DebuffPoinsoned").gameObject;
                        Debuff debuff = debuffGo.GetComponent<Debuff>();
                        debuff.damage_value = 5;
                        debuff.ResetDuration(3);
                    }
                }
            }
        }

        /// <summary>
        /// Narrows a trigger hit to a box. On y, this effect's position plus or minus 0.4 must
        /// overlap the target's span of BodySize.z centred on its position. On x, the target's
        /// front edge, its centre offset by half of BodySize.x times its getDir, must lie within
        /// the collider's x extents around a centre placed the collider's centre distance away on
        /// the side opposite this getDir.
        /// </summary>
        private bool IsAttacked(Creature other)
        {
            float attackbox_center_y = transform.position.y;
            float attackbox_center_to_effect_center = Math.Abs(transform.position.x - damage_collider.bounds.center.x);
            float attackbox_center_x = transform.position.x - this.getDir() * attackbox_center_to_effect_center;
            float attackbox_width = 0.4f;

            float target_y_center = other.transform.position.y;
            float target_x_center = other.transform.position.x;
            float target_height = other.BodySize.z;

            // Example: an effect at y = 1 gives the band 0.6..1.4, and a target at y = 1.5 with
            // BodySize.z 0.8 spans 1.1..1.9, so the two overlap and the x test decides.
            if (attackbox_center_y + attackbox_width < target_y_center - target_height / 2 ||
                attackbox_center_y - attackbox_width > target_y_center + target_height / 2)
            {
                return false;
            }
            float target_x_head = target_x_center + other.getDir() * other.BodySize.x / 2;
            if (target_x_head < attackbox_center_x - damage_collider.bounds.extents.x ||
                target_x_head > attackbox_center_x + damage_collider.bounds.extents.x)
            {
                return false;
            }
            return true;
        }
    }
}
