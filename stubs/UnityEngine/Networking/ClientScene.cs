// Stand-in for UnityEngine.Networking.ClientScene (UNet HLAPI), the client's view of the spawned objects. In this
// process the only client that sees objects is the host's own, so `objects` is the one table of spawned objects
// (NetworkServer fills it). AddPlayer goes straight to the server: NetworkManager.singleton.OnServerAddPlayer with the
// host's connection. Prefabs need no registering here: a client never spawns from a message.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class ClientScene
    {
        static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();

        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects { get { return s_Objects; } }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity identity;
            if (s_Objects.TryGetValue(netId, out identity) && identity != null)
            {
                return identity.gameObject;
            }
            return null;
        }

        public static void RegisterPrefab(GameObject prefab)
        {
        }

        public static bool AddPlayer(short playerControllerId)
        {
            if (NetworkServer.localConnection == null || NetworkManager.singleton == null)
            {
                Debug.LogError("ClientScene.AddPlayer: no host is running in this process to add player " + playerControllerId);
                return false;
            }
            NetworkManager.singleton.OnServerAddPlayer(NetworkServer.localConnection, playerControllerId);
            return true;
        }
    }
}
