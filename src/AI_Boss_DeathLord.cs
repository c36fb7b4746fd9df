/*
 * Runs a boss enemy's fight as a server-side state machine, with spoken intro and death sequences
 * on top. Start caches the sibling components, applies Nightmare tuning and hides the minions in
 * single-player games. StartAnim runs the intro coroutine, and PaintingEnd sets m_isStart, which
 * lets Update begin. Update ticks the attack cooldowns each frame and dispatches on m_state
 * (Ready, Rest, Normal, Rampage, Attack1_Move). ChoiceAttackMode chooses between Normal and
 * Rampage and rolls a weighted attack; Attack runs it, and the End* handlers chain combos or send
 * the boss back to Rest. BossDieOnLocal plays the death dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{

    /// <summary>
    /// Shares move_target, move_speed, attackTraget, the attack timers and combo_times_counter
    /// between the movement and attack methods below, so whichever method runs last in a frame sets
    /// the value that the next one reads.
    /// </summary>
    public class AI_Boss_DeathLord :BossAI
    {
        private Monster monster;
        private BossDeathLordAnim monsterAnim;
        private DDSystem ddSystem;
        
        /// <summary>
        /// Current behaviour state that Update switches on. Its default is Ready, the first enum
        /// value, unless the inspector sets another.
        /// </summary>
        public DeathLordState m_state;
        /// <summary>
        /// Seconds left in Rest before ChoiceAttackMode runs again. Callers set it as a random
        /// range times idel_rate.
        /// </summary>
        private float m_rest_timer;
        /// <summary>
        /// Stays false until PaintingEnd, so Update does nothing during the intro.
        /// </summary>
        private bool m_isStart;
        private bool isBossDIe;

        /// <summary>
        /// Written by ChoiceAttackMode, the End* combo handlers and BeAttackedManyTimes, and read
        /// each frame by Attack.
        /// </summary>
        enum AttackMode
        {
            Attack0,
            Attack1,
            Attack2,
        }
        private Extra_DamageObject extraDamageObject;

        public int m_rampageGameRound = 2; // when to Rampage
        private int m_rampage_hp_percent = 50; // when to Rampage

        /// <summary>
        /// Minion objects. Start deactivates them when only one hero is present; otherwise
        /// BeforeBossPainting plays their born animation.
        /// </summary>
        public List<GameObject> monster_list;
        int player_num;

        public GameObject skull_bronzeGuard;
        public GameObject skull_mage_ice;
        public GameObject skull_mage_poison;
        public GameObject skull_mage_fire;
        public GameObject skull_soldier_sword;
        public GameObject solider_axe;

        /// <summary>
        /// Intro lines, one entry per line, each indexed by the current game language when spoken.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> m_startDialog;
        int m_currentStartDialogIndex;
        public List<DictionaryOfGameLanguageAndString> m_deadDialog;
        int m_currentDeadDialogIndex;

        /// <summary>
        /// Post-increments the index, so each call returns the next line. Callers check
        /// IsEndStartDialog first, because indexing past Count throws.
        /// </summary>
        private string NextStartDialog()
        {
            return m_startDialog[m_currentStartDialogIndex++][GameSettingMgr.singleton.language];
        }
        /// <summary>
        /// True once every intro line has been returned, and at once for an empty list.
        /// </summary>
        private bool IsEndStartDialog()
        {
            if (m_currentStartDialogIndex >= m_startDialog.Count)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Same pattern as NextStartDialog, for the death lines.
        /// </summary>
        private string NextDeadDialog()
        {
            return m_deadDialog[m_currentDeadDialogIndex++][GameSettingMgr.singleton.language];
        }
        private bool IsEndDeadDialog()
        {
            if (m_currentDeadDialogIndex >= m_deadDialog.Count)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Caches sibling components and the "system" object's DDSystem. These lookups must run
        /// before any state logic, since Update and the coroutines use them without null checks.
        /// </summary>
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            monster = GetComponent<Monster>();
            monsterAnim = GetComponent<BossDeathLordAnim>();
            monsterAnim.unactivated();
            extraDamageObject = GetComponent<Extra_DamageObject>();

            // Base chase speed. Attack0 and DoAttack1 swap it for attack0_move_speed, and
            // EndAttack0 and EndAttack1 put it back.
            move_speed = monster.MoveSpeed;

            player_num = ddSystem.heros.Count;
            // Minion count follows the number of heroes when Start runs; later joins are not
            // re-checked.
            if(player_num == 1)
            {
                foreach(GameObject go in monster_list)
                {
                    go.SetActive(false);
                }
            }

            // Nightmare > more prob to Attack2
            if (GameDifficultyMode.getSingleton().Mode == GameDifficultyMode.DifficultyMode.Nightmare)
            {
                // Shorter intervals shrink both the cooldowns and the weights ChoiceAttackMode
                // gives to ready attacks: 7→6.3, 8→6.4 and 8→4.
                attack0_interval *= 0.9f;
                attack1_interval *= 0.8f;
                attack2_interval *= 0.5f;

                // Attack2's weight factor rises from 40 to 80. With all attacks ready the weights
                // become 50*6.3=315, 40*6.4=256 and 80*4=320, so Attack2 is the likeliest pick.
                do_attack2_percent = rampage_combo_attack2_percent;
                choice_attack_time *= 0.8f;
                // Sets the boomerang's turn_timer to 5 for the whole fight; Attack2 does the same
                // only while Rampage is active.
                GetComponent<Extra_DamageObject>().extra_damageObject.GetComponent<DeathLordBoomerang>().turn_timer = 5;
            }
        }
        /// <summary>
        /// Calls the base class first, then starts the intro coroutine.
        /// </summary>
        public override void StartAnim()
        {
            base.StartAnim();

            StartCoroutine(BeforeBossPainting());
        }
        public override void PaintingEnd()
        {
            base.PaintingEnd();
            m_isStart = true;
        }
        /// <summary>
        /// Intro order: event pose, a 1.5 s pause, each start line shown for 4 s, then the born
        /// animation, and 0.2 s later a camera and joystick shake. Three lines take 1.5 + 12 + 0.3
        /// + 0.2 = 14 s before the shake.
        /// </summary>
        IEnumerator BeforeBossPainting()
        {
            monsterAnim.Event();
            yield return new WaitForSeconds(1.5f);

            // Talking is refreshed for every line, so an empty list skips straight to EndTalking.
            while (!IsEndStartDialog())
            {
                monsterAnim.Talking();
                monster.Talking(NextStartDialog(), true, false,false);
                yield return new WaitForSeconds(4);
            }
            monster.EndTalking();
            yield return new WaitForSeconds(0.3f);
            
            
            monsterAnim.born();
            yield return new WaitForSeconds(0.2f);
            ddSystem.camCtrl.Shake(0.5f, 0.05f);
            ddSystem.joystickCtrl.SoftShakeJoystick(0.5f);
            // Mirrors the single-player check in Start: minions appear only when they were not
            // deactivated.
            if(player_num > 1)
            {
                foreach(GameObject go in monster_list)
                {
                    go.GetComponent<MonsterAnim>().born();
                }
            }
        }
        /// <summary>
        /// Death order: knocked-down pose, 1 s, each death line for 4 s, then 0.5 s, the die
        /// animation and the soul drop.
        /// </summary>
        IEnumerator MonsterDead()
        {
            monsterAnim.beKnockedDown();
            yield return new WaitForSeconds(1f);
            while (!IsEndDeadDialog())
            {
                monster.Talking(NextDeadDialog(), true, false,false);
                yield return new WaitForSeconds(4);
            }
            monster.EndTalking();
            yield return new WaitForSeconds(0.5f);

            monsterAnim.die();
            monster.SoulDrop();
            Debug.Log("MonsterDead");
        }

        [Server]
        public override void BossDie()
        {
            base.BossDie();
            Debug.Log("BossDie");
        }
        /// <summary>
        /// Runs the base handling first, then starts the death sequence on this instance.
        /// </summary>
        protected override void BossDieOnLocal()
        {
            base.BossDieOnLocal();
            StartCoroutine(MonsterDead());
        }

        /// <summary>
        /// Runs only on the server. The early returns stop it until the intro is over and after
        /// death is noticed; clients follow through network sync.
        /// </summary>
        [ServerCallback]
        void Update()
        {

            // Exits too if the server is not active, in addition to the attribute above.
            if (!NetworkServer.active)
            {
                return;
            }

            if (m_isStart == false)
            {
                return;
            }

            if (isBossDIe)
            {
                return;
            }

            // Sets the flag that stops all later frames, but this frame still runs through to the
            // end.
            if (monster.isAlive == false)
            {
                isBossDIe = true;
                monsterAnim.animator.Play("idle", 0);
            }

            // Cooldowns keep ticking while the boss is hit or knocked down, so attacks can come
            // off cooldown during a stagger.
            attack0_timer -= Time.deltaTime;
            attack1_timer -= Time.deltaTime;
            attack2_timer -= Time.deltaTime;

            // No state logic runs while a hit or knockdown animation plays.
            if (monsterAnim.isBeAttacked() || monsterAnim.isBeKnockedDown())
            {
                return;
            }
            // Forces Attack1_Move whenever the Attack1 animation is playing, whatever state a
            // combo handler set, so the dash movement is never skipped.
            if (monsterAnim.IsDoingAttack1())
            {
                m_state = DeathLordState.Attack1_Move;
            }

            switch (m_state)
            {
                // Waits until a hero is within 12 units horizontally or the boss has lost any HP,
                // then goes to Rest. The break leaves only the foreach.
                case DeathLordState.Ready:
                    {
                        foreach (Hero hero in ddSystem.heros)
                        {
                            if (Mathf.Abs(hero.transform.position.x - transform.position.x) < 12)
                            {
                                m_state = DeathLordState.Rest;
                                break;
                            }
                        }
                        if (monster.propertiesInspector.CurrentHp < monster.propertiesInspector.maxHp)
                        {
                            m_state = DeathLordState.Rest;
                        }
                    }
                    break;
                // Idles until m_rest_timer runs out. ChoiceAttackMode then sets Normal or Rampage,
                // so Rest lasts at most the rolled time.
                case DeathLordState.Rest:
                    {
                        monsterAnim.idle();
                        if (m_rest_timer > 0)
                        {
                            m_rest_timer -= Time.deltaTime;
                        }
                        else
                        {
                            // Refills the Rampage countdown, so each Rampage stretch starts with a
                            // full 3 s of non-attacking time.
                            attackTimer = attackTime;
                            ChoiceAttackMode();
                        }
                    }
                    break;
                // Resets the rest multiplier. Each frame re-picks the state and attack, then
                // moves, then tries the attack.
                case DeathLordState.Normal:
                    {
                        idel_rate = 1f;

                        ChoiceAttackMode();
                        NormalMove();
                        Attack();
                    }
                    break;
                // Holds the state while Attack1 plays or the animator is in transition, then waits
                // attack1_move_time (0.5 s) before resting 0.5–1 s times idel_rate.
                case DeathLordState.Attack1_Move:
                    {
                        if (!monsterAnim.IsDoingAttack1() && !monsterAnim.animator.IsInTransition(0))
                        {
                            attack1_move_timer -= Time.deltaTime;
                            if (attack1_move_timer < 0)
                            {
                                m_state = DeathLordState.Rest;
                                m_rest_timer = UnityEngine.Random.Range(0.5f, 1f) * idel_rate;
                            }
                        }
                        else
                        {
                            // Refills the post-attack wait each frame while Attack1 plays, so the
                            // 0.5 s count starts only after the animation ends.
                            attack1_move_timer = attack1_move_time;
                            Attack1Move();
                        }
                    }
                    break;
                // Same loop as Normal, with rests shortened by 0.9. A Rest is also forced once 3 s
                // of attackTimer have passed while the boss is neither attacking nor moving.
                case DeathLordState.Rampage:
                    {
                        idel_rate = rampage_idle_time_rate;
                        if (!monsterAnim.isAttacking() && !monsterAnim.IsMoving())
                        {
                            attackTimer -= Time.deltaTime;
                            if (attackTimer <= 0)
                            {
                                m_state = DeathLordState.Rest;
                                m_rest_timer = UnityEngine.Random.Range(0.5f, 1f) * idel_rate;
                            }
                        }
                        ChoiceAttackMode();
                        NormalMove();
                        Attack();
                    }
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Finds the nearest hero when there is no target, and does nothing if none exists. Skips
        /// steering during Attack1, or late in Attack0 (past 50%) and Attack2 (past 60%). After the
        /// move step, a blocked handler starts a 2 s detour.
        /// </summary>
        private void NormalMove()
        {
            if (move_target == null)
            {
                move_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer, transform);
            }

            if (move_target == null)
            {
                return;
            }

            if (monsterAnim.IsDoingAttack1() == true)
            {
                return;
            }
            if (monsterAnim.IsDoingAttack0() && monsterAnim.cur_stateInfo.normalizedTime > 0.5f)
            {
                return;
            }
            if (monsterAnim.IsDoingAttack2() && monsterAnim.cur_stateInfo.normalizedTime > 0.6f)
            {
                return;
            }

            if (m_moveType == MonsterMoveType.Normal)
            {
                MoveToTargetYPredered();
            }
            else if (m_moveType == MonsterMoveType.BlockMove)
            {
                UpdateBlockMove();
            }

            if (monster.moveHandler.isBlock() == true)
            {
                beginBlockMove(2);
            }
        }
        /// <summary>
        /// Aims 3 units short of the target on the boss's side. For a hero at x=10 and the boss at
        /// x=2, the goal is x=7, so the boss stops beside the hero rather than on top of it.
        /// </summary>
        private void MoveToTargetYPredered()
        {
            Vector3 target_position = move_target.position;
            Vector3 diff = move_target.position - transform.position;
            if (diff.x > 0)
            {
                target_position.x -= 3f;
            }
            else
            {
                target_position.x += 3f;
            }
            var dist = MyMath.Distance(target_position, transform.position);

            // While an attack animation plays, the boss keeps drifting toward the goal but skips
            // the arrival check and the move animation.
            if (monsterAnim.isAttacking())
            {
                var moveDiff = (Vector2)MyAI.moveToTargetYPreferred(target_position, transform.position, move_speed);
                monster.moveHandler.offset_x = moveDiff.x;
                monster.moveHandler.offset_y = moveDiff.y;

                if (diff.x * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }
                return;
            }
            // On arrival the boss rests 0.4–0.8 s times idel_rate, drops the target and zeroes all
            // three cooldowns, so every attack is available at the next choice.
            if (dist < 0.5f)
            {
                m_state = DeathLordState.Rest;
                m_rest_timer = UnityEngine.Random.Range(0.4f, 0.8f) * idel_rate;
                move_target = null;
                attack0_timer = 0;
                attack1_timer = 0;
                attack2_timer = 0;
                return;
            }
            else
            {
                // Offsets are written only when the move animation can start.
                bool startMove = monsterAnim.move();

                if (startMove == true)
                {
                    var moveDiff = (Vector2)MyAI.moveToTargetYPreferred(target_position, transform.position, move_speed);
                    monster.moveHandler.offset_x = moveDiff.x;
                    monster.moveHandler.offset_y = moveDiff.y;

                    if (diff.x * monster.getDir() < 0)
                    {
                        monster.moveHandler.needTurn = true;
                    }
                }
            }
        }


        /// <summary>
        /// Shared chase target. Set lazily to the nearest hero and cleared on arrival;
        /// ChoiceAttackMode, NormalMove and the block-move code all read it.
        /// </summary>
        private Transform move_target;
        private float move_speed;
        protected enum MonsterMoveType
        {
            BlockMove,
            Normal
        }
        /// <summary>
        /// Normal aims at the target; BlockMove is a timed detour when the move handler reports a
        /// block.
        /// </summary>
        protected MonsterMoveType m_moveType;

        private float blockMove_timer = 0;
        private Vector2 blockMove_moveDiff = Vector2.zero;
        private DIR blockMove_target_dir_in_y;
        private DIR blockMove_target_dir_in_x;
        /// <summary>
        /// Records the vertical and horizontal sides of the target and starts a detour lasting time
        /// seconds. Calls made while already in BlockMove are ignored, so the running timer is not
        /// extended.
        /// </summary>
        protected void beginBlockMove(float time)
        {
            if (move_target == null)
            {
                return;
            }
            if (m_moveType == MonsterMoveType.BlockMove)
            {
                return;
            }

            blockMove_timer = time;
            m_moveType = MonsterMoveType.BlockMove;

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
        private float blockMove_moveDiffTimer = 0;
        /// <summary>
        /// Counts down the detour and falls back to Normal when it expires, though this frame still
        /// moves. The heading is recomputed at most every 0.6 s and held in between.
        /// </summary>
        private void UpdateBlockMove()
        {
            blockMove_timer -= Time.deltaTime;

            if (blockMove_timer < 0)
            {
                m_moveType = MonsterMoveType.Normal;
            }

            var startMove = monsterAnim.move();
            if (startMove == true)
            {
                blockMove_moveDiffTimer -= Time.deltaTime;
                var targetPos = move_target.position;
                float dx = targetPos.x - transform.position.x;
                var dist = MyMath.Distance(targetPos, transform.position);

                if (blockMove_moveDiffTimer < 0)
                {
                    blockMove_moveDiffTimer = 0.6f;
                    blockMove_moveDiff = Vector2.zero;
                    // Facing a blocked side makes the boss push 3.5 units along its facing. If
                    // only the other side is blocked, it pushes 3.5 units the opposite way. In
                    // both cases it heads straight toward the target's y.
                    if ((monster.moveHandler.canLeft == false && monster.getDir() > 0) ||
                        (monster.moveHandler.canRight == false && monster.getDir() < 0))
                    {
                        blockMove_moveDiff.x = 3.5f * monster.getDir();
                        blockMove_moveDiff.y = move_target.position.y - transform.position.y;
                    }
                    else if (monster.moveHandler.canLeft == false || monster.moveHandler.canRight == false)
                    {

                        blockMove_moveDiff.x = -3.5f * monster.getDir();
                        blockMove_moveDiff.y = move_target.position.y - transform.position.y;
                    }
                    else
                    {
                        // With no side blocked, the boss heads straight at the target and ends the
                        // detour early within 0.8 units.
                        blockMove_moveDiff.x = move_target.position.x - transform.position.x;
                        blockMove_moveDiff.y = move_target.position.y - transform.position.y;
                        if (dist < 0.8f)
                        {
                            m_moveType = MonsterMoveType.Normal;
                        }
                    }
                    // The tripled y makes the detour mostly vertical: a difference of (4,1)
                    // becomes (4,3), then normalizes to (0.8,0.6) times MoveSpeed.
                    blockMove_moveDiff.y *= 3;
                    blockMove_moveDiff = blockMove_moveDiff.normalized * monster.MoveSpeed;
                }

                monster.moveHandler.offset_x = blockMove_moveDiff.x;
                monster.moveHandler.offset_y = blockMove_moveDiff.y;

                if (dx * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }
            }
        }
        ////////////////////////////////////////attack////////////////////////////////////////////////////
        private AttackMode attackMode;
        private float attackTimer;
        Transform attackTraget;

        /// <summary>
        /// Multiplier on every rolled rest time: 1 in Normal and rampage_idle_time_rate (0.9) in
        /// Rampage.
        /// </summary>
        private float idel_rate = 1f;
        private int rampage_combo_attack0_percent = 80;
        private int rampage_combo_attack1_percent = 80;
        private int rampage_combo_attack2_percent = 80;
        private float rampage_idle_time_rate = 0.9f;

        //attack choice
        private float attackTime = 3;
        /// <summary>
        /// Throttles the weighted attack roll to once per choice_attack_time (3 s, or 2.4 s on
        /// Nightmare), while the state check still runs every frame.
        /// </summary>
        private float choice_attack_timer;
        private float choice_attack_time = 3;
        /// <summary>
        /// Follow-up attacks chained so far. The End* handlers cap it at combo_max_times and reset
        /// it only when that cap forces a rest.
        /// </summary>
        int combo_times_counter = 0;
        /// <summary>
        /// Weight factors, which ChoiceAttackMode multiplies by cooldown times.
        /// </summary>
        private int do_attack0_percent = 50;
        private int do_attack1_percent = 40;
        private int do_attack2_percent = 40;        

        /// <summary>
        /// Picks Rampage when the round is at least m_rampageGameRound and HP is at or below
        /// m_rampage_hp_percent of max (round 2+ and HP ≤ 500 of 1000); otherwise it picks Normal.
        /// This overrides any Rest or Attack1_Move state a caller held, so it is only called from
        /// states that want that.
        /// </summary>
        private void ChoiceAttackMode()
        {
            if (move_target == null)
            {
                move_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer, transform);
            }

            if (move_target == null)
            {
                return;
            }


            if (GameSettingMgr.singleton.gameRound >= m_rampageGameRound && // check round
                monster.propertiesInspector.CurrentHp <= monster.propertiesInspector.maxHp * m_rampage_hp_percent / 100)
            {
                m_state = DeathLordState.Rampage;
            }
            else
            {
                m_state = DeathLordState.Normal;
            }

            // Between rolls the method keeps the previous attackMode.
            if (choice_attack_timer > 0)
            {
                choice_attack_timer -= Time.deltaTime;
                return;
            }

            choice_attack_timer = choice_attack_time;

            Vector3 target_pos = move_target.position;
            float dist = MyMath.Distance(target_pos, transform.position);
            HeroAnim heroAnim = move_target.GetComponent<HeroAnim>();
            // A hero more than 5 units away who is attacking always draws Attack1, the long dash,
            // skipping the weighted roll.
            if (dist > 5 && heroAnim != null && heroAnim.isAttacking() == true)
            {
                attackMode = AttackMode.Attack1;
                return;
            }

            int attack0_probability = 0;
            int attack1_probability = 0;
            int attack2_probability = 0;

            // A ready attack weighs percent times interval. One still cooling weighs percent times
            // its remaining time, so it can still be picked; the Attack* method then just waits
            // for its cooldown. Defaults with all ready: 50*7=350, 40*8=320 and 40*8=320.
            if (attack0_timer < 0)
            {
                attack0_probability = (int)(do_attack0_percent * attack0_interval);
            }
            else
            {
                attack0_probability = (int)(do_attack0_percent * attack0_timer);
            }

            if (attack1_timer < 0)
            {
                attack1_probability = (int)(do_attack1_percent * attack1_interval);
            }
            else
            {
                attack1_probability = (int)(do_attack1_percent * attack1_timer);
            }

            if (attack2_timer < 0)
            {
                attack2_probability = (int)(do_attack2_percent * attack2_interval);
            }
            else
            {
                attack2_probability = (int)(do_attack2_percent * attack2_timer);
            }

            // Picks by cumulative range: with 350/320/320, a roll of 0–349 gives Attack0, 350–669
            // Attack1 and 670–989 Attack2.
            int total_probability = attack0_probability + attack1_probability + attack2_probability;

            int random = UnityEngine.Random.Range(0, total_probability);
            if (random < attack0_probability)
            {
                attackMode = AttackMode.Attack0;
            }
            else if (random < attack0_probability + attack1_probability)
            {
                attackMode = AttackMode.Attack1;
            }
            else
            {
                attackMode = AttackMode.Attack2;
            }
        }

        /// <summary>
        /// Called every frame in Normal and Rampage. Each attack method returns early while its
        /// cooldown is positive, so this is a poll, not a single trigger.
        /// </summary>
        private void Attack()
        {
            switch (attackMode)
            {
                case AttackMode.Attack0:
                    {
                        Attack0();
                    }
                    break;
                case AttackMode.Attack1:
                    {
                        Attack1();
                    }
                    break;
                case AttackMode.Attack2:
                    {
                        Attack2();
                    }
                    break;
            }
        }

        private float attack0_timer;
        private float attack0_interval = 7;
        private int combo_attack0_percent = 35;
        private float attack0_move_speed = 3f;
        /// <summary>
        /// Fires the melee attack when the first live hero (in list order) stands 0.5–3.5 units
        /// away horizontally and within 1 unit vertically. It returns true only when the animation
        /// started; the combo handlers use that to fall back to another attack.
        /// </summary>
        private bool Attack0()
        {
            if (attack0_timer > 0)
            {
                return false;
            }

            bool canAttack0 = false;
            bool needTurn = false;
            foreach (Hero hero in ddSystem.heros)
            {
                if (hero.isAlive == false)
                {
                    continue;
                }
                Vector3 hero_pos = hero.transform.position;
                float dx = hero_pos.x - transform.position.x;
                float dy = hero_pos.y - transform.position.y;

                float dx_abs = Mathf.Abs(dx);
                float dy_abs = Mathf.Abs(dy);

                if (dx_abs > 0.5f && dx_abs < 3.5f && dy_abs <= 1)
                {
                    canAttack0 = true;

                    // Turns only when not already attacking, so a playing attack is never reversed
                    // mid-swing.
                    if (dx * monster.getDir() < 0 && !monsterAnim.isAttacking())
                    {
                        needTurn = true;
                    }
                    break;
                }
            }

            if (canAttack0 && !monsterAnim.isAttacking())
            {
                monsterAnim.attack0();

                if (needTurn)
                {
                    monster.changeDir(-monster.getDir());
                }

                // Starts the cooldown and slows chasing to attack0_move_speed until EndAttack0
                // restores it.
                attack0_timer = attack0_interval;
                move_speed = attack0_move_speed;
                return true;
            }

            return false;
        }
        /// <summary>
        /// During the first 45% of an attacking animation, turns toward move_target and lunges at
        /// attack0_move_speed along the direction to it.
        /// </summary>
        private void Attack0Move()
        {
            if (move_target == null)
            {
                move_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer, transform);
            }

            if (monsterAnim.isAttacking() && monsterAnim.cur_stateInfo.normalizedTime < 0.45f)
            {
                Vector3 hero_pos = move_target.position;
                float dx = hero_pos.x - transform.position.x;
                float dx_abs = Mathf.Abs(dx);

                if (dx * monster.getDir() < 0)
                {
                    monster.changeDir(-monster.getDir());
                }

                Vector3 diff = hero_pos - transform.position;
                diff = diff.normalized * attack0_move_speed;

                // The x offset is written only when the target is 3 or more units away
                // horizontally; within 0.6 units the vector is reversed before its y is applied.
                if (dx_abs < 3)
                {
                    if (dx_abs <= 0.6f)
                    {
                        diff *= -1;
                    }
                }
                else
                {
                   monster.moveHandler.offset_x = diff.x;
                }

                monster.moveHandler.offset_y = diff.y;
            }
        }

        //combo
        private int combo_max_times = 3;
        /// <summary>
        /// Resets movement mode, speed and the Rampage countdown, then rolls whether to chain a
        /// follow-up.
        /// </summary>
        private void EndAttack0()
        {
            m_moveType = MonsterMoveType.Normal;
            int random = UnityEngine.Random.Range(0, 100);
            int probability = combo_attack0_percent;
            attackTimer = attackTime;
            move_speed = monster.MoveSpeed;

            if (m_state == DeathLordState.Rampage)
            {
                probability = rampage_combo_attack0_percent;
            }

            // A combo succeeds with 35% odds (80% in Rampage) while fewer than 3 follow-ups have
            // run. The combo first retries Attack0 with its cooldown cleared.
            if (random < probability && combo_times_counter < combo_max_times)//combo
            {
                combo_times_counter++;
                attack0_timer = 0;
                if (Attack0() == true)
                {
                    attackMode = AttackMode.Attack0;
                }
                else
                {
                    // If no hero is in melee range, picks Attack1 or Attack2 with 40:40 weights
                    // and clears that attack's cooldown so it can fire at once.
                    random = UnityEngine.Random.Range(0, do_attack1_percent+ do_attack2_percent);
                    if(random < do_attack1_percent)
                    {
                        attack1_timer = 0;
                        attackMode = AttackMode.Attack1;
                    }
                    else
                    {
                        attack2_timer = 0;
                        attackMode = AttackMode.Attack2;
                    }
                }
            }
            else
            {
                // Without a combo, the boss always rests 1–2 s when the cap was reached (and the
                // counter resets); otherwise it rests with 30% odds and keeps attacking otherwise.
                if (combo_times_counter >= combo_max_times)
                {
                    m_state = DeathLordState.Rest;
                    combo_times_counter = 0;
                    m_rest_timer = UnityEngine.Random.Range(1f, 2f) * idel_rate;
                }
                else if(UnityEngine.Random.Range(0, 100) < 30)
                {
                    m_state = DeathLordState.Rest;
                    m_rest_timer = UnityEngine.Random.Range(1f, 2f) * idel_rate;
                }
            }
        }


        /// <summary>
        /// Steepest dash angle in degrees from horizontal. Also the limit for homing in
        /// Attack1Move.
        /// </summary>
        private float attack1_move_max_angle =40f;
        private float attack1_move_speed = 25;
        /// <summary>
        /// Rate, per second, at which homing changes the dash's y velocity before the vector is
        /// rescaled.
        /// </summary>
        private float y_a = 5;
        /// <summary>
        /// Dash velocity, set by StartAtttack1Move, steered and slowed by Attack1Move, and written
        /// to the move handler each frame.
        /// </summary>
        private Vector3 speed_vec;
        private bool isAttackMove;
        //对于近距离攻击，到达最终位置才停下来会显得很怪异，因此需要提前停下来
        private float attackMoveSpeedDownTime = 0.1f;
        /// <summary>
        /// Counts down from attackMoveSpeedDownTime after EndAttack1Move. While positive,
        /// Attack1Move eases the x speed down to zero.
        /// </summary>
        private float attackMoveSpeedDownTimer;
        private int combo_attack1_percent = 35;//攻击1 combo概率
        private float attack1_interval = 8;
        private float attack1_timer;
        private float attack1_move_time = 0.5f;
        private float attack1_move_timer = 0;

        /// <summary>
        /// Gated by the cooldown only; the range check and the start are in DoAttack1.
        /// </summary>
        private void Attack1()
        {
            if (attack1_timer > 0)
            {
                return;
            }

            DoAttack1();
        }
        /// <summary>
        /// Collects every live hero within 10 units horizontally whose vertical gap is under 0.6 of
        /// the horizontal gap (at dx=5, dy&lt;3) and picks one at random as attackTraget. Nothing
        /// happens when none qualify.
        /// </summary>
        private void DoAttack1()
        {
            List<Hero> canAttack1Hero = new List<Hero>();
            foreach (Hero hero in ddSystem.heros)
            {
                if (hero.isAlive == false)
                {
                    continue;
                }
                Vector3 hero_pos = hero.transform.position;
                float dx = hero_pos.x - transform.position.x;
                float dy = hero_pos.y - transform.position.y;

                float dx_abs = Mathf.Abs(dx);
                float dy_abs = Mathf.Abs(dy);

                if (dx_abs < 10 && dy_abs < 0.6f * dx_abs)
                {
                    canAttack1Hero.Add(hero);
                }
            }

            if (canAttack1Hero.Count <= 0)
            {
                return;
            }

            int random_i = UnityEngine.Random.Range(0, canAttack1Hero.Count);
            attackTraget = canAttack1Hero[random_i].transform;

            Vector3 diff = attackTraget.position - transform.position;

            // If already attacking, only the target is updated. Otherwise the boss turns, plays
            // Attack1, starts the 8 s cooldown and enters Attack1_Move so Update drives the dash.
            if (!monsterAnim.isAttacking())
            {
                if (diff.x * monster.getDir() < 0)
                {
                    monster.changeDir(-monster.getDir());
                }

                monsterAnim.attack1();
                move_speed = attack0_move_speed;
                attack1_timer = attack1_interval;

                attack1_move_timer = attack1_move_time;
                m_state = DeathLordState.Attack1_Move;
            }

        }
        /// <summary>
        /// Arms the dash: enables homing, clears the slow-down timer and turns off hard-value
        /// calculation until EndAttack1Move. If attackTraget has left the dash cone, the nearest
        /// hero replaces it.
        /// </summary>
        void StartAtttack1Move()
        {
            isAttackMove = true;
            attackMoveSpeedDownTimer = 0;
            monster.m_isCalculHardValue = false;

            Vector3 diff = attackTraget.position - transform.position;
            float dx = Mathf.Abs(diff.x);
            float dy = Mathf.Abs(diff.y);
            if (dx < 10 && dy < 0.6f * dx)
            {

            }
            else
            {
                attackTraget = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer, transform);
            }

            // The angle is folded toward horizontal. A target at (-5,2) gives 158.2°, folded to
            // 21.8°, which is under 40, so the raw angle is kept.
            float angle = Mathf.Atan2(diff.y, diff.x);
            float angleValue = Mathf.Abs(angle * Mathf.Rad2Deg);
            float maxAngle = 0;
            if (angleValue > 90)
            {
                angleValue = 180 - angleValue;
                maxAngle = (180 - attack1_move_max_angle) * Mathf.Deg2Rad;
            }

            float speedAngle = angle;
            if (angleValue > attack1_move_max_angle)
            {
                if (angle < 0)
                {
                    maxAngle = -maxAngle;
                }

                speedAngle = maxAngle;
            }

            // x is always full speed in the facing direction. y is scaled by the tangent and 0.8:
            // for (5,2) facing right, tan≈0.4 gives y=25*0.4*0.8=8; the (-5,2) case facing left
            // also gives 8.
            speed_vec = new Vector2(attack1_move_speed * monster.getDir(), attack1_move_speed * Mathf.Tan(speedAngle) * monster.getDir() * 0.8f);
        }
        /// <summary>
        /// Starts the 0.1 s ease-out, re-enables hard-value calculation and edits the DamageInfo
        /// found at the child path "noumenon/damageObject".
        /// </summary>
        void EndAttack1Move()
        {
            attackMoveSpeedDownTimer = attackMoveSpeedDownTime;
            monster.m_isCalculHardValue = true;

            DamageInfo damageInfo = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            // Multiplies the stored damage (20 becomes 30) and sets width 2 and hard value 5 on
            // that DamageInfo.
            damageInfo.damage = (int)(damageInfo.damage*1.5f);
            damageInfo.damage_width = 2;
            damageInfo.hard_value = 5;
        }
        /// <summary>
        /// Same combo rules as EndAttack0, with 35% or 80% odds and a cap of 3. Also clears
        /// attackTraget, and its rests are 0.8–2 s at the cap or 0.8–1.5 s on the 30% roll.
        /// </summary>
        void EndAttack1()
        {
            int random = UnityEngine.Random.Range(0, 100);
            int probability = combo_attack1_percent;
            attackTraget = null;
            attackTimer = attackTime;
            move_speed = monster.MoveSpeed;

            if (m_state == DeathLordState.Rampage)
            {
                probability = rampage_combo_attack1_percent;
            }

            if (random < probability && combo_times_counter < combo_max_times)//combo
            {
                attack0_timer = 0;
                combo_times_counter++;
                if (Attack0() == true)
                {
                    attackMode = AttackMode.Attack0;
                }
                else
                {
                    random = UnityEngine.Random.Range(0,do_attack1_percent+ do_attack2_percent);
                    if(random < do_attack1_percent)
                    {
                        attack1_timer = 0;
                        attackMode = AttackMode.Attack1;
                    }
                    else
                    {
                        attack2_timer = 0;
                        attackMode = AttackMode.Attack2;
                    }
                }
            }
            else
            {
                if (combo_times_counter >= combo_max_times)
                {
                    m_state = DeathLordState.Rest;
                    combo_times_counter = 0;
                    m_rest_timer = UnityEngine.Random.Range(0.8f, 2f) * idel_rate;
                }
                else if (UnityEngine.Random.Range(0, 100) < 30)
                {
                    m_state = DeathLordState.Rest;
                    m_rest_timer = UnityEngine.Random.Range(0.8f, 1.5f) * idel_rate;
                }
            }
        }
        /// <summary>
        /// Runs each frame of Attack1_Move while the animation plays. Returns without writing
        /// offsets when the guard on canLeft/canRight and facing holds, and moves only while
        /// isAttackMove is set.
        /// </summary>
        private void Attack1Move()
        {
            if (monster.moveHandler.canLeft == false && monster.getDir() > 0 ||
                monster.moveHandler.canRight == false && monster.getDir() > 0)
            {
                return;
            }

            if (monsterAnim.IsDoingAttack1() && isAttackMove)
            {
                if (speed_vec.x*monster.getDir() < 0)
                {
                    monster.changeDir(-monster.getDir());
                }

                // Ease-out on x: rate = sin(timer/0.1 × π/2) falls from 1 to 0. At timer 0.05,
                // rate≈0.707, so x≈17.7; at 0, movement stops and isAttackMove clears.
                if (attackMoveSpeedDownTimer > 0)
                {
                    attackMoveSpeedDownTimer -= Time.deltaTime;
                    if (attackMoveSpeedDownTimer <= 0)
                    {
                        attackMoveSpeedDownTimer = 0;
                        isAttackMove = false;
                    }

                    float rate = Mathf.Sin(attackMoveSpeedDownTimer/ attackMoveSpeedDownTime * Mathf.PI/2)  ;
                    speed_vec.x = attack1_move_speed * rate*monster.getDir();
                }

                if (attackTraget == null)
                {
                    attackTraget = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer, transform);
                }

                float angle = Mathf.Atan2(speed_vec.y, speed_vec.x);
                angle = Mathf.Abs(angle);
                if (angle > 90)
                {
                    angle = 180 - angle;
                }

                if (attackTraget != null && angle < attack1_move_max_angle)
                {
                    // Homing runs only while the target is ahead of the boss's facing.
                    Vector3 diffw = attackTraget.position - transform.position;
                    if (diffw.x*monster.getDir() > 0)
                    {
                        float curYAngle = Mathf.Atan2(diffw.y, diffw.x) * Mathf.Rad2Deg;
                        float speedAngle = Mathf.Atan2(speed_vec.y, speed_vec.x) * Mathf.Rad2Deg;
                        // Within 3° of the target's bearing the heading is kept. Otherwise y
                        // changes by y_a×dt (0.1 at 0.02 s per frame) and the vector is rescaled
                        // to 25, so only direction changes.
                        if (Mathf.Abs(curYAngle - speedAngle) > 3)
                        {
                            if (curYAngle > -90 && curYAngle < 90)
                            {
                                if (curYAngle > speedAngle)
                                {
                                    speed_vec.y += y_a * Time.deltaTime;
                                }
                                else
                                {
                                    speed_vec.y -= y_a * Time.deltaTime;
                                }
                                speed_vec = speed_vec.normalized * attack1_move_speed;
                            }
                            else
                            {
                                // For bearings behind, both angles are mapped to 0–360 so they
                                // compare without the ±180 jump: -170 becomes 190, while 170
                                // stays.
                                if (curYAngle < 0)
                                {
                                    curYAngle += 360;
                                }
                                if (speedAngle < 0)
                                {
                                    speedAngle += 360;
                                }
                                if (curYAngle < speedAngle)
                                {
                                    speed_vec.y += y_a * Time.deltaTime;
                                }
                                else
                                {
                                    speed_vec.y -= y_a * Time.deltaTime;
                                }

                                speed_vec = speed_vec.normalized * attack1_move_speed;
                            }
                        }
                    }
                }


                // Written even when no target exists, so the dash keeps its last velocity.
                monster.moveHandler.offset_x = speed_vec.x;
                monster.moveHandler.offset_y = speed_vec.y;
            }
        }

        private float attack2_timer = 0;
        private float attack2_interval = 8;
        private float attack2_max_angle = 25;
        private int combo_attack2_percent = 35;
        /// <summary>
        /// Fires the thrown attack at the first live hero within 25° of horizontal and under 10
        /// units horizontally. That hero becomes attackTraget, which BornReapHook and the broadcast
        /// below use.
        /// </summary>
        private void Attack2()
        {
            if (attack2_timer > 0)
            {
                return;
            }

            bool canAttack2 = false;
            bool needTurn = false;
            foreach (Hero hero in ddSystem.heros)
            {
                if (hero.isAlive == false)
                {
                    continue;
                }
                Vector3 hero_pos = hero.transform.position;
                float dx = hero_pos.x - transform.position.x;
                float dy = hero_pos.y - transform.position.y;

                float dx_abs = Mathf.Abs(dx);
                float dy_abs = Mathf.Abs(dy);
                float angle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
                float angle_abs = Mathf.Abs(angle);
                if (angle_abs > 90)
                {
                    angle_abs = 180 - angle_abs;
                }

                if (angle_abs < attack2_max_angle && dx_abs < 10 && dy_abs < dx_abs)
                {
                    if (dx * monster.getDir() < 0 && !monsterAnim.isAttacking())
                    {
                        needTurn = true;
                    }

                    canAttack2 = true;
                    attackTraget = hero.transform;
                    break;
                }
            }

            if (canAttack2 && !monsterAnim.isAttacking())
            {
                monsterAnim.attack2();
                if (needTurn)
                {
                    monster.changeDir(-monster.getDir());
                }
                attack2_timer = attack2_interval;
                // Only in Rampage is the boomerang's turn_timer set to 5 when the attack fires.
                if (m_state == DeathLordState.Rampage)
                {
                    GetComponent<Extra_DamageObject>().extra_damageObject.GetComponent<DeathLordBoomerang>().turn_timer = 5;
                }
                // Sends the chosen target to every component on the Extra_DamageObject's object
                // and its children through Unity's BroadcastMessage.
                GetComponent<Extra_DamageObject>().BroadcastMessage("MsgSetupAttackTarget", attackTraget);
            }
        }

        /// <summary>
        /// Clears attackTraget and refills the Rampage countdown; the combo odds and rests match
        /// EndAttack0.
        /// </summary>
        private void EndAttack2()
        {
            Debug.Log("EndAttack2");
            int random = UnityEngine.Random.Range(0, 100);
            int probability = combo_attack2_percent;
            attackTraget = null;
            attackTimer = attackTime;
            if (m_state == DeathLordState.Rampage)
            {
                probability = rampage_combo_attack2_percent;
            }

            if (random < probability && combo_times_counter < combo_max_times)//combo
            {
                combo_times_counter++;
                // Attack2 combos never try Attack0; they pick Attack1 or Attack2 with 40:40
                // weights.
                random = UnityEngine.Random.Range(0, do_attack1_percent + do_attack2_percent);
                if (random < do_attack1_percent)
                {
                    attack1_timer = 0;
                    attackMode = AttackMode.Attack1;
                }
                else
                {
                    // A repeat Attack2 waits 0.5 s rather than firing at once.
                    attack2_timer = 0.5f;
                    attackMode = AttackMode.Attack2;
                }
                Debug.Log("combo attack2");
            }
            else
            {
                if (combo_times_counter >= combo_max_times)
                {
                    m_state = DeathLordState.Rest;
                    combo_times_counter = 0;
                    m_rest_timer = UnityEngine.Random.Range(1f, 2f) * idel_rate;
                }
                else if (UnityEngine.Random.Range(0, 100) < 30)
                {
                    m_state = DeathLordState.Rest;
                    m_rest_timer = UnityEngine.Random.Range(1f, 2f) * idel_rate;
                }
            }
        }
        /// <summary>
        /// Needs attackTraget to be set, which Attack2 does; EndAttack2 sets it to null. Spawns the
        /// projectile as an enemy object and gives it a signed flight angle clamped to
        /// ±attack2_max_angle, then faces the target.
        /// </summary>
        private void BornReapHook()
        {
            extraDamageObject.bornExtraDamageObj(Creature.CreatureType.Enemy);
            bool needTurn = false;
            Vector3 hero_pos = attackTraget.transform.position;
            float dx = hero_pos.x - transform.position.x;
            float dy = hero_pos.y - transform.position.y;
            float angle = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
            if (dx * monster.getDir() < 0)
            {
                needTurn = true;
            }

            float angle_abs = Mathf.Abs(angle);
            if (angle_abs > 90)
            {
                angle_abs = 180 - angle_abs;
            }
            // A hero at (-4,1) gives 166°, folded to 14°, so fly_angle is 14. A hero at (2,-2)
            // gives 45°, which clamps to -25 because dy is negative.
            if (angle_abs < attack2_max_angle)
            {
                if (dy < 0)
                {
                    extraDamageObject.fly_angle = -angle_abs;
                }
                else
                {
                    extraDamageObject.fly_angle = angle_abs;
                }
            }
            else
            {
                if (dy < 0)
                {
                    extraDamageObject.fly_angle = -attack2_max_angle;
                }
                else
                {
                    extraDamageObject.fly_angle = attack2_max_angle;
                }
            }

            if (needTurn)
            {
                monster.changeDir(-monster.getDir());
            }
        }

        /// <summary>
        /// After the base handling, puts the boss in Normal and readies a counter: Attack0 with 70%
        /// odds, otherwise Attack1, clearing that attack's cooldown so it can fire at once.
        /// </summary>
        protected override void BeAttackedManyTimes()
        {
            base.BeAttackedManyTimes();

            m_state = DeathLordState.Normal;
            int random = UnityEngine.Random.Range(0, 100);
            if (random < 70)
            {
                attack0_timer = 0;
                attackMode = AttackMode.Attack0;
            }
            else
            {
                attack1_timer = 0;
                attackMode = AttackMode.Attack1;
            }
        }

        /// <summary>
        /// Ready waits for heroes, Rest idles on a timer, Normal and Rampage chase and attack, and
        /// Attack1_Move drives the dash.
        /// </summary>
        public enum DeathLordState//boss状态
        {
            Ready,
            Rest,
            Normal,
            Rampage,
            Attack1_Move,
        }

        #region unet

        void UNetVersion()
        {

        }

        /// <summary>
        /// This class writes no state of its own; the return value is just the base result.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool result = false;

            var baseResult = base.OnSerialize(writer, forceAll);
            result = result || baseResult;
            return result;
        }


        /// <summary>
        /// Reads only what the base class wrote, matching OnSerialize.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
