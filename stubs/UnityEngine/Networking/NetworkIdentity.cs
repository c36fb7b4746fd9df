// Stand-in for UnityEngine.Networking.NetworkIdentity (UNet HLAPI): the component that makes an object networked. Its
// state is given by NetworkServer when the object is spawned (netId 1, 2, ...; isServer, and isClient while the host's
// client runs) and by AddPlayerForConnection (isLocalPlayer, playerControllerId); it is not copied by Instantiate, so
// a copy starts unspawned (netId 0), as in UNet. An identity destroyed with its object leaves ClientScene.objects.
namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        // An inspector value: copied by Instantiate.
        [SerializeField]
        bool m_LocalPlayerAuthority;

        NetworkInstanceId m_NetId;
        bool m_IsServer;
        bool m_IsClient;
        bool m_IsLocalPlayer;
        short m_PlayerControllerId = -1;

        public NetworkInstanceId netId { get { return m_NetId; } }

        public bool isServer { get { return m_IsServer; } }

        internal bool isClient { get { return m_IsClient; } }

        public bool isLocalPlayer { get { return m_IsLocalPlayer; } }

        public bool localPlayerAuthority
        {
            get { return m_LocalPlayerAuthority; }
            set { m_LocalPlayerAuthority = value; }
        }

        internal short playerControllerId { get { return m_PlayerControllerId; } }

        internal bool IsSpawned { get { return m_NetId.Value != 0; } }

        internal void SetSpawned(NetworkInstanceId netId, bool isClient)
        {
            m_NetId = netId;
            m_IsServer = true;
            m_IsClient = isClient;
        }

        internal void SetLocalPlayer(short playerControllerId)
        {
            m_IsLocalPlayer = true;
            m_PlayerControllerId = playerControllerId;
        }

        // Back to the unspawned state: when the object is unspawned or the host stops.
        internal void ClearSpawned()
        {
            m_NetId = new NetworkInstanceId(0);
            m_IsServer = false;
            m_IsClient = false;
            m_IsLocalPlayer = false;
            m_PlayerControllerId = -1;
        }

        void OnDestroy()
        {
            NetworkIdentity registered;
            if (IsSpawned && ClientScene.objects.TryGetValue(m_NetId, out registered) && ReferenceEquals(registered, this))
            {
                ClientScene.objects.Remove(m_NetId);
            }
        }
    }
}
