/*
 * Runs a monster that wanders with randomized movement patterns and attacks by rolling across the
 * field or by making three hops at its target. attack chooses one of two animations; once attack0
 * or attack1 passes 60% of its clip, it sets isRolling or isJumping, plays run and clears the move
 * pattern, and move then drives the offsets from those flags instead of the normal patterns. Each
 * mode ends by playing born, clearing doAttack and setting a random 4–5 second attack_timer.
 * collideWall reflects the roll direction on the axis that hit.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_Rollingmon : MonsterAI
    {
        /// <summary>
        /// Multipliers on MoveSpeed for rolling and hopping; jumping_height is the peak lift of the
        /// noumenon child and jumping_once_duration the seconds one hop takes.
        /// </summary>
        const float rolling_speed_factor = 7.5f;
        const float jumping_speed_factor = 5f;
        const float jumping_height = 2f;
        const float jumping_once_duration = 0.7f;

        /// <summary>
        /// Child lifted during hops; its starting local y is stored so the final landing can put it
        /// back exactly.
        /// </summary>
        Transform m_noumenon;

        float noumenon_height_origin;

        protected override void Start()
        {
            base.Start();
            m_noumenon = base.transform.FindChild("noumenon");
            noumenon_height_origin = m_noumenon.localPosition.y;
        }

        protected override void resetTarget()
        {
            base.resetTarget();

            // Targets are re-picked only in idle or move, so a roll or hop, which plays run, keeps
            // the target it started with.
            if (monsterAnim.isNotInState("idle") && monsterAnim.isNotInState("move"))
            {
            }
            else
            {
                if (null == attack_target)
                {
                    attack_target = MyAI.getFarthestTransform(ddSystem.stageCtrl.cur_stage.hero_layer, base.transform, 10f);
                }
                else
                {
                    attack_target = MyAI.getRandomTransformDiscovered(ddSystem.stageCtrl.cur_stage.hero_layer, base.transform, 20f);
                }
            }
        }

        /// <summary>
        /// rolling_timer counts down the roll's remaining seconds, jumping_times counts hops left,
        /// and jumping_once_timer counts up within the current hop.
        /// </summary>
        bool isRolling;
        Vector2 rolling_dir;
        float rolling_timer;
        bool isJumping;
        Vector2 jumping_dir;
        int jumping_times;
        float jumping_once_timer;

        void collideWall(DIR collide_dir)
        {
            // Left or right contact negates x and up or down contact negates y, so (0.6, 0.8)
            // hitting a right wall becomes (−0.6, 0.8).
            if (DIR.LEFT == collide_dir || DIR.RIGHT == collide_dir)
            {
                rolling_dir.x = -rolling_dir.x;
            }
            else if (DIR.UP == collide_dir || DIR.DOWN == collide_dir)
            {
                rolling_dir.y = -rolling_dir.y;
            }
        }

        protected override void move()
        {
            base.move();

            // Normal patterns start only while neither attack movement runs and no pattern is in
            // progress.
            if (!isRolling && !isJumping)
            {
                if (MonsterAI.MonsterMoveType.None == m_moveType)
                {
                    // Range(0, 10) yields 0..9, so 1 call in 10 rests; otherwise it backs away
                    // when closer than 4 and approaches when farther.
                    int rest = UnityEngine.Random.Range(0, 10);
                    if (0 == rest)
                    {
                        beginRest(UnityEngine.Random.Range(0.2f, 1.5f));
                    }
                    else if (dist_2_target < 4f)
                    {
                        beginMoveAwayForTarget(UnityEngine.Random.Range(2f, 5f),
                                                7f,
                                                UnityEngine.Random.Range(0f, 0.2f));
                    }
                    else
                    {
                        beginMoveToTargetYPrefered(UnityEngine.Random.Range(1f, 3f),
                                                   3,
                                                   3f);
                    }
                }

            }
            else if (isRolling)
            {
                Vector2 rolling = rolling_dir * rolling_speed_factor * monster.MoveSpeed;
                monster.moveHandler.offset_x = rolling.x;
                // Vertical speed gets an extra 1.66 factor; direction (0.6, 0.8) at MoveSpeed 1
                // gives offsets 4.5 and about 9.96.
                monster.moveHandler.offset_y = rolling.y * 1.66f;

                if (rolling.x * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }

                rolling_timer -= Time.deltaTime;

                if (rolling_timer < 0)
                {
                    isRolling = false;
                    monsterAnim.animator.Play("born");
                    doAttack = false;
                    attack_timer = UnityEngine.Random.Range(4f, 5f);
                }

                // While the target is more than 10 away horizontally, the roll is re-aimed
                // straight at it on every call.
                if (diff_x_abs > 10f)
                {
                    Vector2 new_dir = (Vector2)(attack_target.position - base.transform.position);
                    rolling_dir = new_dir.normalized;
                }
            }
            else if (isJumping)
            {
                // factor runs from 0 to 1 over one hop, so sin(factor·π) peaks at the middle; at
                // 0.35 of 0.7 seconds the lift is the full 2, and the child sits 0.1 below its
                // origin plus that lift throughout.
                float factor = jumping_once_timer / jumping_once_duration;
                float height = jumping_height * Mathf.Sin(factor * Mathf.PI);

                Vector3 p_pos = m_noumenon.localPosition;
                p_pos.y = noumenon_height_origin + height - 0.1f;
                m_noumenon.localPosition = p_pos;

                Vector2 jumping = jumping_dir * jumping_speed_factor * monster.MoveSpeed;
                monster.moveHandler.offset_x = jumping.x;
                monster.moveHandler.offset_y = jumping.y * 1.5f;

                if (jumping.x * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }

                jumping_once_timer += Time.deltaTime;

                // Starting from 3, the count ends three hops, with the second and third re-aimed
                // at the target before they begin.
                if (jumping_once_timer > jumping_once_duration)
                {
                    jumping_times--;
                    if (jumping_times > 0)
                    {
                        jumping_once_timer = 0;
                        Vector2 new_dir = (Vector2)(attack_target.position - base.transform.position);
                        // The size of x is raised to at least y, keeping its sign, before
                        // normalizing. For example, (-1, 3) becomes (-3, 3).
                        if (Mathf.Abs(new_dir.x) < new_dir.y)
                        {
                            new_dir.x = Mathf.Sign(new_dir.x) * new_dir.y;
                        }
                        jumping_dir = new_dir.normalized;
                    }
                    else
                    {
                        // The last landing restores the stored height, removing the −0.1 offset
                        // used while hopping.
                        Vector3 land_pos = m_noumenon.localPosition;
                        land_pos.y = noumenon_height_origin;
                        m_noumenon.localPosition = land_pos;

                        isJumping = false;
                        monsterAnim.animator.Play("born");
                        doAttack = false;
                        attack_timer = UnityEngine.Random.Range(4f, 5f);
                    }
                }

            }

        }

        protected override void attack()
        {
            base.attack();
            // An attack starts only when not already running, farther than 1 from the target and
            // allowed by isCanAtk; values 0..4 of Range(0, 10) pick attack0, so both attacks are
            // equally likely.
            if (monsterAnim.isNotInState("run") && doAttack && dist_2_target > 1f && monsterAnim.isCanAtk())
            {
                doAttack = false;
                turnToTarget();
                int atk = UnityEngine.Random.Range(0, 10);
                if (atk < 5)
                {
                    monsterAnim.attack0();
                }
                else
                {
                    monsterAnim.attack1();
                }
            }

            // Negating isNotInState tests that the animator is in attack0; past 60% of that clip
            // the roll starts.
            if (!monsterAnim.isNotInState("attack0"))
            {
                if (monsterAnim.cur_stateInfo.normalizedTime > 0.6f)
                {
                    isRolling = true;
                    monsterAnim.animator.Play("run");
                    m_moveType = MonsterAI.MonsterMoveType.None;

                    // The same x widening as in the hop re-aim, so (0.5, 2) becomes (2, 2) and
                    // normalizes to about (0.71, 0.71); Mathf.Sign gives 1 for 0, so a target
                    // straight above rolls rightward.
                    Vector2 new_dir = (Vector2)(attack_target.position - base.transform.position);
                    if (Mathf.Abs(new_dir.x) < new_dir.y)
                    {
                        new_dir.x = Mathf.Sign(new_dir.x) * new_dir.y;
                    }
                    rolling_dir = new_dir.normalized;
                    rolling_timer = UnityEngine.Random.Range(3f, 6f);

                }
            }
            else if (!monsterAnim.isNotInState("attack1"))
            {
                if (monsterAnim.cur_stateInfo.normalizedTime > 0.6f)
                {
                    isJumping = true;
                    monsterAnim.animator.Play("run");
                    m_moveType = MonsterAI.MonsterMoveType.None;

                    // The first hop aims straight at the target without the widening used for the
                    // later hops, and the roll lasts a random 3–6 seconds only in the other
                    // branch.
                    Vector2 new_dir = (Vector2)(attack_target.position - base.transform.position);
                    jumping_dir = new_dir.normalized;
                    jumping_times = 3;
                    jumping_once_timer = 0f;


                }
            }
        }

        // Unity 5.x New Network Framework Stuff
        void UNetVersion() { }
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
