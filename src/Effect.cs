/*
 * Base for pooled visual effects: init clears the reusable flag, looks up the DDSystem on the
 * object named system if it is not set yet, and plays effect_se unless it is empty. Start runs the
 * first init.
 */
using UnityEngine;
using System;

namespace Solvenex
{
    public class Effect : Entity
    {
        public string effect_se;

        [NonSerialized]
        public bool can_reues;

        protected override void Start()
        {
            base.Start();
            init();
        }

        public virtual void init()
        {
            can_reues = false;
            if (null == ddSystem)
            {
                ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            }

            if (!effect_se.Equals(string.Empty))
            {
                ddSystem.audioMgr.playSoundEffect(effect_se);
            }
        }
    }
}
