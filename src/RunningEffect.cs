/*
 * Draws a single dust puff kicked up by running. init picks a random sprite, applies init_color,
 * gives the noumenon child a random uniform x/y scale, restores that child's original local
 * position and draws a random velocity. Each Update then grows or shrinks the child, lowers alpha
 * by alpha_speed per second and drifts this object by the velocity. When alpha or the x scale
 * reaches zero, the effect marks itself reusable.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class RunningEffect : Effect
    {
        public Color init_color;
        public Vector3 random_veloci;
        public Sprite[] sprite_dust;
        public float max_size = 0.5f;
        public float min_size = 0.2f;
        public float alpha_speed = 1.0f;            // alpha衰减速度
        public float size_speed = 0.2f;             // 变大/变小 速度
        public bool size_become_bigger = true;      // 是否逐渐变大

        private Vector3 veloci;
        private SpriteRenderer sr;
        private Transform noumenon;
        private Vector3 noumenon_init_pos;

        private void Awake()
        {
            // Captured once in Awake, before init or Update can change it, so every reuse restores
            // the authored offset.
            noumenon_init_pos = transform.FindChild("noumenon").localPosition;
        }

        public override void init()
        {
            base.init();
            int random_pic_index = UnityEngine.Random.Range(0, sprite_dust.Length);
            Sprite sprite = sprite_dust[random_pic_index];

            // These are looked up lazily because Effect.Start calls init before any other setup in
            // this class could run.
            if (null == noumenon)
            {
                noumenon = transform.FindChild("noumenon");
            }

            if (null == sr)
            {
                sr = noumenon.GetComponent<SpriteRenderer>();
            }
            sr.sprite = sprite;
            sr.color = init_color;

            // 随机 缩放grain的比例
            float scale_factor = UnityEngine.Random.Range(min_size, max_size);
            Vector3 offset_scale = Vector3.one;
            offset_scale.x = scale_factor;
            offset_scale.y = scale_factor;
            noumenon.localScale = offset_scale;

            noumenon.localPosition = noumenon_init_pos;
            // Each axis is uniform in plus or minus the configured value; veloci.z is never set,
            // so it stays 0, and Update ignores z anyway.
            veloci.x = UnityEngine.Random.Range(-random_veloci.x, random_veloci.x);
            veloci.y = UnityEngine.Random.Range(-random_veloci.y, random_veloci.y);
        }

        protected override void Update()
        {
            base.Update();
            // Either condition ends the puff: alpha reaching 0, or the x scale clamped to 0 when
            // size_become_bigger is false.
            if (sr.color.a > 0 && noumenon.localScale.x != 0)
            {
                #region size
                Color oriColor = sr.color;
                oriColor.a = 0;

                float change_scale = size_speed * Time.deltaTime;
                Vector3 ScaleOffset = noumenon.localScale;
                if (size_become_bigger)
                {
                    ScaleOffset.x += change_scale;
                    ScaleOffset.y += change_scale;
                }
                else
                {
                    ScaleOffset.x -= change_scale;
                    if (ScaleOffset.x < 0)
                    {
                        ScaleOffset.x = 0;
                    }
                    ScaleOffset.y -= change_scale;
                    if (ScaleOffset.y < 0)
                    {
                        ScaleOffset.y = 0;
                    }
                }

                noumenon.localScale = ScaleOffset;
                #endregion

                #region alpha
                // Example: an init_color alpha of 0.8 with alpha_speed 1 fades out in about 0.8 s,
                // and with size_speed 0.2 a growing puff adds about 0.16 to its scale in that
                // time.
                float change_alpha = alpha_speed * Time.deltaTime;
                Color alphaColor = sr.color;
                alphaColor.a -= change_alpha;
                if (alphaColor.a < 0)
                {
                    alphaColor.a = 0;
                }
                sr.color = alphaColor;
                #endregion

                #region move
                Vector3 veloci_offset = veloci * Time.deltaTime;
                Vector3 localPos = transform.localPosition;
                localPos.x += veloci_offset.x;
                localPos.y += veloci_offset.y;
                transform.localPosition = localPos;
                #endregion
            }
            else
            {
                if (!can_reues)
                {
                    can_reues = true;
                }
            }
        }
    }
}
