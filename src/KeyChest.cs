/*
 * Chest subtype whose OpenChest currently just runs the base chest behavior.
 */
using UnityEngine;
using UnityEngine.Networking;
namespace Solvenex
{
public class KeyChest : Chest {

        public override void OpenChest (NetworkInstanceId playerId)
        {
            base.OpenChest (playerId);

    }
}
}
