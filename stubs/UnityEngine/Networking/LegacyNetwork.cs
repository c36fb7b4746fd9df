// Stand-in for Unity's legacy networking API (namespace UnityEngine: Network, NetworkView, NetworkPlayer, BitStream,
// NetworkMessageInfo and the enums), which TestNetClient, TestNetServer, StateSyn and MyMasterServer use. A server on
// this machine starts: InitializeServer opens its UDP port on 127.0.0.1 and answers NoError (or
// CreateSocketOrThreadFailure when the port cannot be had), and peerType is Server from then on; NetworkHost.Reset
// closes it. No other program is ever linked: there are no connections, and Connect fails at once, as UNet's client
// does. Network.player (this machine) has the address 127.0.0.1. No client means no OnSerializeNetworkView, so no
// BitStream is ever handed out.
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine
{
    public class Network
    {
        static UdpClient s_Server;

        public static NetworkPlayer player { get { return new NetworkPlayer("127.0.0.1"); } }

        public static NetworkPeerType peerType { get { return s_Server == null ? NetworkPeerType.Disconnected : NetworkPeerType.Server; } }

        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            try
            {
                UdpClient socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, listenPort));
                Reset();
                s_Server = socket;
                return NetworkConnectionError.NoError;
            }
            catch (SocketException)
            {
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
        }

        /// <summary>The server stopped, its port closed (NetworkHost.Reset).</summary>
        internal static void Reset()
        {
            if (s_Server != null)
                s_Server.Close();
            s_Server = null;
        }

        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            return NetworkConnectionError.ConnectionFailed;
        }
    }

    public struct NetworkPlayer
    {
        readonly string m_IpAddress;

        internal NetworkPlayer(string ipAddress)
        {
            m_IpAddress = ipAddress;
        }

        public string ipAddress { get { return m_IpAddress; } }
    }

    public enum NetworkPeerType
    {
        Disconnected = 0,
        Server = 1
    }

    public enum NetworkConnectionError
    {
        NoError = 0,
        CreateSocketOrThreadFailure = -2,
        ConnectionFailed = 15
    }

    public enum NetworkDisconnection
    {
    }

    public struct NetworkMessageInfo
    {
    }

    // With no other program linked, the view belongs to this machine.
    public class NetworkView : Behaviour
    {
        public bool isMine { get { return true; } }
    }

    public class BitStream
    {
        readonly bool m_IsWriting;
        readonly List<int> m_Values = new List<int>();
        int m_ReadPosition;

        internal BitStream(bool isWriting)
        {
            m_IsWriting = isWriting;
        }

        public bool isWriting { get { return m_IsWriting; } }

        public void Serialize(ref int value)
        {
            if (m_IsWriting)
            {
                m_Values.Add(value);
            }
            else
            {
                value = m_Values[m_ReadPosition++];
            }
        }
    }
}
