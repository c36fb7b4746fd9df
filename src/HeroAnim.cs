/*
 * Drives a networked hero's Animator on layer 0. Public action methods refresh the current and
 * next state, refuse or redirect when that state does not allow the action, and then cross-fade or
 * play a state or set bool parameters that the controller's transitions read. During attacks, bool
 * changes are made locally and also sent as a command that the server relays by RPC to every
 * client's copy. Each frame, Update refreshes the state snapshot and, when an attack, skill or
 * special state begins, the local player sends the hero the override clip name for that state, at
 * most once per 0.3 s. Clip availability and names come from the AnimatorOverrideController, where
 * clips can also be swapped per state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    /// <summary>
    /// 这个类是用在网络版本上面的，继承自networkbehavior
    /// </summary>
    public class HeroAnim : NetworkBehaviour
    {
        /// <summary>
        /// Sibling hero component fetched in Start; doAction sends it the override clip name of
        /// each action the local player starts.
        /// </summary>
        HeroBase hero;

        /// <summary>
        /// Cached in Start, or fetched by ChangeStateClip if that method runs first. Every state
        /// check in this class reads layer 0 of this Animator.
        /// </summary>
        [System.NonSerialized]
        public Animator animator;

        /// <summary>
        /// Snapshot of layer 0's current state, written only by UpdateStateInfo (and once in
        /// Start). The query methods near the end read this snapshot without refreshing it, so they
        /// report the state as of the last Update or action call.
        /// </summary>
        [System.NonSerialized]
        public AnimatorStateInfo cur_stateInfo; // current state

        /// <summary>
        /// Snapshot of the destination state of the transition in progress. The action methods
        /// check IsInTransition(0) before deciding whether to act on it.
        /// </summary>
        public AnimatorStateInfo next_stateInfo; // next state

        // record last frame state name
        int lastFrame_NextState_nameHash;  // hash code of animation state name.
        /// <summary>
        /// Both last-frame hashes start at 0, so the first Update treats a matching state as newly
        /// entered. Comparing against them makes each state entry call doAction once, not on every
        /// frame the state lasts.
        /// </summary>
        int lastFrame_CurrentState_nameHash;

        //==== action flags 
        float reset_to_move_timer = 0.0f;

        // playe do action timer

        float doAction_timer = 0.0f;
        /// <summary>
        /// False while doAction is cooling down. Update counts doAction_timer down and sets this
        /// back to true once the timer drops below zero.
        /// </summary>
        bool can_doAction = true;

        /// <summary>
        /// Caches components and takes a first current-state snapshot. Every other method except
        /// ChangeStateClip uses the animator cached here, so Start must have run before they are
        /// called.
        /// </summary>
        void Start()
        {
            animator = GetComponent<Animator>();
            hero = GetComponent<HeroBase>();

            //==== state Info name init
            cur_stateInfo = animator.GetCurrentAnimatorStateInfo(0);

        }

        // Update is called once per frame
        void Update()
        {
            // The state must be refreshed first, or the entry checks below would compare the
            // previous frame's hashes with themselves.
            UpdateStateInfo();

            // Cooldown countdown for doAction. The test is strictly below zero, so a timer that
            // reaches exactly 0.0 waits one more frame. For example, 0.3 s at a steady 60 fps
            // releases after about 19 frames.
            if(can_doAction == false)
            {
                doAction_timer -= Time.deltaTime;
                if (doAction_timer < 0.0f)
                {
                    //===== release do action wait
                    can_doAction = true;
                }
            }

            //==== check single trigger event
            if (next_stateInfo.fullPathHash != lastFrame_NextState_nameHash)
            {
                // Reached only on a frame where the destination hash differs from last frame's,
                // which is when a transition toward a new state starts. Each listed state is
                // passed by name to doAction. Any other destination, including no transition, does
                // nothing. The hashes are full paths, so states inside the attack or skill
                // sub-machines carry that sub-machine's name in the string.
                if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.dashAttack"))
                {
                    doAction("dashAttack");
                }
                else if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA"))
                {
                    doAction("attackA");
                }
                else if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA"))
                {
                    doAction("attackAA");
                }
                else if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAA"))
                {
                    doAction("attackAAA");
                }
                else if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAAA"))
                {
                    doAction("attackAAAA");
                }
                else if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.jump_attack"))
                {
                    doAction("jump_attack");
                }
                else if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.skill.skill"))
                {
                    doAction("skill");
                }
                else if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.specialAction"))
                {
                    doAction("specialAction");
                }
                else if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.specialAction2"))
                {
                    doAction("specialAction2");
                }
            }
            // Stored unconditionally so the change is noticed only once, on the first frame it
            // appears.
            lastFrame_NextState_nameHash = next_stateInfo.fullPathHash;

            // Same mapping for the current state, which fires when a blend finishes or when Play
            // enters a state with no blend. A state first seen as next and then as current can
            // reach doAction twice; the 0.3 s gate set by the first call drops the second if it
            // comes within that time.
            if (cur_stateInfo.fullPathHash != lastFrame_CurrentState_nameHash)
            {
                if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.dashAttack"))
                {
                    doAction("dashAttack");
                }
                else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA"))
                {
                    doAction("attackA");
                }
                else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA"))
                {
                    doAction("attackAA");
                }
                else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAA"))
                {
                    doAction("attackAAA");
                }
                else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAAA"))
                {
                    doAction("attackAAAA");
                }
                else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.jump_attack"))
                {
                    doAction("jump_attack");
                }
                else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.skill.skill"))
                {
                    doAction("skill");
                }
                else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.specialAction"))
                {
                    doAction("specialAction");
                }
                else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.specialAction2"))
                {
                    doAction("specialAction2");
                }
            }
            lastFrame_CurrentState_nameHash = cur_stateInfo.fullPathHash;

            // Turns to_move into a short pulse: setToMove_param sets it and loads 0.15 s, and this
            // block clears it once the time runs out. That is about nine or ten frames at 60 fps.
            // A timer at 0 is idle and skipped.
            if (reset_to_move_timer > 0.0f)
            {
                reset_to_move_timer -= Time.deltaTime;
                if (reset_to_move_timer <= 0.0f)
                {
                    animator.SetBool("to_move", false);
                    reset_to_move_timer = 0.0f;
                }
            }
        }

        /// <summary>
        /// Reads both snapshots from layer 0. Each public action method calls this first so its
        /// decisions use this frame's state, not the one cached at the start of Update.
        /// </summary>
        void UpdateStateInfo()
        {
            cur_stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            next_stateInfo = animator.GetNextAnimatorStateInfo(0);
        }

        /// <summary>
        /// Raises to_move and starts the 0.15 s timer that Update uses to lower it again. A second
        /// call restarts the timer.
        /// </summary>
        public void setToMove_param()
        {
            animator.SetBool("to_move", true);
            reset_to_move_timer = 0.15f;
        }

        /// <summary>
        /// UNET runs a Command on the server; the server then broadcasts the value through the RPC.
        /// Callers also set the bool locally first, so their own client reacts without waiting for
        /// the round trip.
        /// </summary>
        [Command]
        public void CmdSetAnimatorBool(string param, bool result)
        {
            RpcSetAnimatorBool(param, result);
        }

        /// <summary>
        /// Runs on every client, including the caller's. The caller's bool is set again to the
        /// value it already set locally.
        /// </summary>
        [ClientRpc]
        void RpcSetAnimatorBool(string param, bool result)
        {
            animator.SetBool(param, result);
        }

        /// <summary>
        /// Returns true only when the hero is already in move. From idle or jump it starts a 0.04 s
        /// cross-fade but still returns false on this call, because the snapshot was taken before
        /// the fade. During any transition it does nothing and returns false.
        /// </summary>
        public bool move()
        {
            UpdateStateInfo();
            if (animator.IsInTransition(0))
                return false;

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle") || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.jump"))
                animator.CrossFade("move", 0.04f);

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Promotes move to run with a 0.05 s cross-fade. It is ignored during a transition or from
        /// any other state.
        /// </summary>
        public void run()
        {

            UpdateStateInfo();

            if (animator.IsInTransition(0))
                return;

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
                animator.CrossFade("run", 0.05f);
        }

        /// <summary>
        /// Handles an attack press. The chosen step depends on the current state: start a combo,
        /// chain the next combo hit, flag a follow-up, or start a dash or jump attack. Each chain
        /// step also requires the next hit's clip to be overridden, as checked by isExistClip.
        /// </summary>
        public void attackA()
        {
            UpdateStateInfo();
            if (animator.IsInTransition(0))
            {
                // If a combo hit is already blending out toward idle, move or run, a late press
                // jumps straight into the next hit with Play, which cancels the blend. For
                // example, attackA fading to idle with an attackAA clip present plays
                // attack.attackAA.
                if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle") || next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move") || next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
                {
                    if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA") && isExistClip("attackAA"))
                    {
                        animator.Play("attack.attackAA");
                    }
                    else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA") && isExistClip("attackAAA"))
                    {
                        animator.Play("attack.attackAAA");
                    }
                    else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAA") && isExistClip("attackAAAA"))
                    {
                        animator.Play("attack.attackAAAA");
                    }

                }
                // Any other transition ignores the press, so parameters are never changed while a
                // blend is in progress.
                return;
            }


            // An attack press withdraws any pending special-action request from SP_Attack.
            animator.SetBool("to_sp", false);
            CmdSetAnimatorBool("to_sp", false);

            // From run the press becomes a dash attack. Clearing a stops a stale follow-up flag
            // from firing as soon as the dash ends.
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                animator.CrossFade("dashAttack", 0.05f);
                animator.SetBool("a", false);
                CmdSetAnimatorBool("a", false);
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.dashAttack"))
            {
                // During a dash attack, jump attack or special action, the press only raises a.
                // The controller's transitions decide when the follow-up happens.
                animator.SetBool("a", true);
                animator.SetBool("a_aa", false);
                CmdSetAnimatorBool("a", true);
                CmdSetAnimatorBool("a_aa", false);
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.jump_attack"))
            {
                animator.SetBool("a", true);
                animator.SetBool("a_aa", false);
                CmdSetAnimatorBool("a", true);
                CmdSetAnimatorBool("a_aa", false);
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.specialAction"))
            {
                animator.SetBool("a", true);
                animator.SetBool("a_aa", false);
                CmdSetAnimatorBool("a", true);
                CmdSetAnimatorBool("a_aa", false);
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle") || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
            {
                // Starts the combo from idle or move and clears chain flags left over from an
                // earlier combo.
                animator.CrossFade("attackA", 0.1f);
                // A zero-length update applies the cross-fade right away, so state info read later
                // in this frame already reflects it.
                animator.Update(0.0f);
                animator.SetBool("a_aa", false);
                animator.SetBool("attack_2_skill", false);
                CmdSetAnimatorBool("a_aa", false);
                CmdSetAnimatorBool("attack_2_skill", false);
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA") && isExistClip("attackAA"))
            {
                // Early in a hit (below 70% of its normalized time, which counts loops as whole
                // numbers), the press only queues the next hit through a flag. Later presses play
                // it at once. For example, 0.5 sets a_aa, while 0.8 calls Play("attack.attackAA").
                if (cur_stateInfo.normalizedTime < 0.7f)
                {
                    animator.SetBool("a_aa", true);
                    animator.SetBool("aa_aaa", false);
                    animator.SetBool("attack_2_skill", false);
                    CmdSetAnimatorBool("a_aa", true);
                    CmdSetAnimatorBool("aa_aaa", false);
                    CmdSetAnimatorBool("attack_2_skill", false);
                }
                else
                {
                    // The immediate Play is skipped when the state is heading into fellDown, die
                    // or a hit reaction, so an attack press cannot cancel those.
                    if ((next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.fellDown")) && (next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.die")) && (next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.beAttackedA")) && (next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.beAttackedB")))
                    {
                        animator.Play("attack.attackAA");
                        Debug.Log("play atackaa");
                    }

                }
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA") && isExistClip("attackAAA"))
            {
                // Same rule one step further: attackAA queues or plays attackAAA and clears the
                // flag for the step after it.
                if (cur_stateInfo.normalizedTime < 0.7f)
                {
                    animator.SetBool("aa_aaa", true);
                    animator.SetBool("aaa_aaaa", false);
                    animator.SetBool("attack_2_skill", false);
                    CmdSetAnimatorBool("aa_aaa", true);
                    CmdSetAnimatorBool("aaa_aaaa", false);
                    CmdSetAnimatorBool("attack_2_skill", false);
                }
                else
                {
                    if ((next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.fellDown")) && (next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.die")) && (next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.beAttackedA")) && (next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.beAttackedB")))
                    {
                        animator.Play("attack.attackAAA");
                        Debug.Log("play atackaaa");
                    }
                }
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAA") && isExistClip("attackAAAA"))
            {
                // The last link: attackAAA queues or plays attackAAAA. No flag exists beyond this
                // step, so the combo has at most four hits.
                if (cur_stateInfo.normalizedTime < 0.7f)
                {
                    animator.SetBool("aaa_aaaa", true);
                    animator.SetBool("attack_2_skill", false);
                    CmdSetAnimatorBool("aaa_aaaa", true);
                    CmdSetAnimatorBool("attack_2_skill", false);

                }
                else
                {
                    if ((next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.fellDown")) && (next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.die")) && (next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.beAttackedA")) && (next_stateInfo.fullPathHash != Animator.StringToHash("Base Layer.beAttackedB")))
                    {
                        animator.Play("attack.attackAAAA");
                        Debug.Log("play atackaaaa");
                    }
                }

            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.jump") && isExistClip("jump_attack"))
            {
                // From jump the press becomes a jump attack, if the hero has that clip, and the
                // follow-up flag a is cleared.
                animator.CrossFade("jump_attack", 0.1f);
                animator.SetBool("a", false);
                CmdSetAnimatorBool("a", false);
            }

        }


        /// <summary>
        /// Handles a special-action press. From idle, move or run it cross-fades into
        /// specialAction. From a combo hit or a dash attack it raises to_sp for the controller and
        /// clears the pending next-hit flag, so the two requests do not compete.
        /// </summary>
        public void SP_Attack()
        {

            UpdateStateInfo();
            if (animator.IsInTransition(0))
            {
                // A press while blending toward idle, move or run starts the special action at
                // once with a longer 0.1 s blend. Other transitions ignore it.
                if (next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle") || next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move") || next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
                {
                    animator.CrossFade("specialAction", 0.1f);
                }
                return;
            }


            // Clears the attack follow-up flag so a queued attack does not follow the special
            // action.
            animator.SetBool("a", false);
            CmdSetAnimatorBool("a", false);

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle") || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move") || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                animator.CrossFade("specialAction", 0.05f);
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA"))
            {
                // In each combo hit, only the flag for the following hit is cleared, because that
                // is the one that could still fire.
                animator.SetBool("to_sp", true);
                animator.SetBool("a_aa", false);
                CmdSetAnimatorBool("to_sp", true);
                CmdSetAnimatorBool("a_aa", false);
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA"))
            {
                animator.SetBool("to_sp", true);
                animator.SetBool("aa_aaa", false);
                CmdSetAnimatorBool("to_sp", true);
                CmdSetAnimatorBool("aa_aaa", false);
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAA"))
            {
                animator.SetBool("to_sp", true);
                animator.SetBool("aaa_aaaa", false);
                CmdSetAnimatorBool("to_sp", true);
                CmdSetAnimatorBool("aaa_aaaa", false);
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAAA"))
            {
                // attackAAAA and dashAttack have no next-hit flag to clear, so only to_sp is
                // raised.
                animator.SetBool("to_sp", true);
                CmdSetAnimatorBool("to_sp", true);
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.dashAttack"))
            {
                animator.SetBool("to_sp", true);
                CmdSetAnimatorBool("to_sp", true);
            }
        }

        /// <summary>
        /// Plays a hit reaction unless the hero is in the fourth combo hit or is in, or heading
        /// into, fellDown or die. In those cases the call is ignored.
        /// </summary>
        public void beAttacked(int times)
        {
            UpdateStateInfo();

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAAA"))
            {
                return;
            }

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.fellDown") || next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.fellDown"))
            {
                return;
            }

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.die") || next_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.die"))
            {
                return;
            }

            // The parity of times picks the reaction. For example, 3 gives beAttackedB and 4 gives
            // beAttackedA, so consecutive counts alternate the two animations.
            if (times % 2 == 0)
                animator.CrossFade("beAttackedA", 0.03f);
            else
                animator.CrossFade("beAttackedB", 0.03f);
        }

        /// <summary>
        /// Jumps straight into die on layer 0, with no blend and no state check.
        /// </summary>
        public void die()
        {
            animator.Play("die", 0);
        }

        /// <summary>
        /// Returns to idle only from move, jump or run when no transition is running. Attacks and
        /// reactions are left to finish through the controller.
        /// </summary>
        public void idle()
        {
            UpdateStateInfo();
            if (animator.IsInTransition(0))
                return;

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.jump")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                animator.Play("idle", 0);
            }
        }

        /// <summary>
        /// Starts a jump from idle, move or run. There is no transition check here, unlike move.
        /// Returns true only when the jump was started.
        /// </summary>
        public bool jump()
        {
            UpdateStateInfo();
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                animator.CrossFade("jump", 0.05f);
                // Both landing flags start false for the new jump; jump_to_idle and jump_to_move
                // raise one of them later to pick where the jump ends.
                animator.SetBool("jump_idle", false);
                animator.SetBool("jump_move", false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the landing target for an active jump. These setters do not check state, so calling
        /// them outside a jump leaves the flag raised until the next jump call clears it.
        /// </summary>
        public void jump_to_idle()
        {
            animator.SetBool("jump_idle", true);
        }

        public void jump_to_move()
        {
            animator.SetBool("jump_move", true);
        }

        /// <summary>
        /// Knocks the hero down from any state except die, even during a transition.
        /// </summary>
        public void fellDown()
        {
            UpdateStateInfo();
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.die"))
                return;

            animator.CrossFade("fellDown", 0.1f);
            // Applies the cross-fade immediately, so a beAttacked call later in the same frame
            // already sees fellDown and returns early.
            animator.Update(0.0f);
        }

        /// <summary>
        /// Returns true only when the skill state was started directly. The hero must have an
        /// overridden skill clip, and no transition may be running.
        /// </summary>
        public bool skill()
        {
            UpdateStateInfo();
            // The clip check comes first, so a hero without a skill clip returns false from any
            // state.
            if (!isExistClip("skill"))
                return false;

            if (animator.IsInTransition(0))
                return false;

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                animator.CrossFade("skill", 0.1f);
                return true;
            }
            else if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAA")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAAA"))
            {
                // During a combo hit the skill is only requested through attack_2_skill, with the
                // attack and special flags cleared so they cannot win. It returns false because
                // the controller, not this call, performs the change.
                animator.SetBool("attack_2_skill", true);
                animator.SetBool("a", false);
                animator.SetBool("to_sp", false);
                return false;
            }

            return false;
        }


        /// <summary>
        /// Like Trapped and DrinkPotion: starts its state only from idle, move or run outside a
        /// transition, and reports whether it did.
        /// </summary>
        public bool ActiveItem()
        {
            UpdateStateInfo();
            if (animator.IsInTransition(0))
                return false;

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                animator.CrossFade("itemActivate", 0.1f);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Same gate as ActiveItem, cross-fading into trapped.
        /// </summary>
        public bool Trapped()
        {
            UpdateStateInfo();
            if (animator.IsInTransition(0))
                return false;

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                animator.CrossFade("trapped", 0.1f);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same gate as ActiveItem, cross-fading into drinkPotion.
        /// </summary>
        public bool DrinkPotion()
        {
            UpdateStateInfo();
            if (animator.IsInTransition(0))
                return false;

            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                animator.CrossFade("drinkPotion", 0.1f);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts praying only from idle or move, without a transition check and without a return
        /// value.
        /// </summary>
        public void Pray()
        {
            UpdateStateInfo();
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
                animator.CrossFade("pray", 0.1f);
        }

        /// <summary>
        /// Leaves die only through revive; the call is ignored in every other state.
        /// </summary>
        public void Revive()
        {
            UpdateStateInfo();
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.die"))
            {
                animator.CrossFade("revive", 0.1f);
            }

        }

        /// <summary>
        /// Restarts idle from its first frame on layer 0, whatever the current state is.
        /// </summary>
        public void StopPray()
        {
            UpdateStateInfo();
            animator.Play("idle", 0, 0.0f);

        }
        /// <summary>
        /// Reports whether the override controller replaces the clip whose original name is
        /// state_name. The first pair with that original name decides: no override clip, or an
        /// override with the same name as the original, counts as not present. No matching pair
        /// also gives false.
        /// </summary>
        bool isExistClip(string state_name)
        {
            AnimatorOverrideController overrideController = animator.runtimeAnimatorController as AnimatorOverrideController;

            foreach (AnimationClipPair clipPair in overrideController.clips)
            {
                if (state_name.Equals(clipPair.originalClip.name))
                {
                    // A same-named override is treated as the original clip left in place, so a
                    // step gated by this check is skipped for that hero.
                    if (null == clipPair.overrideClip || clipPair.originalClip.name.Equals(clipPair.overrideClip.name))
                        return false;
                    else
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Sets clip as the override for every pair whose original clip name equals stateName. A
        /// null clip clears those overrides. Pairs with no match are left unchanged.
        /// </summary>
        public void ChangeStateClip(string stateName, AnimationClip clip)
        {
            // The animator may not be cached yet when this runs before Start, so it is fetched
            // here.
            if (null == animator)
                animator = GetComponent<Animator>();

            AnimatorOverrideController overrideController = animator.runtimeAnimatorController as AnimatorOverrideController;

            {
                var overrides = overrideController.clips;

                foreach (var pair in overrides)
                {
                    if (pair.originalClip.name == stateName)
                    {
                        // The loop only edits the pairs in the array. The whole array is written
                        // back through the clips setter afterwards.
                        pair.overrideClip = clip;
                    }
                }
                // set
                overrideController.clips = overrides;
            }
        }

        /// <summary>
        /// Reverse lookup: returns the original clip name of the first pair whose override is named
        /// clipName, or an empty string if none matches.
        /// </summary>
        public string GetStateNameByClipName(string clipName)
        {
            AnimatorOverrideController overrideController = animator.runtimeAnimatorController as AnimatorOverrideController;

            {
                var overrides = overrideController.clips;

                foreach (var pair in overrides)
                {
                    if ((null != pair.overrideClip) && pair.overrideClip.name.Equals(clipName))
                    {
                        return pair.originalClip.name;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the override clip name of the first pair whose original name is state_name. It
        /// returns an empty string when that pair has no override or when no pair matches.
        /// </summary>
        public string GetClipNameByState(string state_name)
        {
            AnimatorOverrideController overrideController = animator.runtimeAnimatorController as AnimatorOverrideController;
            foreach (var pair in overrideController.clips)
            {
                if (pair.originalClip.name.Equals(state_name))
                {
                    if (null != pair.overrideClip)
                        return pair.overrideClip.name;
                    else
                        return string.Empty;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Sends the override clip name mapped to state_name to the hero's CmdDoAction, then blocks
        /// further calls for 0.3 s. Unlike isExistClip, any non-null override is accepted, even one
        /// named like the original.
        /// </summary>
        void doAction(string state_name)
        {
            // Only the local player's copy sends, so one hero's action goes out once instead of
            // once from each client that shows it.
            if (!isLocalPlayer)
                return;

            //===== wait wait wait, not so quick, slow down XD
            if (can_doAction == false)
                return;

            AnimatorOverrideController overrideController = animator.runtimeAnimatorController as AnimatorOverrideController;
            foreach (var pair in overrideController.clips)
            {
                // The first pair with that original name and an override clip is used.
                if (pair.originalClip.name.Equals(state_name) && (null != pair.overrideClip))
                {
                    hero.CmdDoAction(pair.overrideClip.name);

                    // The cooldown starts only after a successful send. A lookup miss leaves the
                    // gate open.
                    can_doAction = false;
                    doAction_timer = 0.3f;
                    return;
                }
            }
            // No pair with an override matched, so nothing is sent and the cooldown is not
            // started.
            Debug.Log("do action can't find :" + state_name);
        }

        /// <summary>
        /// True in move or run, as seen in the last snapshot.
        /// </summary>
        public bool isMoving()
        {
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move") || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
                return true;

            return false;
        }

        /// <summary>
        /// Movement is allowed in idle, move, run, jump and jump_attack_end; every other state,
        /// including attacks, blocks it.
        /// </summary>
        public bool IsCanMove()
        {
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move") 
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.jump")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.jump_attack_end"))
                return true;

            return false;
        }

        /// <summary>
        /// True only when the last snapshot is idle.
        /// </summary>
        public bool IsIdle()
        {
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle") )
                return true;

            return false;
        }

        /// <summary>
        /// True only when the last snapshot is jump_attack.
        /// </summary>
        public bool isJumpAttack()
        {
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.jump_attack"))
                return true;
            return false;

        }

        /// <summary>
        /// True for any of the four combo hits inside the attack sub-machine.
        /// </summary>
        public bool isCommonAttack()
        {
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA") || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA")
        || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAA") || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAAA"))
                return true;
            return false;
        }

        /// <summary>
        /// True for a combo hit or the skill state. Dash attack, jump attack and special actions do
        /// not count.
        /// </summary>
        public bool isAttacking()
        {
            if (isCommonAttack() || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.skill.skill"))
                return true;

            return false;
        }

        /// <summary>
        /// True for either special action state in the last snapshot.
        /// </summary>
        public bool isSpecialAction()
        {
            if (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.specialAction")
                || cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.specialAction2"))
            {
                return true;
            }

            return false;
        }

        //设置动画参数
        public virtual void SetParament(string para, int value)
        {
            //设置有符号int参数值
            animator.SetInteger(para, value);
        }

    }
}
