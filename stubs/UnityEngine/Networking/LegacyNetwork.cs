// Stand-in for Unity's legacy networking API (namespace UnityEngine: Network, NetworkView, NetworkPlayer, BitStream,
// NetworkMessageInfo and the enums), which TestNetClient, TestNetServer, StateSyn and MyMasterServer use. That
// networking is not rebuilt: it answers as a machine with no legacy network session. peerType is Disconnected, there
// are no connections, InitializeServer and Connect fail at once with an error value, and Network.player (this
// machine) has the address 127.0.0.1. No session means no OnSerializeNetworkView, so no BitStream is ever handed out.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer("127.0.0.1"); } }

        public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }

        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            return NetworkConnectionError.CreateSocketOrThreadFailure;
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
        Disconnected = 0
    }

    public enum NetworkConnectionError
    {
        CreateSocketOrThreadFailure = -2,
        ConnectionFailed = 15
    }

    public enum NetworkDisconnection
    {
    }

    public struct NetworkMessageInfo
    {
    }

    // With no session, the view belongs to this machine.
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
