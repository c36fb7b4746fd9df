/*
 * Single particle-system pickup effect: init restarts emission and the countdown, and Update stops
 * emission after duration seconds and marks the effect reusable for the pool one second later.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class GetMoneyEffect : Effect
    {
        public ParticleSystem mParticleSystem;

        public float duration;
        private float duration_timer;
        private float stop_timer;

        public override void init()
        {
            base.init();
            // With a duration of 0 or less the countdown never starts, so the effect is never
            // flagged reusable and stays in EffectsMgr's working list.
            duration_timer = duration;
            stop_timer = 0;
            mParticleSystem.Clear();
            mParticleSystem.Play();
        }

        protected override void Update()
        {
            base.Update();
            if (duration_timer > 0)
            {
                duration_timer -= Time.deltaTime;
                if (duration_timer <= 0)
                {
                    mParticleSystem.Stop();
                    stop_timer = 1;
                }
            }

            if (stop_timer > 0)
            {
                stop_timer -= Time.deltaTime;
                if (stop_timer <= 0)
                {
                    can_reues = true;
                }
            }
        }
    }
}
