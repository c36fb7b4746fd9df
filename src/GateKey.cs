/*
 * A pickup item whose local pickup check accepts every player id.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class GateKey : Item
    {
        protected override void Start()
        {
            base.Start();
        }

        public override bool PickUpOnLocal(NetworkInstanceId player_id)
        {
            return true;
        }
    }
}
