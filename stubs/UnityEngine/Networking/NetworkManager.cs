// Stand-in for UnityEngine.Networking.NetworkManager (UNet HLAPI). One process is the host, server and client at
// once. Awake makes the manager the singleton and keeps its object with DontDestroyOnLoad, as UNet does.
// - StartHost starts the server and the host's client (connected at once, connectionId 0), then loads onlineScene if
//   it is set and not the active scene (the server spawns the scene's objects when it has loaded), else spawns the
//   active scene's objects now.
// - ServerChangeScene loads the scene; the server spawns its objects when it has loaded.
// - StopHost stops both and loads offlineScene if it is set.
// - StartClient: a connection to another machine is not rebuilt. With no server to reach, the client fails on the
//   next frame: OnClientDisconnect(its connection), as UNet reports a connection attempt that times out.
// - ClientScene.AddPlayer(id) calls OnServerAddPlayer(the host's connection, id); its default instantiates
//   playerPrefab and adds it with NetworkServer.AddPlayerForConnection.
using System.Collections;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public string onlineScene = "";
        public string offlineScene = "";
        public GameObject playerPrefab;

        public NetworkClient client;

        void Awake()
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public NetworkClient StartHost()
        {
            NetworkServer.Listen();
            client = new NetworkClient(new NetworkConnection(0), true);
            if (!string.IsNullOrEmpty(onlineScene) && onlineScene != SceneManager.GetActiveScene().name)
            {
                ServerChangeScene(onlineScene);
            }
            else
            {
                NetworkServer.SpawnObjects();
            }
            return client;
        }

        public NetworkClient StartClient()
        {
            // The connection id the transport would give the first connection it opens.
            client = new NetworkClient(new NetworkConnection(1), false);
            StartCoroutine(FailToConnect(client));
            return client;
        }

        IEnumerator FailToConnect(NetworkClient failing)
        {
            yield return null;
            if (client == failing && NetworkClient.active)
            {
                OnClientDisconnect(failing.connection);
            }
        }

        public void StopHost()
        {
            NetworkServer.Shutdown();
            StopClient();
        }

        void StopClient()
        {
            if (client != null)
            {
                client.Disconnect();
                client = null;
            }
            if (!string.IsNullOrEmpty(offlineScene))
            {
                SceneManager.LoadScene(offlineScene);
            }
        }

        public void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName))
            {
                Debug.LogError("ServerChangeScene empty scene name");
                return;
            }
            SceneManager.LoadScene(newSceneName);
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            if (playerPrefab.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
                return;
            }
            GameObject player = (GameObject)Object.Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
        }

        public virtual void OnServerError(NetworkConnection conn, int errorCode)
        {
        }

        // As UNet's default: the client is stopped (offlineScene is loaded if set).
        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode)
        {
        }
    }
}
