/*
 * Timed particle pickup effect: the system is cleared, stopped and replayed on init, stopped after
 * duration seconds, and the effect becomes reusable for the pool two seconds after that.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class GetSupplyEffect : Effect
    {
        public ParticleSystem mParticleSystem;

        public float duration;
        private float duration_timer;
        private float stop_timer;

        public override void init()
        {
            base.init();
            duration_timer = duration;
            stop_timer = 0;
            mParticleSystem.Clear();
            mParticleSystem.Stop();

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
                    // The reuse point is duration plus this tail, so a duration of 0.5 s means the
                    // object returns to the pool after about 2.5 s.
                    stop_timer = 2;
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
