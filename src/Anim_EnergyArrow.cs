/*
 * A penetrating arrow that pulls a named explosion effect from the effects manager in two cases:
 * when it hits an attack target, and when it strikes a wall on a blocking side. The effect is
 * turned to the arrow's facing and is given the arrow's tag and 1.2 times its damage, truncated to
 * int. The wall explosion sits on the arrow, while the hit explosion is shifted half a unit ahead.
 */
using UnityEngine;

namespace Solvenex
{
    //能量箭
    public class Anim_EnergyArrow : Anim_PenetratingArrow
    {
        public string explosion_name;       //爆炸对象

        protected override void collideWall(DIR collide_dir)
        {
            base.collideWall(collide_dir);

            if (null != animator)
            {
                // NIL and RIGHT always spawn an explosion, while UP and DOWN spawn one only when
                // the vertical speed points into that side. An UP contact while the arrow is
                // moving down does nothing here.
                if (collide_dir == DIR.NIL ||
                    collide_dir == DIR.RIGHT ||
                    (collide_dir == DIR.UP && speed_vec.y > 0) ||
                    (collide_dir == DIR.DOWN && speed_vec.y < 0))
                {
                    var explosion = ddSystem.effectsMgr.getEffectByName(explosion_name);
                    explosion.transform.position = transform.position;

                    //爆炸的方向
                    var ent = explosion.GetComponent<Entity>();
                    ent.changeDir(m_ent.getDir());

                    var arrow_atkobj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                    var exposion_atkobj = explosion.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
                    exposion_atkobj.tag = arrow_atkobj.tag;
                    // Damage 10 gives 12, and damage 7 gives 8 because 8.4 is truncated.
                    exposion_atkobj.damage = (int)(arrow_atkobj.damage * 1.2f);
                }
            }
        }

        protected override void attackCollided()
        {
            base.attackCollided();

            //生成爆炸特效
            var kaboom = ddSystem.effectsMgr.getEffectByName(explosion_name);
            var tran_pos = transform.position;
            // The offset follows the facing: direction 1 puts the explosion 0.5 to the right, and
            // -1 puts it 0.5 to the left.
            tran_pos.x += m_ent.getDir() * 0.5f;
            kaboom.transform.position = tran_pos;

            //爆炸的方向
            var ent = kaboom.GetComponent<Entity>();
            ent.changeDir(m_ent.getDir());

            var arrow_atkobj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            var kaboom_atkobj = kaboom.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            kaboom_atkobj.tag = arrow_atkobj.tag;
            kaboom_atkobj.damage = (int)(arrow_atkobj.damage * 1.2f);
        }
    }
}
