// Stand-in for UnityEngine.Networking.NetworkServer (UNet HLAPI): the server half of the host. It is active from
// NetworkManager.StartHost to StopHost. Spawn gives netIds 1, 2, ... and puts the object in ClientScene.objects (the
// one table of spawned objects: server and client share it in this process), then calls OnStartClient on its
// NetworkBehaviours (the host's client sees it at once), and OnStartLocalPlayer for a player added with
// AddPlayerForConnection. While the server is active, every scene load spawns the scene's active objects carrying a
// NetworkIdentity, after their Awake and before their Start (SceneManager.sceneLoaded). Unlike UNet, which also
// activates inactive scene objects with a NetworkIdentity and spawns them, an inactive one stays unspawned here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public sealed class NetworkServer
    {
        static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        static readonly ReadOnlyCollection<NetworkConnection> s_ConnectionsView = s_Connections.AsReadOnly();
        static readonly Dictionary<short, NetworkMessageDelegate> s_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        static uint s_NextNetId = 1;

        NetworkServer()
        {
        }

        public static bool active { get; private set; }

        // The host's connection to its own client (connectionId 0), while the server is active.
        internal static NetworkConnection localConnection { get; private set; }

        public static ReadOnlyCollection<NetworkConnection> connections { get { return s_ConnectionsView; } }

        // Starts the server; a server already started goes on as it is.
        internal static void Listen()
        {
            if (!active)
            {
                active = true;
                localConnection = new NetworkConnection(0);
                s_Connections.Add(localConnection);
            }
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        // A client of another machine connects: a connection of its own, with the next id, and no player yet.
        internal static NetworkConnection Connect()
        {
            NetworkConnection conn = new NetworkConnection(s_Connections.Count);
            s_Connections.Add(conn);
            return conn;
        }

        // Stops the server: no connections, no handlers, and every spawned object back to unspawned.
        internal static void Shutdown()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            active = false;
            localConnection = null;
            s_Connections.Clear();
            s_Handlers.Clear();
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(ClientScene.objects.Values))
            {
                if (identity != null)
                {
                    identity.ClearSpawned();
                }
            }
            ClientScene.objects.Clear();
        }

        // For NetworkHost.Reset: also restarts the netIds at 1.
        internal static void Reset()
        {
            Shutdown();
            s_NextNetId = 1;
        }

        static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            SpawnObjects();
        }

        // Spawns the active objects carrying a NetworkIdentity that are not spawned yet, in the order the engine
        // finds them.
        internal static void SpawnObjects()
        {
            if (!active)
            {
                return;
            }
            foreach (NetworkIdentity identity in UnityEngine.Object.FindObjectsOfType<NetworkIdentity>())
            {
                if (!identity.IsSpawned)
                {
                    SpawnIdentity(identity);
                }
            }
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            s_Handlers[msgType] = handler;
        }

        // A message from the host's client, delivered at once to the handler registered for its id.
        internal static void HandleMessage(short msgType, NetworkWriter writer)
        {
            NetworkMessageDelegate handler;
            if (!active || !s_Handlers.TryGetValue(msgType, out handler))
            {
                Debug.LogError("Unknown message ID " + msgType + " connId:0");
                return;
            }
            NetworkMessage message = new NetworkMessage();
            message.msgType = msgType;
            message.conn = localConnection;
            message.reader = new NetworkReader(writer.ToArray());
            try
            {
                handler(message);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            if (!identity.IsSpawned)
            {
                SpawnIdentity(identity);
            }
        }

        static void SpawnIdentity(NetworkIdentity identity)
        {
            NetworkInstanceId netId = new NetworkInstanceId(s_NextNetId++);
            identity.SetSpawned(netId, NetworkClient.active);
            ClientScene.objects[netId] = identity;
            if (!identity.isClient)
            {
                return;
            }
            foreach (NetworkBehaviour behaviour in identity.GetComponents<NetworkBehaviour>())
            {
                try
                {
                    behaviour.OnStartClient();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            if (identity.isLocalPlayer)
            {
                foreach (NetworkBehaviour behaviour in identity.GetComponents<NetworkBehaviour>())
                {
                    try
                    {
                        behaviour.OnStartLocalPlayer();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            GameObject current;
            // As in UNet, an id is in use only while its player object lives.
            if (conn.players.TryGetValue(playerControllerId, out current) && current != null)
            {
                Debug.LogError("AddPlayer: playerControllerId of " + playerControllerId + " already in use.");
                return false;
            }
            conn.players[playerControllerId] = player;
            identity.SetLocalPlayer(playerControllerId);
            Spawn(player);
            return true;
        }

        // Unspawns the object (OnNetworkDestroy on its NetworkBehaviours, as the host's client sees it go) and
        // destroys it.
        public static void Destroy(GameObject obj)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null && identity.IsSpawned)
            {
                ClientScene.objects.Remove(identity.netId);
                if (identity.isClient)
                {
                    foreach (NetworkBehaviour behaviour in identity.GetComponents<NetworkBehaviour>())
                    {
                        try
                        {
                            behaviour.OnNetworkDestroy();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
                identity.ClearSpawned();
            }
            UnityEngine.Object.Destroy(obj);
        }
    }
}
