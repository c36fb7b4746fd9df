/*
 * HumanAppearance variant with two public randomization switches and a private seed; it syncs no
 * state of its own, and both network hooks defer to the base.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class NpcAppearance : HumanAppearance
    {
        private int npc_seed = 0;
        public bool random_helmet = true;
        public bool random_clothes = true;

        #region Unity M_New Network Engine Generate

        private void UNetVersion()
        {
        }

        /// <summary>
        /// Returns only what the base serializer reports.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool flag = default(bool);
            bool flag2 = base.OnSerialize(writer, forceAll);
            return flag || flag2;
        }
        #endregion
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
