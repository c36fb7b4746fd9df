/*
 * Randomizes a slash hit effect on each init by giving its slashEffect and moreEffect children the
 * same random tilt about the z axis and the same random x/y scale.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Effect_BeSlashed : Effect_Animator
    {
        public float random_rotation = 30;
        public float random_scale_max = 1.2f;
        public float random_scale_min = 0.7f;

        public override void init()
        {
            base.init();

            // An integer k in -50..50 goes through sin(pi/2 * k/50), so with random_rotation 30
            // and k = 25 the tilt is 30 * 0.707 ≈ 21.2 degrees. The dir * 10 below pushes it away
            // from zero to 31.2, and k = 0 gives 10.
            float offset_offset_rotation = Mathf.Sin(Mathf.PI/2.0f * UnityEngine.Random.Range(-50, 51) / 50.0f) * random_rotation;
            int dir = 1;
            if (offset_offset_rotation < 0)
            {
                dir = -1;
            }

            float random_scale = UnityEngine.Random.Range(random_scale_min, random_scale_max);
            Vector3 scale = transform.localScale;
            scale.x = random_scale;
            scale.y = random_scale;

            Transform slashEffect = transform.FindChild("slashEffect");
            Transform more = transform.FindChild("moreEffect");
            slashEffect.localRotation = Quaternion.identity;
            slashEffect.Rotate(Vector3.forward, offset_offset_rotation + dir * 10);
            more.localRotation = Quaternion.identity;
            more.Rotate(Vector3.forward, offset_offset_rotation + dir * 10);

            slashEffect.localScale = scale;
            more.localScale = scale;
        }
    }
}
