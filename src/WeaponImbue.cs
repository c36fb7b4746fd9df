/*
 * Drives the look of a weapon imbued with one of four elements. WeaponImbueOn activates that
 * element's effect object and plays its particles, sets a per-element _lightVector on the body
 * sprite's material, and tints the overlay sprite with alpha 0; Update then fades the overlay in
 * at 2 per second, so 0 to 1 takes 0.5 s. WeaponImbueOff resets _lightVector to (1,1,1), stops the
 * particles, fades the overlay out at 1 per second and queues the system. Update deactivates each
 * queued system once all of its particles have died. Start builds the queue and finds the sprites,
 * so it must run before On or Off.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
    public class WeaponImbue : MonoBehaviour
    {
        public enum WeaponImbueType
        { 
            fire,
            ice,
            poison,
            electricity
        }

        public GameObject fire_imbue;
        public GameObject ice_imbue;
        public GameObject poison_imbue;
        public GameObject electricity_imbue;

        /// <summary>
        /// Particle systems that have been stopped but may still have live particles; Update
        /// deactivates them one per frame once their particle count reaches zero.
        /// </summary>
        List<ParticleSystem> ps_wait_to_unactive;


        SpriteRenderer noumenon_sr;
        SpriteRenderer imbue_sr;
        /// <summary>
        /// On and Off always set these two flags to opposite values, so only one fade runs at a
        /// time.
        /// </summary>
        bool isToOpenImbueSr;
        bool isToCloseImbueSr;
        float delay_close_imbueSr_timer;

        void Start()
        {
            ps_wait_to_unactive = new List<ParticleSystem>();
            noumenon_sr = transform.FindChild("noumenon").GetComponent<SpriteRenderer>();
            imbue_sr = transform.FindChild("noumenon/imbue_effect").GetComponent<SpriteRenderer>();
            // The overlay is activated but made fully transparent, so the first fade-in starts
            // from invisible.
            imbue_sr.gameObject.SetActive(true);
            imbue_sr.color = Color.clear;

        }

        void Update()
        {
            if (ps_wait_to_unactive.Count > 0)
            {
                // Only the first drained system is taken each frame, because removing from the
                // list inside the foreach would break the enumeration; the rest are handled in
                // later frames.
                ParticleSystem ps_tmp = null;
                foreach (ParticleSystem ps in ps_wait_to_unactive)
                {
                    if (ps.particleCount == 0)
                    {
                        ps_tmp = ps;
                        break;
                    }
                }
                if (null != ps_tmp)
                {
                    ps_wait_to_unactive.Remove(ps_tmp);
                    ps_tmp.gameObject.SetActive(false);
                }
            }

            if (isToCloseImbueSr)
            {
                Color c_sr = imbue_sr.color;
                // Fades out at 1 alpha per second, so from full opacity it takes about one second.
                c_sr.a -= Time.deltaTime;
                imbue_sr.color = c_sr;
                if (c_sr.a <= 0)
                {
                    isToCloseImbueSr = false;
                }
            }
            if (isToOpenImbueSr)
            {
                Color c_sr = imbue_sr.color;
                c_sr.a += (Time.deltaTime * 2);
                imbue_sr.color = c_sr;
                if (c_sr.a >= 1)
                {
                    isToOpenImbueSr = false;
                }
            }
        }

        public void WeaponImbueOn(WeaponImbueType type)
        {
            GameObject go = null;
            // Each case picks the overlay colour with alpha 0; the open fade in Update then raises
            // the alpha.
            Color noumenon_color = Color.clear;
            switch (type)
            { 
                case WeaponImbueType.fire:
                    {
                        go = fire_imbue;
                        // The body material is tinted only when both the effect object and the
                        // body sprite exist.
                        if (null != go && null != noumenon_sr)
                        {
                            noumenon_sr.material.SetVector("_lightVector", new Vector4(1.4f, 1, 1));
                        }
                        noumenon_color.r = 1f;
                        noumenon_color.g = 0.4f;
                        noumenon_color.b = 0;
                        noumenon_color.a = 0f;
                        imbue_sr.color = noumenon_color;
                    }
                    break;
                case WeaponImbueType.ice:
                    {
                        go = ice_imbue;
                        if (null != go && null != noumenon_sr)
                        {
                            noumenon_sr.material.SetVector("_lightVector", new Vector4(1, 1.2f, 1.4f));
                        }
                        noumenon_color.r = 0.6f;
                        noumenon_color.g = 0.8f;
                        noumenon_color.b = 1f;
                        noumenon_color.a = 0f;
                        imbue_sr.color = noumenon_color;
                    }
                    break;
                case WeaponImbueType.poison:
                    {
                        go = poison_imbue;
                        if (null != go && null != noumenon_sr)
                        {
                            noumenon_sr.material.SetVector("_lightVector", new Vector4(1f, 1.4f, 1f));
                        }
                        noumenon_color.r = 0.23f;
                        noumenon_color.g = 1f;
                        noumenon_color.b = 0.23f;
                        noumenon_color.a = 0f;
                        imbue_sr.color = noumenon_color;
                    }
                    break;
                case WeaponImbueType.electricity:
                    {
                        go = electricity_imbue;
                        if (null != go && null != noumenon_sr)
                        {
                            noumenon_sr.material.SetVector("_lightVector", new Vector4(1.2f, 1, 1.4f));
                        }
                        noumenon_color.r = 0.47f;
                        noumenon_color.g = 0.2f;
                        noumenon_color.b = 1f;
                        noumenon_color.a = 0f;
                        imbue_sr.color = noumenon_color;
                    }
                    break;
            }
            if (null == go)
                return;
            isToCloseImbueSr = false;
            isToOpenImbueSr = true;
            go.SetActive(true);
            ParticleSystem ps = go.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                // Taking the system out of the queue stops Update from deactivating an effect that
                // was switched off and then quickly back on.
                ps_wait_to_unactive.Remove(ps);
                ps.Play();
                ps.startLifetime = ps.startLifetime;
            }
        }


        public void WeaponImbueOff(WeaponImbueType type)
        {
            GameObject go = null;

            switch (type)
            {
                case WeaponImbueType.fire:
                    go = fire_imbue;
                    break;
                case WeaponImbueType.ice:
                    go = ice_imbue;
                    break;
                case WeaponImbueType.poison:
                    go = poison_imbue;
                    break;
                case WeaponImbueType.electricity:
                    go = electricity_imbue;
                    break;
            }
            if (null == go)
                return;
            if (null != noumenon_sr)
            {
                noumenon_sr.material.SetVector("_lightVector", new Vector4(1, 1, 1));
            }
            isToCloseImbueSr = true;
            isToOpenImbueSr = false;
            // Stop lets live particles finish; the object stays active until Update sees the
            // particle count reach zero.
            ParticleSystem ps = go.GetComponent<ParticleSystem>();
            ps.Stop();
            ps_wait_to_unactive.Add(ps);
        }

        public void WeaponImbueOffAll()
        {
            // Calls Off for all four types, even ones not active, so each effect is stopped and
            // queued and the light vector is reset.
            foreach (WeaponImbueType type in System.Enum.GetValues(typeof(WeaponImbueType)))
            {
                WeaponImbueOff(type);
            }
            // Hides the overlay object at once instead of waiting for its fade to finish.
            if (imbue_sr != null)
            {
                imbue_sr.gameObject.SetActive(false);
            }
        }
    }
}
