/*
 * Base for usable items. Start caches the shared DDSystem from the "system" object and the Props
 * on the same object. Subclasses override Use and call base.Use.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class PropActive : NetworkBehaviour
    {
        protected DDSystem ddSystem;
        protected Props props;
        public bool isNeedTrap = false;

        public virtual void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            props = GetComponent<Props>();
        }

        public virtual void Use()
        {

        }
    }
}
