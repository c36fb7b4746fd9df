/*
 * Steers a monster that roams around its target and lunges forward in three bursts during its
 * attack animation. resetTarget picks the target, move picks a destination near it every three
 * seconds and walks toward it, and attack starts the animation once the target is in range and in
 * front, then turns the clip's normalized time into a dash offset each frame. Both move and attack
 * write monster.moveHandler.offset_x and offset_y.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_Ostricock : MonsterAI
    {
        protected override void Start()
        {
            base.Start();
            attack_rate = 2f;
        }
        protected override void resetTarget()
        {
            base.resetTarget();
            // With no target the search radius is 10 with a vertical limit of 3; once a target is
            // held the radius widens to 12 and no vertical limit argument is passed.
            if (attack_target == null)
            {
                attack_target = MyAI.getNearesTransformLimitY(hero_layer.transform, base.transform, 10f, 3f); ;
            }
            else
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, base.transform, 12f);
            }
        }
        /// <summary>
        /// Seconds until a new to_pos is picked; because it starts at 0, the first move call picks
        /// a point at once.
        /// </summary>
        float move_ai_timer;
        Vector3 to_pos;
        protected override void move()
        {
            base.move();
            
            move_ai_timer -= Time.deltaTime;

            if (move_ai_timer < 0)
            {
                move_ai_timer = 3f;
                to_pos = MyAI.getAroundForTarget(attack_target, base.transform, 5f, 0.1f);
            }


            // Arriving within 0.3 of the point, or the point ending up more than 7 from the
            // target, zeroes the timer, so a new point is picked on the next call instead of after
            // the full 3 seconds.
            if (MyMath.Distance(to_pos, base.transform.localPosition) < 0.3f)
            {
                move_ai_timer = 0f;
            }
            if (MyMath.Distance(to_pos, attack_target.localPosition) > 7f)
            {
                move_ai_timer = 0f;
            }

            bool move_3 = monsterAnim.move();
            if (move_3)
            {
                Vector3 move_pos = Vector3.zero;

                move_pos = to_pos - base.transform.localPosition;


                // Normalizing makes the speed equal MoveSpeed at any distance; a gap of (3, 4)
                // becomes (0.6, 0.8) times MoveSpeed.
                move_pos = move_pos.normalized * monster.MoveSpeed;
                monster.moveHandler.offset_x = move_pos.x;
                monster.moveHandler.offset_y = move_pos.y;

                // A negative product means travel opposes the facing from getDir(), so a turn is
                // requested.
                if (move_pos.x * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }
            }
        }

        protected override void attack()
        {
            base.attack();
            // The product with getDir() is positive only when the target lies on the side the
            // monster faces; clearing doAttack lets the animation start once per grant.
            if (dist_2_target < monster.AttackDis && diff_x * monster.getDir() > 0 && doAttack)
            {
                doAttack = false;
                monsterAnim.attack0();
            }

            if (monsterAnim.isAttacking())
            {
                AnimatorStateInfo stateinfo = monsterAnim.animator.GetCurrentAnimatorStateInfo(0);
                float attack_normalizedTime = stateinfo.normalizedTime;

                float atk_factor = 0;
                // Three lunge windows, 0.05–0.25, 0.3–0.5 and 0.55–0.77, each ramp atk_factor from
                // 0 to 1, and between them it stays 0. For example, time 0.4 gives (0.4 − 0.3) /
                // 0.2 = 0.5.
                if (attack_normalizedTime >     0.05f && attack_normalizedTime < 0.25f)
                {
                    atk_factor = (attack_normalizedTime - 0.05f) / 0.2f;
                }
                else if (attack_normalizedTime > 0.3f && attack_normalizedTime < 0.5f)
                {
                    atk_factor = (attack_normalizedTime - 0.3f) / 0.2f;
                }
                else if(attack_normalizedTime > 0.55f && attack_normalizedTime < 0.77f) 
                {
                    atk_factor = (attack_normalizedTime - 0.55f) / 0.22f;
                }

                int dir = monster.getDir();
                Vector3 dash_0_pi = MyAI.dashX_sin_0_pi(dir, 5f, atk_factor);
                monster.moveHandler.offset_x = dash_0_pi.x;
                monster.moveHandler.offset_y = dash_0_pi.y;
            }
        }
        // Unity 5.x New Network Framework Stuff
        void UNetVersion() { }
        /// <summary>
        /// Adds no data of its own; since retVal stays false, the result is whatever the base class
        /// returns.
        /// </summary>
        public override bool OnSerialize(UnityEngine.Networking.NetworkWriter writer, bool forceAll)
        {
            bool retVal = false;
            bool baseRetVal = base.OnSerialize(writer, forceAll);
            return retVal || baseRetVal;
        }
        public override void OnDeserialize(UnityEngine.Networking.NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
