/*
 * Drives a boss monster on the server through a five-state machine: Ready waits for a hero to come
 * near, then Battle and Rest mix approach, retreat, bite and trail attacks, Dash backs off from a
 * far hero and charges at it, and EatMeat walks to a chicken supply on the stage and eats it.
 * Update dispatches on m_state each frame, and the helpers both move the monster through
 * monster.moveHandler and switch m_state themselves. That shared state is how control passes
 * between them. Separate cooldowns for bite, trail and eating run alongside the state machine and
 * are pushed apart so attacks do not chain in the same moment.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{
    public class AI_Boss_The_Puppy : BossAI
    {
        private enum ThePuppyState
        {
            Ready,
            Rest,
            Battle,
            Dash,
            EatMeat
        }

        /// <summary>
        /// Found on the same GameObject in Start; every movement and facing change goes through it.
        /// </summary>
        private Monster monster;
        /// <summary>
        /// Looked up from the object named "system" and used for the hero list, the stage layers
        /// and the effect manager.
        /// </summary>
        private DDSystem ddSystem;
        private MonsterAnim monsterAnim;
        /// <summary>
        /// Set only in Update after the server check, once the monster is no longer alive; it
        /// freezes Update and turns on the collider changes in LateUpdate.
        /// </summary>
        private bool isBossDie;

        /// <summary>
        /// Defaults to Ready, the first enum value, so the boss idles until a hero comes within
        /// range.
        /// </summary>
        private ThePuppyState m_state;
        /// <summary>
        /// Remaining time for Battle and Rest; Dash and EatMeat also set it, but neither branch of
        /// Update counts it down.
        /// </summary>
        private float m_state_timer;

        private Transform attack_target;
        /// <summary>
        /// Throttles re-picking the nearest hero during Battle to once per 0.5 s.
        /// </summary>
        private float reset_target_timer;

        /// <summary>
        /// While true, Battle movement backs off horizontally from the target instead of closing
        /// in.
        /// </summary>
        private bool isBattleMoveAway;
        private float battleMoveAway_timer;

        /// <summary>
        /// Base seconds between bites; Start scales it, and each use is jittered by 0.8 to 1.2.
        /// </summary>
        private float attack_bite_interval = 2f;
        private float attack_bite_timer;

        private float attack_trail_interval = 2.5f;
        private float attack_trail_timer;

        private bool isMoveAway;
        private float move_away_timer;

        /// <summary>
        /// Time left in the current charge; UpdateDashAttack drains it, faster when the target is
        /// behind or close.
        /// </summary>
        private float run_timer;
        /// <summary>
        /// Seconds spent running in this charge; an early dash attack is allowed only after it
        /// passes 1.
        /// </summary>
        private float run_timer_add;
        /// <summary>
        /// Unit direction of the charge, kept between frames so the run keeps going straight once
        /// the target falls behind.
        /// </summary>
        private Vector2 run_dir;

        /// <summary>
        /// Base seconds between meals; each reset is jittered to 20 to 30 s.
        /// </summary>
        private float can_eat_interval = 25f;
        private float can_eat_timer;
        /// <summary>
        /// Becomes true after the hunger animation plays and stays true until a chicken is found,
        /// so the search repeats every frame until then.
        /// </summary>
        private bool can_eat;
        private Transform meat_transform;

        public override void StartAnim()
        {
            base.StartAnim();
            // Plays the same attack1 animation that UpdateEatMeat uses to signal that it can eat.
            monsterAnim.attack1();
            Debug.Log("puppy hungry");
        }

        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            monster = GetComponent<Monster>();
            monsterAnim = GetComponent<MonsterAnim>();

            // The first meal can come after 12.5 s instead of the full 25 s.
            can_eat_timer = can_eat_interval / 2;

            // Faster attacks with more than one hero: 2 s and 2.5 s become 1.6 s and 2.0 s.
            if (ddSystem.heros.Count > 1)
            {
                attack_bite_interval *= 0.8f;
                attack_trail_interval *= 0.8f;
            }

            // Stacks with the multi-hero factor; with both applied, 2 s bite and 2.5 s trail
            // become about 1.024 s and 1.28 s.
            if (GameDifficultyMode.getSingleton().Mode == GameDifficultyMode.DifficultyMode.Nightmare)
            {
                attack_bite_interval *= 0.64f;
                attack_trail_interval *= 0.64f;
            }
        }

        public override void BossDie()
        {
            base.BossDie();
            this.monster.die();
        }

        void Update()
        {
            // Only the server instance runs the AI; other instances just show the animations and
            // movement they are given.
            if (!isServer)
                return;

            if (isBossDie)
                return;

            if (!monster.isAlive)
            {
                isBossDie = true;
                return;
            }

            // Any hero within 10 units starts Battle for 8 to 15 s; dead heroes are not filtered
            // here.
            if (m_state == ThePuppyState.Ready)
            {
                for (int i = 0; i < ddSystem.heros.Count; i++)
                {
                    Hero hero = ddSystem.heros[i];
                    var dis = MyMath.Distance(hero.transform.position, transform.position);
                    if (dis < 10)
                    {
                        m_state = ThePuppyState.Battle;
                        m_state_timer = Random.Range(8f, 15f);
                    }
                }
            }
            else if (m_state == ThePuppyState.Rest)
            {
                // Rest keeps the idle animation but still allows attacks and eating until its
                // timer ends.
                monsterAnim.idle();
                m_state_timer -= Time.deltaTime;
                if (m_state_timer < 0)
                {
                    // Stays true if no living hero is more than 6 units away in x, including when
                    // none are alive, and then Battle resumes for 4 to 8 s.
                    bool isAllFarAway = true;

                    for (int i = 0; i < ddSystem.heros.Count; i++)
                    {
                        if (ddSystem.heros[i].isAlive)
                        {
                            var x_diff = Mathf.Abs(ddSystem.heros[i].transform.position.x - transform.position.x);
                            if (x_diff > 6)
                            {
                                isAllFarAway = false;
                                // A living hero more than 6 units away in x starts a charge;
                                // clearing attack_target makes UpdateDashMove choose a new one.
                                m_state = ThePuppyState.Dash;
                                m_state_timer = Random.Range(4f, 6f);
                                attack_target = null;

                                break;
                            }
                        }
                    }

                    if (isAllFarAway)
                    {
                        m_state = ThePuppyState.Battle;
                        attack_target = null;
                        m_state_timer = Random.Range(4f, 8f);
                    }
                }
                else
                {
                    UpdateTrailAttack();
                    UpdateBiteAttack();

                    UpdateEatMeat();
                }
            }
            else if (m_state == ThePuppyState.Battle)
            {
                m_state_timer -= Time.deltaTime;
                if (m_state_timer < 0)
                {
                    // Battle always ends in a charge; the return skips this frame's movement and
                    // attacks.
                    m_state = ThePuppyState.Dash;
                    m_state_timer = Random.Range(4f, 6f);
                    attack_target = null;
                    return;
                }

                UpdateBattleMove();
                UpdateBiteAttack();
                UpdateTrailAttack();

                // Eating is checked last so that it can override the state chosen by the movement
                // code this frame.
                UpdateEatMeat();
            }
            else if (m_state == ThePuppyState.Dash)
            {
                UpdateDashMove();
                UpdateDashAttack();
            }
            else if (m_state == ThePuppyState.EatMeat)
            {
                // Dash has no countdown of its own: it ends only when UpdateDashAttack switches to
                // Rest, after a dash attack.
                UpdateEatMeatMove();
            }
        }

        void LateUpdate()
        {
            // Runs every frame after death on the instance that set the flag, keeping the damage
            // collider off and moving the movement collider's offset far away.
            if (isBossDie)
            {
                var dmgObj = transform.FindChild("noumenon/damageObject").GetComponent<BoxCollider2D>();
                dmgObj.enabled = false;

                var move_collide = transform.FindChild("move_collide").GetComponent<BoxCollider2D>();
                move_collide.offset = new Vector2(100, 100);
            }
        }

        /*** 战斗走位 ***/
        private void UpdateBattleMove()
        {
            // Movement is not changed while an attack animation plays, so attacks are not cut off
            // by movement.
            if (monsterAnim.isAttacking())
                return;

            if (attack_target == null)
            {
                attack_target = MyAI.getNearestTransform(
                    ddSystem.stageCtrl.cur_stage.hero_layer.transform,
                    transform);
            }
            else
            {
                // The nearest hero is re-picked only when not running or dash attacking, and at
                // most every 0.5 s.
                if (monsterAnim.isNotInState("run")
                    && monsterAnim.isNotInState("dashAttack"))
                {
                    reset_target_timer -= Time.deltaTime;
                    if (reset_target_timer < 0)
                    {
                        reset_target_timer = 0.5f;
                        attack_target = MyAI.getNearestTransform(
                            ddSystem.stageCtrl.cur_stage.hero_layer.transform,
                            transform);
                    }
                }
            }

            // With no hero found, the boss rests for 1 s and tries again from Rest.
            if (attack_target == null)
            {
                m_state = ThePuppyState.Rest;
                m_state_timer = 1.0f;
                return;
            }

            var x_diff = Mathf.Abs(attack_target.position.x - transform.position.x);
            var y_diff = Mathf.Abs(attack_target.position.y - transform.position.y);
            var dis = MyMath.DistanceYHalf(attack_target.position, transform.position);

            if (isBattleMoveAway)
            {
                bool isMoving = monsterAnim.move();
                if (isMoving)
                {
                    // Backing off: x is padded by 1 away from zero so the boss still moves
                    // sideways when aligned, y is doubled, and only x is negated. Example: target
                    // at (+2, +0.5) gives (3, 1), normalized to about (0.95, 0.32), times 1.2 ×
                    // speed; the boss moves left and slightly up.
                    Vector2 offset = attack_target.position - transform.position;
                    if (offset.x > 0)
                    {
                        offset.x += 1;
                    }
                    else
                    {
                        offset.x -= 1;
                    }
                    offset.y *= 2.0f;
                    offset = offset.normalized * monster.MoveSpeed * 1.2f;
                    monster.moveHandler.offset_x = -offset.x;
                    monster.moveHandler.offset_y = offset.y;
                    // The check uses x before negation, so the boss turns to face the target while
                    // it retreats.
                    if (offset.x * monster.getDir() < 0)
                    {
                        monster.moveHandler.needTurn = true;
                    }
                }

                // Backing off lasts 0.5 to 1.5 s, counted only while this flag is set.
                battleMoveAway_timer -= Time.deltaTime;
                if (battleMoveAway_timer < 0)
                {
                    isBattleMoveAway = false;
                }
            }
            else
            {
                var target_pos = attack_target.position;

                bool isMoving = monsterAnim.move();
                if (isMoving)
                {
                    Vector2 offset = target_pos - transform.position;
                    // Y is weighted by 4 so the boss lines up vertically first. Example: offset
                    // (4, 1) becomes (4, 4), normalized to about (0.71, 0.71).
                    offset.y *= 4.0f;
                    offset = offset.normalized * monster.MoveSpeed;
                    monster.moveHandler.offset_x = offset.x;
                    monster.moveHandler.offset_y = offset.y;
                    if (offset.x * monster.getDir() < 0)
                    {
                        monster.moveHandler.needTurn = true;
                    }
                }
            }

            // Start backing off when the target is nearly on top of the boss or more vertical than
            // horizontal. Example: x_diff 2 and y_diff 1.2 gives 2 < 2.4. The return skips the
            // close-range roll below.
            if (x_diff < y_diff * 2
                || x_diff < 1.5f)
            {
                if (!isBattleMoveAway)
                {
                    isBattleMoveAway = true;
                    battleMoveAway_timer = Random.Range(0.5f, 1.5f);
                    return;
                }
            }

            // Close-range roll on 0 to 9: values 0 to 2 rest for 0.5 to 1.5 s, but only if the
            // target is level and not directly overlapping; otherwise values below 6 charge and 6
            // to 9 back off.
            if (dis < 2.5f)
            {
                var rand = Random.Range(0, 10);
                if (rand < 3 && x_diff > 1 && y_diff < 0.5f)
                {
                    m_state = ThePuppyState.Rest;
                    m_state_timer = Random.Range(0.5f, 1.5f);
                }
                else if (rand < 6)
                {
                    m_state = ThePuppyState.Dash;
                    m_state_timer = Random.Range(4f, 6f);
                    attack_target = null;
                }
                else
                {
                    isBattleMoveAway = true;
                    battleMoveAway_timer = Random.Range(0.5f, 1.5f);
                }
            }
        }

        /*** 咬攻击 ***/
        private void UpdateBiteAttack()
        {
            // The cooldown counts down only while it is positive, so a bite can start on the first
            // frame after it crosses zero.
            if (attack_bite_timer > 0)
            {
                attack_bite_timer -= Time.deltaTime;
                return;
            }

            if (!monsterAnim.isCanAtk())
                return;

            for (int i = 0; i < ddSystem.heros.Count; i++)
            {
                Hero hero = ddSystem.heros[i];
                if (hero.isAlive)
                {
                    var x_diff = Mathf.Abs(hero.transform.position.x - transform.position.x);
                    var y_diff = Mathf.Abs(hero.transform.position.y - transform.position.y);
                    // A living hero within 0.5 in y and 3 in x can be bitten; the boss turns
                    // toward it first, so the hero's side does not matter.
                    if (y_diff < 0.5f
                        && x_diff < 3f)
                    {
                        attack_bite_timer = attack_bite_interval * Random.Range(0.8f, 1.2f);
                        // Keeps the trail attack at least 1 s away after a bite; UpdateTrailAttack
                        // does the same for bites.
                        if (attack_trail_timer < 1)
                        {
                            attack_trail_timer = 1;
                        }

                        turnToTransform(hero.transform);
                        monsterAnim.attack0();
                        break;
                    }
                }
            }
        }

        /*** 甩头 ***/
        private void UpdateTrailAttack()
        {
            if (attack_trail_timer > 0)
            {
                attack_trail_timer -= Time.deltaTime;
                return;
            }

            if (!monsterAnim.isCanAtk())
                return;

            for (int i = 0; i < ddSystem.heros.Count; i++)
            {
                Hero hero = ddSystem.heros[i];
                if (hero.isAlive)
                {
                    var x_diff = Mathf.Abs(hero.transform.position.x - transform.position.x);
                    var y_diff = Mathf.Abs(hero.transform.position.y - transform.position.y);
                    // The trail attack needs a tighter box than the bite (0.4 in y, 2.5 in x).
                    if (y_diff < 0.4f
                        && x_diff < 2.5f)
                    {
                        // Only fires at a hero behind the boss, whose x offset is opposite the
                        // facing direction; the boss does not turn first.
                        if ((hero.transform.position.x - this.transform.position.x) * monster.getDir() < 0)
                        {
                            attack_trail_timer = attack_trail_interval * Random.Range(0.8f, 1.2f);
                            if (attack_bite_timer < 1)
                            {
                                attack_bite_timer = 1;
                            }

                            monsterAnim.attack2();
                            break;
                        }
                    }
                }
            }
        }

        /* 冲锋 */
        private void UpdateDashMove()
        {
            if (monsterAnim.isAttacking())
                return;

            // Runs once per charge: picks the living hero with the largest DistanceYHalf value.
            // With no living hero it returns and tries again next frame.
            if(attack_target == null)
            {
                float temp_max_x_diff = 0;
                for (int i = 0; i < ddSystem.heros.Count; i++)
                {
                    if (ddSystem.heros[i].isAlive)
                    {
                        var pos = ddSystem.heros[i].transform.position;
                        var x_diff = MyMath.DistanceYHalf(pos, transform.position);
                        if (x_diff > temp_max_x_diff)
                        {
                            temp_max_x_diff = x_diff;
                            attack_target = ddSystem.heros[i].transform;
                        }
                    }
                }

                if(attack_target != null)
                {
                    var x_diff = Mathf.Abs(attack_target.position.x - transform.position.x);
                    // A target within 7 units in x is too close to charge, so the boss backs off
                    // for 2 to 3 s first; otherwise the run starts at once through the RPC.
                    if(x_diff < 7.0f)
                    {
                        isMoveAway = true;
                        move_away_timer = Random.Range(2f, 3f);
                    }else
                    {
                        isMoveAway = false;

                        run_timer = Random.Range(2f, 3f);
                        run_timer_add = 0;
                        monster.CallRpcDoAttack("run");
                    }

                    // Taken before turnToTransform, so this is the facing before the turn; the
                    // running branch replaces it once the target is ahead.
                    run_dir = new Vector2(monster.getDir(), 0);

                    turnToTransform(attack_target);
                }else
                {
                    return;
                }
            }

            if (isMoveAway)
            {
                bool isMoving = monsterAnim.move();
                if (isMoving)
                {
                    // Same back-off shape as in Battle, with y weighted by 1.5 and speed by 1.4.
                    Vector2 offset = attack_target.position - transform.position;
                    if (offset.x > 0)
                    {
                        offset.x += 1;
                    }
                    else
                    {
                        offset.x -= 1;
                    }
                    offset.y *= 1.5f;
                    offset = offset.normalized * monster.MoveSpeed * 1.4f;
                    monster.moveHandler.offset_x = -offset.x;
                    monster.moveHandler.offset_y = offset.y;
                    if (offset.x * monster.getDir() < 0)
                    {
                        monster.moveHandler.needTurn = true;
                    }
                }

                // Backing off ends early once the gap in x exceeds 7.5. The isMoveAway check below
                // stops the timer from starting a second run in the same frame.
                if (Mathf.Abs(attack_target.transform.position.x - transform.position.x) > 7.5f) 
                {
                    isMoveAway = false;

                    run_dir = new Vector2(monster.getDir(), 0);

                    run_timer = Random.Range(2f, 3f);
                    run_timer_add = 0;
                    monster.CallRpcDoAttack("run");
                }

                move_away_timer -= Time.deltaTime;
                if (isMoveAway && move_away_timer < 0)
                {
                    isMoveAway = false;

                    run_dir = new Vector2(monster.getDir(), 0);

                    run_timer = Random.Range(2f, 3f);
                    run_timer_add = 0;
                    monster.CallRpcDoAttack("run");
                }
            }
            else
            {
                var offset = attack_target.position - transform.position;
                // Steers only while the target is ahead; once the boss passes it, run_dir stays
                // fixed and the boss runs on.
                if(offset.x * monster.getDir() > 0)
                {
                    run_dir = attack_target.position - transform.position;
                    run_dir.y *= 1.0f;
                    // Limits the charge to 45 degrees. Example: offset (1, 3) becomes (dir·3, 3),
                    // normalized to about (0.71, 0.71).
                    if (Mathf.Abs(run_dir.x) < Mathf.Abs(run_dir.y))
                    {
                        run_dir.x = monster.getDir() * Mathf.Abs(run_dir.y);
                    }

                    run_dir = run_dir.normalized;
                }

                bool isMoving = monsterAnim.run();
                if (isMoving)
                {
                    // Charging moves at twice the normal move speed.
                    monster.moveHandler.offset_x = run_dir.x * monster.MoveSpeed * 2;
                    monster.moveHandler.offset_y = run_dir.y * monster.MoveSpeed * 2;
                    if (monster.moveHandler.offset_x * monster.getDir() < 0)
                    {
                        monster.moveHandler.needTurn = true;
                    }
                }
            }
        }

        private void UpdateDashAttack()
        {
            // 跑动过程中目标在前方时提前向跑动方向放技能
            if (attack_target != null)
            {
                Vector2 offset = attack_target.position - transform.position;
                // The double negation reads as "is in the run state".
                if (!monsterAnim.isNotInState("run"))
                {
                    // An early dash attack needs at least 1 s of running and the target 1 to 5
                    // units ahead in the facing direction, within 1 in y.
                    if(run_timer_add > 1
                        && offset.x * monster.getDir() < 5
                        && offset.x * monster.getDir() > 1
                        && Mathf.Abs(offset.y) < 1)
                    {
                        monsterAnim.dashAttack();

                        m_state = ThePuppyState.Rest;
                        m_state_timer = Random.Range(3f, 4f);
                    }

                    // With the target behind and within 2 in x, both extra drains and the normal
                    // one below apply, so run_timer falls at 3× real time.
                    if (offset.x * monster.getDir() < 0)
                    {
                        run_timer -= Time.deltaTime;
                    }

                    if (Mathf.Abs(offset.x) < 2)
                    {
                        run_timer -= Time.deltaTime;
                    }
                }
            }

            if (!monsterAnim.isNotInState("run"))
            {
                run_timer_add += Time.deltaTime;
                run_timer -= Time.deltaTime;
                // When run_timer runs out, the boss always ends the charge with a dash attack and
                // rests for 3 to 4 s.
                if(run_timer < 0)
                {
                    monsterAnim.dashAttack();

                    m_state = ThePuppyState.Rest;
                    m_state_timer = Random.Range(3f, 4f);
                }
            }

            if (!monsterAnim.isNotInState("dashAttack"))
            {
                // While the dash attack plays, run_dir is handed to the monster whenever
                // isDashFont is set.
                if (monster.isDashFont)
                {
                    monster.dash_dir = run_dir;
                }
            }
        }

        private void UpdateEatMeat()
        {
            can_eat_timer -= Time.deltaTime;
            // Hunger starts only from idle or move, so it never interrupts an attack or a run.
            if (!can_eat && can_eat_timer < 0)
            {
                if (!monsterAnim.isNotInState("idle")
                    || !monsterAnim.isNotInState("move"))
                {
                    monsterAnim.attack1();
                    can_eat = true;
                }
            }

            if (!can_eat)
                return;

            if(meat_transform == null)
            {
                // Takes the first Chicken supply in child order that is within 10 by DistanceYHalf
                // and more than 3 in x, so the boss never targets meat it is standing on.
                for(int i = 0; i < ddSystem.stageCtrl.cur_stage.item_layer.childCount; i++)
                {
                    var tf = ddSystem.stageCtrl.cur_stage.item_layer.GetChild(i);
                    if(tf != null)
                    {
                        var supply = tf.GetComponent<Supply>();
                        if(supply != null && supply.supplyType == Supply.SupplyType.Chicken)
                        {
                            var y_len = MyMath.DistanceYHalf(supply.transform.position, transform.position);
                            if(y_len < 10)
                            {
                                var x_len = Mathf.Abs(supply.transform.position.x - transform.position.x);
                                if(x_len > 3)
                                {
                                    meat_transform = supply.transform;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (meat_transform == null)
                return;

            // Cooldown and hunger reset only once a chicken is found.
            can_eat_timer = Random.Range(0.8f, 1.2f) * can_eat_interval;
            can_eat = false;

            m_state = ThePuppyState.EatMeat;
            attack_target = null;
        }

        private void UpdateEatMeatMove()
        {
            // If the meat was destroyed, which Unity's null comparison also catches, or was picked
            // up, the boss gives up and charges instead.
            if (meat_transform == null || meat_transform.GetComponent<Supply>().isPickup)
            {
                meat_transform = null;
                m_state = ThePuppyState.Dash;
                m_state_timer = Random.Range(3f, 6f);
                attack_target = null;
                return;
            }

            bool isMoving = monsterAnim.move();
            if (isMoving)
            {
                Vector2 offset = meat_transform.position - transform.position;
                offset = offset.normalized * monster.MoveSpeed;
                monster.moveHandler.offset_x = offset.x;
                // Y is tripled after normalizing, so vertical approach is faster than the move
                // speed.
                monster.moveHandler.offset_y = offset.y * 3f;
                if (monster.moveHandler.offset_x * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }
            }

            var dis = MyMath.DistanceYHalf(meat_transform.position, transform.position);
            if(dis < 2.5f)
            {
                // isCanSkill gates the eat animation, and the two coroutines end it: Rest after
                // 0.5 s and meat removal after 1.5 s.
                if (monsterAnim.isCanSkill())
                {
                    monsterAnim.skill();

                    StartCoroutine(toRestStateDelay());
                    StartCoroutine(DestroyMeatDelay());
                }
            }
        }

        private IEnumerator DestroyMeatDelay()
        {
            yield return new WaitForSeconds(1.5f);
            if(meat_transform != null)
            {
                var supply = meat_transform.GetComponent<Supply>();
                // The meat is destroyed only if nobody picked it up or owns it during the 1.5 s
                // wait.
                if (!supply.isPickup && supply.owner == null)
                {
                    supply.DestorySelf();
                }
            }
        }

        private IEnumerator toRestStateDelay()
        {
            yield return new WaitForSeconds(0.5f);

            // Sets Rest even if the state changed during the wait.
            m_state = ThePuppyState.Rest;
            m_state_timer = Random.Range(3f, 4f);
        }

        /*** 事件 ***/
        private void EvtBornEatBlood()
        {
            // Places the blood effect 2.5 to 3.5 units ahead in the facing direction and 0.05
            // lower, then parents it to the stage effect layer.
            var blood_obj = ddSystem.effectsMgr.getEffectByName("blood_spread_effect");

            var pos = transform.position;
            pos.x += Random.Range(2.5f, 3.5f) * monster.getDir();
            pos.y -= 0.05f;
            blood_obj.transform.position = pos;

            blood_obj.transform.parent = ddSystem.stageCtrl.cur_stage.effect_layer;
        }

        /*** 工具 ***/
        private void turnToTransform(Transform t)
        {
            // A target at exactly the same x faces the boss left (-1).
            if(t.transform.position.x > transform.position.x)
            {
                monster.changeDir(1);
            }else
            {
                monster.changeDir(-1);
            }
        }
    }
}
