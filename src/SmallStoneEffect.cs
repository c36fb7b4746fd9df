/*
 * Animates a small stone that pops up, bounces and fades. init resets both sprites to opaque white
 * and calls SetupStone with speed 2.5. Update simulates the height of the noumenon child under
 * gravity with damped bounces, and slides the whole object sideways and spins the child only while
 * the stone is in the air. Once the stone has settled after 2 seconds, the stone and its shadow
 * fade out.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class SmallStoneEffect : Effect
    {
        private Vector3 stone_speed;
        private float stone_rotate_speed;
        private float stone_time;
        private float stone_y_speed;
        private Transform noumenon;
        private SpriteRenderer stone_sr;
        private SpriteRenderer shadow_sr;

        protected override void Start()
        {
            // These lookups run before base.Start because Effect.Start calls init, which writes
            // both renderers' colours.
            noumenon = transform.FindChild("noumenon");
            stone_sr = noumenon.GetComponent<SpriteRenderer>();
            shadow_sr = transform.FindChild("shadow").GetComponent<SpriteRenderer>();
            base.Start();
        }

        public override void init()
        {
            base.init();
            stone_sr.color = Color.white;
            shadow_sr.color = Color.white;
            SetupStone(2.5f);
        }

        public void SetupStone(float speed)
        {
            stone_y_speed = UnityEngine.Random.Range(speed / 2, speed);
            // The horizontal direction is random and its length is a point inside the unit circle
            // scaled by a value in [speed/3, speed], so it can be anything up to speed; the spin
            // is proportional to that length.
            stone_speed = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(speed / 3, speed);
            stone_rotate_speed = stone_speed.magnitude;
            stone_time = 2.0f;
        }

        protected override void Update()
        {
            base.Update();
            if (can_reues)
            {
                return;
            }
            stone_y_speed += -10f * Time.deltaTime;
            Vector3 newPos = noumenon.localPosition;
            newPos.y += stone_y_speed * Time.deltaTime;
            if (newPos.y <= 0.02f)
            {
                // A bounce keeps 0.9 * 0.5 = 0.45 of the speed and reverses it, e.g. -2 becomes
                // 0.9, and cuts the spin by 20%.
                stone_y_speed *= 0.9f;
                stone_y_speed = -stone_y_speed * 0.5f;
                newPos.y = 0.02f;
                stone_rotate_speed = stone_rotate_speed * 0.8f;
            }
            noumenon.localPosition = newPos;

            if (newPos.y > 0.03f)
            {
                Vector3 moveOffset = transform.localPosition;
                moveOffset += stone_speed * Time.deltaTime;
                transform.localPosition = moveOffset;
                noumenon.Rotate(0, 0, -120 * stone_rotate_speed * Time.deltaTime);
            }

            stone_time -= Time.deltaTime;
            if (stone_time < 0 && newPos.y < 0.1f && stone_y_speed < 0.2f)
            {
                Color alpha = stone_sr.color;
                alpha.a -= 1.0f * Time.deltaTime;
                stone_sr.color = alpha;
                shadow_sr.color = alpha;
                if (alpha.a <= 0)
                {
                    can_reues = true;
                }
            }
            else if (stone_time < -10)
            {
                // Fallback for a stone that never settles: it becomes reusable 12 seconds after
                // init, the 2-second timer plus 10.
                can_reues = true;
            }
        }
    }
}
