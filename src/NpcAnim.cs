/*
 * Drives an NPC's Animator on layer 0 between idle, move and talking states by cross-fading.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class NpcAnim : MonoBehaviour
    {
        private Animator animator;
        /// <summary>
        /// Falls back to an Animator on a parent when this object has none.
        /// </summary>
        void Awake()
        {
            animator = GetComponent<Animator>();
            if (null == animator)
            {
                animator = GetComponentInParent<Animator>();
            }
        }

        /// <summary>
        /// Returns to idle only from move, and never while a transition is running.
        /// </summary>
        public void idle()
        {
            if (animator.IsInTransition(0))
                return;
            if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.move"))
                animator.CrossFade("idle", 0.1f);
        }

        /// <summary>
        /// From idle it starts the fade to move and returns false; it returns true only once move
        /// is the current state, so callers can poll until movement may begin.
        /// </summary>
        public bool move()
        {
            if (animator.IsInTransition(0))
                return false;
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            if (info.fullPathHash == Animator.StringToHash("Base Layer.idle"))
                animator.CrossFade("move", 0.1f);
            if (info.fullPathHash == Animator.StringToHash("Base Layer.move"))
                return true;
            return false;
        }

        public void talking()
        {
            animator.CrossFade("talking", 0.1f);
        }
    }

}
