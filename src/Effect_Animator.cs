/*
 * Animator-driven effect that restarts layer 0 on every init and marks itself reusable once that
 * layer's current state passes normalized time 2, meaning two full lengths of its clip have
 * elapsed.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Effect_Animator : Effect
    {
        private Animator animator;

        protected override void Start()
        {
            base.Start();
            if (null == animator)
            {
                animator = GetComponent<Animator>();
            }
        }

        protected override void Update()
        {
            base.Update();

            if (!can_reues)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 2)
                {
                    can_reues = true;
                }
            }
        }

        public override void init()
        {
            base.init();

            // Effect.Start calls init before this class's Start reaches its own lookup, so the
            // Animator must also be fetched here.
            if (null == animator)
            {
                animator = GetComponent<Animator>();
            }
            animator.Play(0, 0, 0);
        }
    }
}
