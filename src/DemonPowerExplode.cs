/*
 * Networked animator effect that adds no state of its own. Init and deserialization forward to
 * Effect_Animator. Serialization writes only what the base writes and returns the base's result.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    public class DemonPowerExplode : Effect_Animator
    {
        public override void init()
        {
            base.init();
        }

        void UNetVersion() {}

        public override bool OnSerialize (NetworkWriter writer, bool forceAll)
        {
            bool wroteSomething = false;

            bool result = base.OnSerialize(writer, forceAll);
            wroteSomething = wroteSomething || result;

            return wroteSomething;
        }

        public override void OnDeserialize (NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
