/*
 * Particle-based effect that restarts every ParticleSystem on this object and its children at
 * init. After a one-second grace period, it marks itself reusable as soon as none of them has a
 * live particle.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Effect_Particle : Effect
    {
        protected ParticleSystem[] ps_arr;
        private float checkReuseDelay;

        protected override void Start()
        {
            base.Start();
            if (null == ps_arr)
            {
                ps_arr = GetComponentsInChildren<ParticleSystem>();
            }
        }

        public override void init()
        {
            base.init();
            // Effect.Start calls init before this class's Start runs its own lookup, so the array
            // is also fetched here on first use.
            if (null == ps_arr)
            {
                ps_arr = GetComponentsInChildren<ParticleSystem>();
            }
            foreach (ParticleSystem ps in ps_arr)
            {
                ps.Stop();
                ps.Clear();
                ps.Play();
                ps.startLifetime = ps.startLifetime;
            }

            // Without this delay the first check could run before any system has emitted, see zero
            // particles, and release the effect at once.
            checkReuseDelay = 1;
        }

        protected override void Update()
        {
            base.Update();
            if (can_reues)
            {
                return;
            }
            if (checkReuseDelay > 0)
            {
                checkReuseDelay -= Time.deltaTime;
                return;
            }
            bool hasLeftPar = true;
            foreach (ParticleSystem ps in ps_arr)
            {
                if (ps.particleCount > 0)
                {
                    hasLeftPar = false;
                    break;
                }
            }
            if (hasLeftPar)
            {
                can_reues = true;
            }
        }
    }
}
