/*
 * On pickup, sends MsgSetupIsFollowing with true to the owner's object and all its children
 * through BroadcastMessage.
 */
using UnityEngine;

namespace Solvenex
{
    public class HunterSight : PropTreasure
    {
        protected override void PickUp()
        {
            base.PickUp();
            props.owner.BroadcastMessage("MsgSetupIsFollowing", true);
        }
    }
}
