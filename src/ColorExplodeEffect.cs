/*
 * Plays a two-layer particle burst with a light for a fixed time, then reports itself reusable to
 * the effect pool. init restarts both particle systems and the countdown, and SetColor, when
 * called, tints the particles and turns the light on. Update stops emission and the light once
 * duration runs out, then waits one more second before setting can_reues.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class ColorExplodeEffect : Effect
    {
        public ParticleSystem partical_inner;
        public ParticleSystem partical_smoke;
        public Light partical_light;

        public float duration;
        private float duration_timer;
        private float stop_timer;

        public override void init()
        {
            base.init();
            duration_timer = duration;
            stop_timer = 0;
            partical_inner.Clear();
            partical_inner.Play();
            partical_inner.startLifetime = partical_inner.startLifetime;

            partical_smoke.Clear();
            partical_smoke.Play();
            partical_smoke.startLifetime = partical_smoke.startLifetime;
        }

        public void SetColor(Color color)
        {
            Color inner_color = color;
            // The inner layer gets the same hue at half alpha, so an opaque red (1,0,0,1) becomes
            // (1,0,0,0.5) there while the smoke stays opaque.
            inner_color.a = 0.5f;
            partical_inner.startColor = inner_color;
            partical_smoke.startColor = color;

            partical_light.color = color;
            partical_light.enabled = true;
        }

        protected override void Update()
        {
            base.Update();
            if (can_reues)
            {
                return;
            }
            if (duration_timer > 0)
            {
                duration_timer -= Time.deltaTime;
                if (duration_timer <= 0)
                {
                    partical_inner.Stop();
                    partical_smoke.Stop();
                    partical_light.enabled = false;
                    // The one-second tail lets particles already emitted fade before the pool
                    // hides the object.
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
