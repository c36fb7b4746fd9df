/*
 * Spider bullet that flies to a random point in a cone ahead of the shooter while its noumenon
 * sinks from start_height to the ground over fall_time. Start arms the child damage object with
 * the chosen debuff and fixes the landing point and both speeds. Update moves the bullet only in
 * the born or flying states and switches to "hit" near the ground. Hitting a target also plays
 * "hit"; side walls, or a top or bottom wall met while moving toward it, play "fall".
 */
using UnityEngine;
//===========================================================
//<T>蜘蛛之毒子弹类。</T>
//===========================================================
namespace Solvenex
{
    public class Anim_SpiderPoisonBullet_DevilSpider : FlyingObj
    {
        public float start_height;
        public float fall_time = 1f;
        /// <summary>
        /// The debuff applied on hit; a type outside the four handled cases leaves the damage
        /// object's debuff unchanged.
        /// </summary>
        public Debuff.DebuffType debuffType;

        public Vector2 center_offset;
        //子弹飞行落点的目标中心
        public float radius;
        //圆形中子弹飞行落点
        public float degree;
        //闭合范围<=360

        Vector3 to_pos;
        float fall_speed, move_speed;
        //===========================================================
        //<T>组件开始。</T>
        //===========================================================
        override protected void Start()
        {
            base.Start();
            Vector3 _noumenon = noumenon.localPosition;
            _noumenon.y = start_height;
            noumenon.localPosition = _noumenon;

            // The damage values come from the DamageInfo on the noumenon/damageObject child, so
            // that child must exist.
            DamageInfo di = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            Debuff.DebuffInfo dbi = null;
            switch (debuffType)
            {
                case Debuff.DebuffType.Burned:
                    // The debuff's first argument is a fifth of the hit damage plus one, so damage
                    // 20 gives 5.
                    dbi = Debuff.DebuffInfo.getBurnedInstance(di.damage / 5 + 1, 4, 1);
                    break;
                case Debuff.DebuffType.Electrical:
                    dbi = Debuff.DebuffInfo.getElectricalInstance(di.damage / 5 + 1, 2, 0.2f);
                    break;
                case Debuff.DebuffType.Freezing:
                    dbi = Debuff.DebuffInfo.getFreezingInstance(di.damage / 5 + 1, 5, 2);
                    break;
                case Debuff.DebuffType.Poisoned:
                    dbi = Debuff.DebuffInfo.getPoisonedInstance(di.damage / 5 + 1, 4, 1);
                    break;
            }
            if (dbi != null)
            {
                di.debuff_obj = dbi;

            }

            // Facing direction, used as a sign: it mirrors the x offset and the cone.
            int dir = GetComponent<Entity>().getDir();
            Vector3 center_pos = transform.position;
            center_pos.x += dir * center_offset.x;
            center_pos.y += center_offset.y;
            // Random angle within ±degree of the facing direction; facing left adds 180, so for
            // example 30 becomes 210 degrees.
            float degree_ = Random.Range(-degree, degree);
            if (dir < 0) degree_ += 180;
            degree_ *= Mathf.Deg2Rad;
            // The distance from the center is uniform in [0, radius].
            float radius_ = Random.Range(0, radius);
            center_pos.x += Mathf.Cos(degree_) * radius_;
            center_pos.y += Mathf.Sin(degree_) * radius_;

            to_pos = center_pos;
            // Both speeds are set so that the bullet covers the ground distance and drops its
            // whole height in fall_time; start_height 2 with fall_time 1 sinks 2 units per second.
            move_speed = MyMath.Distance(to_pos, transform.position) / fall_time;
            fall_speed = start_height / fall_time;
        }
        //===========================================================
        //<T>组件更新。</T>
        //===========================================================
        override protected void Update()
        {
            base.Update();

            // The bullet moves only while in the born or flying state; after "hit" it stays in
            // place.
            AnimatorStateInfo _cur_anim = animator.GetCurrentAnimatorStateInfo(0);
            if (_cur_anim.fullPathHash == Animator.StringToHash("Base Layer.flying") ||
                _cur_anim.fullPathHash == Animator.StringToHash("Base Layer.born"))
            {
                Vector2 detla = to_pos - transform.position;
                detla = detla.normalized * move_speed * Time.deltaTime;
                Vector3 local_pos = transform.localPosition;
                local_pos.x += detla.x;
                local_pos.y += detla.y;
                transform.localPosition = local_pos;

                float detla_y = fall_speed * Time.deltaTime;
                Vector3 npos = noumenon.localPosition;
                npos.y -= detla_y;
                noumenon.localPosition = npos;

                // Play is called again each frame until the state leaves born or flying.
                if (npos.y < 0.2)
                {
                    animator.Play("hit");
                }
            }
        }
        //===========================================================
        //<T>子弹碰到攻击的目标。</T>
        //===========================================================
        override protected void attackCollided()
        {
            base.attackCollided();
            if (null != animator)
                animator.CrossFade("hit", 0.1f);
        }
        //===========================================================
        //<T>子弹飞过程中撞墙壁</T>
        //===========================================================
        override protected void collideWall(DIR collide_dir)
        {
            base.collideWall(collide_dir);
            // Side walls always stop the bullet; a top or bottom wall stops it only when
            // speed_vec.y is moving toward that wall. In every other case the inherited isHit flag
            // is cleared so the bullet keeps flying.
            if (null != animator &&
                (collide_dir == DIR.LEFT || collide_dir == DIR.RIGHT ||
                (collide_dir == DIR.UP && speed_vec.y > 0 || collide_dir == DIR.DOWN && speed_vec.y < 0)))
            {
                animator.CrossFade("fall", 0.1f);
            }
            else
                isHit = false;
        }
    }
}
