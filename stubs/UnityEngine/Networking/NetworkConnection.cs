// Stand-in for UnityEngine.Networking.NetworkConnection (UNet HLAPI). The host has one connection each way between
// its server and its own client, both with connectionId 0, as in UNet; it also remembers which player controller
// ids were added on it, so that AddPlayerForConnection refuses an id in use.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int connectionId;

        // The player objects added for this connection, by playerControllerId.
        internal readonly Dictionary<short, GameObject> players = new Dictionary<short, GameObject>();

        internal NetworkConnection(int connectionId)
        {
            this.connectionId = connectionId;
        }
    }
}
