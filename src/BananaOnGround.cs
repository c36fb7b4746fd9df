/*
 * Arms a banana peel once its physics body stops, then uses it up on the first body collider whose
 * shadow overlaps it, playing the peel animation and making the creature slide. Start takes the
 * PhysicalSimulate two parents up and its Animator. Update enables the trigger box once that body
 * stops. OnTriggerEnter2D asks IsAttacked to compare shadow spans before applying the slide.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class BananaOnGround :MonoBehaviour
    {
        /// <summary>
        /// Set on the first hit that passes every check; together with the disabled collider, it
        /// makes the peel single-use.
        /// </summary>
        bool isHadUsed;
        bool isCanUsed;
        PhysicalSimulate physicalSimulate;
        Animator anim;

        void Start()
        {
            physicalSimulate = transform.parent.parent.GetComponent<PhysicalSimulate>();
            anim = physicalSimulate.GetComponent<Animator>();
        }

        void Update()
        {
            // Checked every frame until the body stops, so a peel still in flight cannot trip
            // anyone.
            if(!isCanUsed && physicalSimulate.IsStop())
            {
                isCanUsed = true;
                GetComponent<BoxCollider2D>().enabled = true;
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if(!isCanUsed)
            {
                return;
            }
            if (isHadUsed)
            {
                return;
            }
            if (other.tag.Equals("eBody_collider") || other.tag.Equals("mBody_collider"))
            {
                Transform targetTransform = other.transform.parent;
                if (IsAttacked(targetTransform))
                {
                    isHadUsed = true;
                    GetComponent<BoxCollider2D>().enabled = false;
                    anim.Play("banana_skin", 0, 0);

                    Creature cr = targetTransform.GetComponent<Creature>();
                    if (cr is Monster)//相关种类的怪物不会被降low
                    {
                        Monster mr = (Monster)cr;
                        // Exempt monsters return only after the peel is marked used and animated,
                        // so they still use it up without sliding.
                        if (mr.m_isBoss || (!mr.m_isCanFellDown) || (mr.m_isHardValueAddUp))
                        {
                            return;
                        }
                    }
                    

                    Vector3 slideDir = new Vector3(cr.moveHandler.offset_x, cr.moveHandler.offset_y, 0);
                    slideDir = Vector3.Normalize(slideDir);
                    // The slide offset is offset_x / 20, capped at 0.3: an offset_x of 4 gives
                    // 0.2, and 10 gives 0.5, which is cut to 0.3.
                    float offset = Mathf.Min(cr.moveHandler.offset_x / 20f, 0.3f);
                    cr.HardValueHandle(25, 0.1f, slideDir, offset, 10);
                    cr.moveHandler.needTurn = false;
                }
                
            }
        }

        bool IsAttacked(Transform other)
        {
            float self_y = physicalSimulate.transform.localPosition.y;
            // The peel's own shadow child is required here. The target's shadow below is optional:
            // without it, the target's transform y is used with a zero half height.
            Transform self_shadow = physicalSimulate.transform.FindChild("shadow");
            BoxCollider2D shadowCollider = self_shadow.GetComponent<BoxCollider2D>();
            float self_half = 0;
            if (shadowCollider != null)//使用shadow碰撞盒来进行修正
            {
                self_y = shadowCollider.bounds.center.y;
                self_half = shadowCollider.bounds.size.y / 2;
            }

            float other_y = other.position.y;
            Transform other_shadow = other.FindChild("shadow");
            float other_half = 0;
            if (other_shadow != null)
            {
                BoxCollider2D otherShadowCollider = other_shadow.GetComponent<BoxCollider2D>();
                if (otherShadowCollider != null)
                {
                    other_y = otherShadowCollider.bounds.center.y;
                    other_half = otherShadowCollider.bounds.size.y / 2;
                }
            }
            // Each span is center ± half: self 1.0 ± 0.1 covers 0.9 to 1.1 and other 1.3 ± 0.15
            // covers 1.15 to 1.45, so 1.1 < 1.15 counts as a miss.
            if (self_y + self_half < other_y - other_half || self_y - self_half > other_y + other_half)//Z轴不相交
            {
                return false;
            }
            return true;
        }

    }
}
