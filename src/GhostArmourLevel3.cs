/*
 * Runs a summoned guardian on the server that takes its stats from a fraction of its owner's,
 * chases and attacks the nearest monster, and returns to the owner when it has no target. Update
 * checks server activity and liveness, then lets the base Update run before Attack. Attack reads
 * diff and dist_to_target, which Move refreshes. Move picks one of three movement modes held in
 * m_moveType: normal approach, a timed unstick routine after being blocked, or a timed side-step
 * around the target between attacks. All animation gating reads layer 0 state hashes through
 * UpdateCurrentStateInfo.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    /// <summary>
    /// 高级鬼灵盔甲
    /// </summary>
    public class GhostArmourLevel3 : GhostArmourBase
    {
        /// <summary>                                                                           
        /// 伤害占主人攻击百分比
        /// </summary>
        public int attack_percent_of_owner = 70;          
        /// <summary>                                                                           
        /// hp占主人hp百分比
        /// </summary>
        public int hp_percent_of_owner = 70;            
        /// <summary>                                                                           
        /// 防御占主人防御百分比
        /// </summary>
        public int defence_percent_of_owner = 70;
        /// <summary>
        /// 复位时血量增加比例
        /// add_value / maxHP
        /// </summary>
        public int hp_add_percent = 30;
        /// <summary>
        /// Distance below which an attack can start; dist_to_target is compared against it.
        /// </summary>
        public float attack_dist = 1.2f;
        /// <summary>
        /// Seconds between attacks; attack_timer is reset to this after each attack attempt.
        /// </summary>
        public float attack_rate = 1.5f;

        /// <summary>
        /// Counts down each frame in Attack; an attack is only considered once it drops below zero.
        /// </summary>
        protected float attack_timer;
        /// <summary>
        /// Cached layer 0 state; refreshed by UpdateCurrentStateInfo before every state check so
        /// the checks never read a stale frame.
        /// </summary>
        protected AnimatorStateInfo cur_stateInfo;
        /// <summary>
        /// Vector from this object to to_pos in local space, written by Move; its x sign decides
        /// whether to turn.
        /// </summary>
        protected Vector3 diff;
        protected float dist_to_target;
        /// <summary>
        /// The transform currently being approached: the target, or the owner when there is none.
        /// beginBlockMove and UpdateBlockMove steer relative to it.
        /// </summary>
        protected Transform move_target;

        // 移动类型
        protected enum MonsterMoveType
        {
            /// <summary>
            /// Timed unstick routine started when moveHandler reports a block.
            /// </summary>
            BlockMove,
            /// <summary>
            /// Straight approach using the Y-preferred step; every other mode falls back to this.
            /// </summary>
            Normal,
            MoveAroundForTargetOneSideAnotherWay    // 以一定的角度移动，通常离目标近点
        }
        /// <summary>
        /// Current movement mode; each non-normal mode resets itself to Normal when its timer runs
        /// out or its goal is reached.
        /// </summary>
        protected MonsterMoveType m_moveType = MonsterMoveType.Normal;

        protected override void Start()
        {
            base.Start();
            // Reparents under the stage's hero layer, so localPosition comparisons in Move share a
            // space with owner and target positions.
            transform.parent = ddSystem.stageCtrl.cur_stage.hero_layer;

            cur_stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            // Move stops and idles once closer than this; an attack needs a distance below
            // attack_dist (1.2 by default).
            min_dist_to_target = 1f;

            DamageInfo damageInfo = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            // Damage is a truncated share of the owner's attack, e.g. 70 percent of 33 is 23.1,
            // stored as 23.
            damageInfo.damage = (int)((attack_percent_of_owner / 100f) * owner.propertiesInspector.attack);
        }

        public override void born()
        {
            base.born();
            // Integer math truncates: owner maxHp 155 gives 70 * 155 / 100 = 108.
            propertiesInspector.maxHp = hp_percent_of_owner * owner.propertiesInspector.maxHp / 100;
            propertiesInspector.defence = defence_percent_of_owner * owner.propertiesInspector.defence / 100;
            // Starts at full health after the derived maxHp is set; order matters because
            // CurrentHp is assigned from it.
            propertiesInspector.CurrentHp = propertiesInspector.maxHp;

            if (owner != null && owner.isLocalPlayer)
            {
                ddSystem.achievementMgr.GainAchievement(AchievementType.Ghost_Guardian);
            }
        }

        protected override void ResetTarget()
        {
            // Picks the nearest transform under monster_layer, passing 8 as the distance argument;
            // the result may be null, which Attack and Move handle.
            target = MyAI.getNearestTransform(monster_layer.transform, transform, 8f);
        }

        [ServerCallback]
        protected override void Update()
        {
            // Runs only on the server, so all AI steering and attack decisions happen there.
            if (!NetworkServer.active) { return; }
            if (!isAlive) { return; }

            base.Update();

            // No AI action while the birth animation is playing.
            if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.born"))
            {
                return;
            }

            Attack();
        }

        void Attack()
        {
            if (target == null)
            {
                return;
            }

            attack_timer -= Time.deltaTime;
            if (attack_timer < 0f)
            {
                // With the timer expired, nothing happens until the target is within attack_dist
                // and the animator is in idle, move or run.
                if (dist_to_target < attack_dist && IsCanAtk())
                {
                    // The timer resets even if DoAttack starts nothing, as when in run or
                    // mid-transition.
                    attack_timer = attack_rate;
                    DoAttack();

                    // Cancels any unstick or side-step routine so movement restarts cleanly after
                    // the attack.
                    m_moveType = MonsterMoveType.Normal;

                    // getDir and diff.x having opposite signs means the target lies behind the
                    // facing direction.
                    if (getDir() * diff.x < 0f)
                    {
                        moveHandler.needTurn = true;
                    }
                }
            }
            else    // 随机游走
            {
                // IsCanMove also crossfades idle or run into move, so this check starts the move
                // animation.
                if (IsCanMove())
                {
                    // Between attacks, starts a 4 second side-step to a point 1.2 to 3 units from
                    // the target, with 0.12 as the angle argument; it does nothing if one is
                    // already running.
                    beginMoveAroundForTargetOneSideAnotherWay(4f, UnityEngine.Random.Range(1.2f, 3f), 0.12f);
                }
            }
        }



        protected override void Move()
        {
            if (target == null)
            {
                // With no target, the guardian follows its owner instead.
                to_pos = owner.transform.localPosition;
                move_target = owner.transform;
            }
            else
            {
                to_pos = target.transform.localPosition;
                move_target = target;
            }

            diff = to_pos - transform.localPosition;
            // dist_to_target and diff are shared with Attack and the mode updates, so they must be
            // set before those run.
            dist_to_target = MyMath.Distance(to_pos, transform.localPosition);

            // 攻击时不移动
            if (!IsAttacking())
            {
                if(m_moveType == MonsterMoveType.Normal)
                {
                    MoveToTargetYPredered();
                }
                else if(m_moveType == MonsterMoveType.BlockMove)
                {
                    UpdateBlockMove();
                }
                else if(m_moveType == MonsterMoveType.MoveAroundForTargetOneSideAnotherWay)
                {
                    // The side-step is computed around the target, so losing the target drops back
                    // to normal approach.
                    if(target == null)
                    {
                        m_moveType = MonsterMoveType.Normal;
                    }
                    else
                    {
                        UpdateMoveAroundForTargetOneSideAnotherWay();
                    }
                }

                // 卡住
                if (moveHandler.isBlock())
                {
                    beginBlockMove(2f);
                }
            }
        }

        void MoveToTargetYPredered()
        {
            //不再接近时停止
            if (dist_to_target < min_dist_to_target)
            {
                // Within min_dist_to_target the guardian stops; Idle only crossfades from move or
                // run.
                Idle();
                return;
            }

            bool _bCanMove = IsCanMove();
            if (_bCanMove)
            {
                // normal move
                Vector2 moveOffset = MyAI.moveToTargetYPreferred(to_pos, transform.position, speed, 30);
                moveHandler.offset_x = moveOffset.x;
                moveHandler.offset_y = moveOffset.y;

                if (getDir() * diff.x < 0f)
                {
                    moveHandler.needTurn = true;
                }
            }
        }

        protected void beginBlockMove(float time)
        {
            // Needs move_target from Move; without it there is no direction to escape toward.
            if (move_target == null)
                return;
            if (m_moveType == MonsterMoveType.BlockMove)
            {
                return;
            }

            blockMove_timer = time;
            m_moveType = MonsterMoveType.BlockMove;
            // The target's direction is captured once here and held for the whole routine, even if
            // the target moves.
            if (move_target.position.y > transform.position.y)
            {
                blockMove_target_dir_in_y = DIR.UP;
            }
            else
            {
                blockMove_target_dir_in_y = DIR.DOWN;
            }

            if (move_target.position.x > transform.position.x)
            {
                blockMove_target_dir_in_x = DIR.RIGHT;
            }
            else
            {
                blockMove_target_dir_in_x = DIR.LEFT;
            }
        }

        /// <summary>
        /// Remaining seconds of the unstick routine.
        /// </summary>
        float blockMove_timer;
        /// <summary>
        /// Current escape velocity, recomputed every 0.5 seconds and reused between recomputes.
        /// </summary>
        Vector2 blockMove_moveDiff;
        DIR blockMove_target_dir_in_y;
        DIR blockMove_target_dir_in_x;
        /// <summary>
        /// Counts down to the next recompute of blockMove_moveDiff.
        /// </summary>
        float blockMove_moveDiffTimer;
        void UpdateBlockMove()
        {
            blockMove_timer -= Time.deltaTime;
            if (blockMove_timer < 0f)
            {
                // Expiry only switches the mode; this frame's movement still runs below.
                m_moveType = MonsterMoveType.Normal;
            }

            bool _bCanMove = IsCanMove();
            if (!_bCanMove)
            {
                return;
            }
            blockMove_moveDiffTimer -= Time.deltaTime;
            Vector3 targetPos = move_target.position;
            float distToTarget = MyMath.Distance(targetPos, transform.position);
            // 正常移动
            if (blockMove_moveDiffTimer < 0f)
            {
                // Starts at zero, so the first frame of a block routine computes a direction
                // immediately.
                blockMove_moveDiffTimer = 0.5f;
                blockMove_moveDiff = Vector2.zero;
                // 如果面前可以走，则直接走。
                if ((!moveHandler.canLeft && getDir() > 0) || (!moveHandler.canRight && getDir() < 0))
                {
                    blockMove_moveDiff.x = move_target.position.x - transform.position.x;
                    blockMove_moveDiff.y = move_target.position.y - transform.position.y;
                }
                else
                {
                    // Blocked horizontally: move vertically toward the recorded side of the
                    // target.
                    if (!moveHandler.canLeft || !moveHandler.canRight)
                    {
                        if (blockMove_target_dir_in_y == DIR.UP)
                        {
                            blockMove_moveDiff.y = 1f;
                        }
                        else
                        {
                            blockMove_moveDiff.y = -1f;
                        }
                    }
                    else if (!moveHandler.canUp || !moveHandler.canDown)
                    {
                        if (blockMove_target_dir_in_x == DIR.RIGHT)
                        {
                            blockMove_moveDiff.x = 1f;
                        }
                        else
                        {
                            blockMove_moveDiff.x = -1f;
                        }
                        if (moveHandler.canUp)
                            blockMove_moveDiff.y += 0.1f;
                        if (moveHandler.canDown)
                            blockMove_moveDiff.y -= 0.1f;
                    }
                    else
                    {
                        blockMove_moveDiff.x = move_target.position.x - transform.position.x;
                        blockMove_moveDiff.y = move_target.position.y - transform.position.y;
                        // Not blocked anywhere and within 0.8 of the target: the routine ends
                        // early.
                        if (distToTarget < 0.8f)
                        {
                            m_moveType = MonsterMoveType.Normal;
                        }
                    }
                }
                // Vertical motion is tripled before normalizing, e.g. (1, 0.1) becomes (1, 0.3),
                // about (0.958, 0.287) after normalizing, then scaled by MoveSpeed.
                blockMove_moveDiff.y = blockMove_moveDiff.y * 3f;
                blockMove_moveDiff = blockMove_moveDiff.normalized * MoveSpeed;
            }

            // normal move
            moveHandler.offset_x = blockMove_moveDiff.x;
            moveHandler.offset_y = blockMove_moveDiff.y;

            // Facing follows diff from Move, the target's side, not the escape direction.
            if (diff.x * getDir() < 0f)
            {
                moveHandler.needTurn = true;
            }
        }

        /// <summary>
        /// Remaining seconds of the side-step.
        /// </summary>
        float MoveAroundForTargetOneSideAnotherWay_timer;
        /// <summary>
        /// World position chosen once when the side-step starts; the guardian walks toward it until
        /// it arrives or time runs out.
        /// </summary>
        Vector3 MoveAroundForTargetOneSideAnotherWay_toPos;
        protected void beginMoveAroundForTargetOneSideAnotherWay(float time, float away_dist, float angle)
        {
            // Guard keeps the chosen point stable; otherwise Attack would pick a new one every
            // frame while the timer runs.
            if (m_moveType == MonsterMoveType.MoveAroundForTargetOneSideAnotherWay)
            {
                return;
            }
            m_moveType = MonsterMoveType.MoveAroundForTargetOneSideAnotherWay;
            MoveAroundForTargetOneSideAnotherWay_timer = time;

            // Requires a non-null target; Attack only calls this after its target null check.
            MoveAroundForTargetOneSideAnotherWay_toPos = MyAI.getAroundForTargetOneSideAnotherWay(target, transform, away_dist, angle);
        }

        void UpdateMoveAroundForTargetOneSideAnotherWay()
        {
            MoveAroundForTargetOneSideAnotherWay_timer -= Time.deltaTime;
            if (MoveAroundForTargetOneSideAnotherWay_timer < 0f)
            {
                m_moveType = MonsterMoveType.Normal;
            }

            bool _bCanMove = IsCanMove();
            if (!_bCanMove)
            {
                return;
            }

            Vector2 moveDir = Vector2.zero;
            moveDir.x = MoveAroundForTargetOneSideAnotherWay_toPos.x - transform.position.x;
            moveDir.y = MoveAroundForTargetOneSideAnotherWay_toPos.y - transform.position.y;
            // Moves at full speed toward the fixed point regardless of distance.
            moveDir = moveDir.normalized * speed;

            // normal move
            moveHandler.offset_x = moveDir.x;
            moveHandler.offset_y = moveDir.y;

            // Keeps facing the target while side-stepping, using diff from Move.
            if (diff.x * getDir() < 0f)
            {
                moveHandler.needTurn = true;
            }

            // Arriving within 0.2 of the point ends the side-step before its timer.
            if(MyMath.Distance(MoveAroundForTargetOneSideAnotherWay_toPos, transform.position) < 0.2f)
            {
                m_moveType = MonsterMoveType.Normal;
            }
        }


        /// <summary>
        /// 进入下一密室的处理
        /// </summary>
        protected override void NewStage()
        {
            // Stats are recomputed from the owner's current values, since the owner may have
            // changed since born.
            base.NewStage();

            DamageInfo damageInfo = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            damageInfo.damage = (int)((attack_percent_of_owner / 100f) * owner.propertiesInspector.attack);
            propertiesInspector.maxHp = hp_percent_of_owner * owner.propertiesInspector.maxHp / 100;
            propertiesInspector.defence = defence_percent_of_owner * owner.propertiesInspector.defence / 100;

            if (isAlive)
            {
                // Adds a share of the new maxHp; integer math, e.g. maxHp 200 and 30 percent gives
                // 60.
                this.propertiesInspector.CurrentHp += Mathf.CeilToInt(this.propertiesInspector.maxHp * this.hp_add_percent / 100);
            }
            else
            {
                // A dead guardian is revived on stage change, with 30 percent health instead of a
                // top-up.
                this.NetworkisAlive = true;
                this.propertiesInspector.CurrentHp = Mathf.CeilToInt(this.propertiesInspector.maxHp * this.hp_add_percent / 100);
            }
        }

        protected bool IsAttacking()
        {
            UpdateCurrentStateInfo();
            // Attack and skill states; Move does not steer while any of these play.
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack0") ||
                cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack1") ||
                cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack2") ||
                cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.skill"))
            {
                return true;
            }
            return false;
        }

        protected bool IsCanMove()
        {
            UpdateCurrentStateInfo();
            // No movement while crossfading, so a pending transition is not overridden.
            if (animator.IsInTransition(0))
            {
                return false;
            }

            // Idle and run are switched to move here, so the move state is the one used while
            // steering.
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
                cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                animator.CrossFade("move", 0.1f);
                return true;
            }
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
            {
                return true;
            }

            return false;
        }

        protected bool IsCanAtk()
        {
            UpdateCurrentStateInfo();
            // Attack may begin from idle, move or run; DoAttack itself only starts from idle or
            // move.
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
                cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move") ||
                cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                return true;
            }

            return false;
        }

        void Idle()
        {
            UpdateCurrentStateInfo();
            // Skips during a transition so a crossfade in progress is not replaced.
            if (animator.IsInTransition(0))
            {
                return;
            }

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move") ||
                cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                animator.CrossFade("idle", 0.1f);
            }
        }

        void DoAttack()
        {
            UpdateCurrentStateInfo();
            if (animator.IsInTransition(0))
            {
                return;
            }

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
                cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
            {
                // Only attack0 is ever started here; IsAttacking also recognises attack1, attack2
                // and skill.
                animator.CrossFade("attack0", 0.1f);
            }
        }

        void UpdateCurrentStateInfo()
        {
            cur_stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        }
    }
}
