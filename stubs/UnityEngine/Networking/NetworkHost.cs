// Host-facing side of the UNet stand-in (not Unity API), for the start program and the tests.
// - NetworkHost.Reset(): all networking state back to the program's start: the server stopped (no connections, no
//   message handlers, spawned objects back to unspawned, ClientScene.objects empty, netIds counting from 1 again),
//   no client active, no NetworkManager.singleton, and no legacy Network server. Call it with EngineHost.Reset(), which cannot know of this
//   library. The Rpc and Command delegates stay registered: the classes' static constructors that register them run
//   only once per process.
// - NetworkHost.Connect(): another machine's client connects to the active server (the stand-in links no two
//   programs, so a test says when one would have): a new connection in NetworkServer.connections, no player yet.
namespace UnityEngine.Networking
{
    public static class NetworkHost
    {
        public static void Reset()
        {
            NetworkServer.Reset();
            NetworkClient.active = false;
            NetworkManager.singleton = null;
            Network.Reset();
        }

        public static NetworkConnection Connect()
        {
            return NetworkServer.Connect();
        }
    }
}
