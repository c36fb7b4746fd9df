/*
 * A wide projectile that, each frame after the base Update, copies the vertical size of its shadow
 * collider's bounds into its DamageInfo's damage_width, so the damage width follows the collider's
 * current height.
 */
using UnityEngine;
using Solvenex;

namespace Solvenex
{
    public class Skill_ImpactWide : FlyingObj
    {
        DamageInfo damageInfo;
        BoxCollider2D shadow_boxCollider;

        protected override void Start()
        {
            base.Start();
            damageInfo = noumenon.GetComponentInChildren<DamageInfo>();
            shadow_boxCollider = transform.FindChild("shadow").GetComponent<BoxCollider2D>();
        }

        protected override void Update()
        {
            base.Update();
            damageInfo.damage_width = shadow_boxCollider.bounds.size.y;
        }

    }


}
