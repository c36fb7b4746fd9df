/*
 * Drives a bat monster on top of the shared MonsterAI loop. The bat stays unactivated until the
 * horizontal gap to its target drops under 6, then plays born. After that it circles its target,
 * lunges with a dash attack and retreats around the far side. Death has two phases: bat_die marks
 * the bat dead and starts the knocked-down animation, and UpdateKnockDown pushes it along a
 * decaying knockback until the animation is 90% done, then calls monster.die. CreatureBeAttacked
 * supplies the knockback direction. Serialization only forwards to the base class.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Bat : MonsterAI
    {
        /// <summary>
        /// Set on the first frame the horizontal gap drops under 6, so born plays only once.
        /// </summary>
        bool isBorn = false;
        /// <summary>
        /// True from bat_die until the knockdown finishes. It is cleared before monster.die so
        /// death is triggered only once.
        /// </summary>
        bool isDied = false;
        /// <summary>
        /// Sign of the knockback along x, last written by CreatureBeAttacked. Starts at 1.
        /// </summary>
        int beAttacked_dir = 1;

        protected override void Start()
        {
            base.Start();
            // The bat starts unactivated; move switches it to born later.
            monsterAnim.unactivated();
            attack_rate = 2;
        }
        protected override void Update()
        {
            if (isServer)
            {
                // While dying, the server advances the knockback and the death check every frame,
                // in addition to the call at the end of move.
                if (isDied)
                {
                    UpdateKnockDown();
                }
            }

            base.Update();
        }
        protected override void resetTarget()
        {
            base.resetTarget();
            // The nearest active, living hero within 12 units, or null if there is none.
            attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 12);
        }

        protected override void move()
        {
            base.move();

            if (!isBorn && diff_x_abs < 6)
            {
                isBorn = true;
                monsterAnim.born();
            }

            // When no movement is running, start circling on the bat's current side of the target.
            if (m_moveType == MonsterMoveType.None)
            {
                beginMoveAroundForTargetOneSideAnotherWay(4, 2.7f, 0.12f);
            }
            // If the current path is blocked, switch to circling around the opposite side.
            if (monster.moveHandler.isBlock())
            {
                beginMoveAroundForTargetAnotherSide(3, 2.7f, 0.2f);
            }
            UpdateKnockDown();
        }
        /// <summary>
        /// Acts only while the knocked-down animation plays. The x offset follows a cosine that
        /// falls from full speed to zero: 10*beAttacked_dir at normalizedTime 0, about 7.07 at 0.5,
        /// and 0 at 1. The curve's y is always 0, so the vertical offset is cleared as well.
        /// </summary>
        void UpdateKnockDown()
        {
            if (!monsterAnim.isBeKnockedDown()) { return; }
            float normallizedTime = monsterAnim.cur_stateInfo.normalizedTime;
            Vector3 dir = MyAI.dashX_cos_0_0x5pi(beAttacked_dir, 10, normallizedTime);

            monster.moveHandler.offset_x = dir.x;
            monster.moveHandler.offset_y = dir.y;
            // After 90% of the knockdown a dying bat is removed. isDied is reset first so this
            // branch never repeats.
            if (isDied && normallizedTime > 0.9f)
            {
                isDied = false;
                monster.die();
            }
        }

        protected override void attack()
        {
            base.attack();
            // Attacks only within 3 units, with a vertical gap under 0.25, and when the base class
            // allows it. It then turns if the target is behind and replaces the current movement
            // with a retreat around the far side.
            if (dist_2_target < 3 && diff_y_abs < 0.25f && doAttack)
            {
                doAttack = false;
                monsterAnim.attack0();
                // diff_x and the facing have opposite signs when the target is behind the bat.
                if (diff_x * monster.getDir() < 0) { monster.moveHandler.needTurn = true; }
                m_moveType = MonsterMoveType.None;
                beginMoveAroundForTargetAnotherSide(3, 4, 0.12f);
            }
            if (monsterAnim.isAttacking())
            {
                float normallizedTime = monsterAnim.cur_stateInfo.normalizedTime;
                // The lunge covers 35% to 85% of the attack animation. norm maps that span to
                // 0..1, so the x offset in the facing direction rises from 0 to 15 at
                // normalizedTime 0.6 and falls back to 0.
                if (normallizedTime > 0.35f && normallizedTime < 0.85f)
                {
                    float norm = (normallizedTime - 0.35f) / 0.5f;//0 1
                    int dir = monster.getDir();
                    Vector3 move_dir = MyAI.dashX_sin_0_pi(dir, 15, norm);
                    monster.moveHandler.offset_x = move_dir.x;
                }
            }

        }

        /// <summary>
        /// Records the hit direction used by the next knockback.
        /// </summary>
        private void CreatureBeAttacked(int dir)
        {
            beAttacked_dir = dir;
        }

        /// <summary>
        /// Starts the dying phase without removing the bat; UpdateKnockDown finishes it.
        /// </summary>
        public void bat_die()
        {
            isDied = true;
            monsterAnim.beKnockedDown();
            monsterAnim.SetParament("IsDead", (int)MonsterAnimKind.k_MonsterDied);
        }

        private void UNetVersion()
        {
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            //两个类里都写是因为如果N个类都有序列化方法，只调用自己的序列化无法执行他类的序列化方法
            bool ret=base.OnSerialize(writer, forceAll);//this call  MonsterAI' base.OnSerialize
            return ret;
        }
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
