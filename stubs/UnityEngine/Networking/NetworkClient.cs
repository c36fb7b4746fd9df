// Stand-in for UnityEngine.Networking.NetworkClient (UNet HLAPI). The host's own client (NetworkManager.StartHost) is
// connected at once to the server in this process: Send delivers the message, at once, to the handler that
// NetworkServer.RegisterHandler registered for its id. A client started alone (NetworkManager.StartClient) has no
// server to reach: it never connects (see NetworkManager). Nothing in this process sends to a client's handlers
// (src sends no server-to-client message), so RegisterHandler only keeps them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        readonly NetworkConnection m_Connection;
        readonly Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal bool isConnected;

        internal NetworkClient(NetworkConnection connection, bool connected)
        {
            m_Connection = connection;
            isConnected = connected;
            active = true;
        }

        // True from the start of a client until it disconnects or its manager stops it.
        public static bool active { get; internal set; }

        public NetworkConnection connection { get { return m_Connection; } }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            m_Handlers[msgType] = handler;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            if (!isConnected)
            {
                Debug.LogError("NetworkClient Send when not connected to a server");
                return false;
            }
            NetworkWriter writer = new NetworkWriter();
            msg.Serialize(writer);
            NetworkServer.HandleMessage(msgType, writer);
            return true;
        }

        public void Disconnect()
        {
            isConnected = false;
            active = false;
        }
    }
}
