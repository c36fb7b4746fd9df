/*
 * A normal arrow that attaches a debuff chosen in the inspector to its damage object at Start, and
 * drives two particle systems. The flight trail plays from Start. Both an attack hit and any wall
 * contact stop the trail and play the impact burst. When the arrow drops into its fall, the trail
 * is stopped after a short delay instead.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{
    //附魔箭
    public class Anim_ImbueArrow : Anim_NormalArrow
    {
        public Debuff.DebuffType debuffType;
        public ParticleSystem fly_ps;                   //飞行特效
        public ParticleSystem hit_ps;                   //碰撞特效

        protected override void Start()
        {
            base.Start();

            //增加附魔
            var atkobj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            Debuff.DebuffInfo debuff = null;
            //根据不同armorType设置不同特效，造成debuff效果
            switch (debuffType)
            {
                case Debuff.DebuffType.Burned:
                    // The strength is damage / 5 + 1 using integer division, so damage 9 gives 2,
                    // and any damage below 5 gives 1.
                    debuff = Debuff.DebuffInfo.getBurnedInstance((atkobj.damage / 5) + 1, 4.0f, 1.0f);
                    break;
                case Debuff.DebuffType.Electrical:
                    debuff = Debuff.DebuffInfo.getElectricalInstance((atkobj.damage / 5) + 1, 2.0f, 0.2f);
                    break;
                case Debuff.DebuffType.Freezing:
                    debuff = Debuff.DebuffInfo.getFreezingInstance((atkobj.damage / 5) + 1, 5.0f, 2.0f);
                    break;
                case Debuff.DebuffType.Poisoned:
                    debuff = Debuff.DebuffInfo.getPoisonedInstance((atkobj.damage / 5) + 1, 4.0f, 1.0f);
                    break;
            }
            if (debuff != null)
            {
                atkobj.debuff_obj = debuff;
            }

            if (fly_ps != null)
            {
                fly_ps.gameObject.SetActive(true);
                fly_ps.Clear();
                fly_ps.Play();
            }   
            // Activated and cleared but left stopped until an impact plays it.
            if (hit_ps != null)
            {
                hit_ps.gameObject.SetActive(true);
                hit_ps.Clear();
            }
        }

        protected override void attackCollided()
        {
            base.attackCollided();

            //箭矢碰撞关闭飞行特效并开启碰撞特效
            if (fly_ps != null)
            {
                fly_ps.Stop();
            }
            if (hit_ps != null)
            {
                hit_ps.Play();
            }
        }

        protected override void collideWall(DIR collide_dir)
        {
            base.collideWall(collide_dir);

            //箭矢碰撞关闭飞行特效并开启碰撞特效
            if (fly_ps != null)
            {
                // This runs for every wall side, including the sides the base class treats as
                // non-blocking.
                fly_ps.Stop();
            }
            if (hit_ps != null)
            {
                hit_ps.Play();
            }
        }

        protected override void arrowFall()
        {
            base.arrowFall();
            if (fly_ps != null)
            {
                // The coroutine stops the trail 0.2 s later, so the trail keeps emitting while the
                // fall begins.
                StartCoroutine(stopFlyPs());
            }
        }

        IEnumerator stopFlyPs()
        {
            yield return new WaitForSeconds(0.2f);
            // Checked again after the wait, because the particle system may have been destroyed in
            // the meantime.
            if (fly_ps != null)
            {
                fly_ps.Stop();
            }
        }
    }
}
