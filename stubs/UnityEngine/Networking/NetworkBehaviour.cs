// Stand-in for UnityEngine.Networking.NetworkBehaviour (UNet HLAPI), the base of src's networked scripts. The
// decompiled weaver code in src runs unchanged on it: CallRpcX/CallCmdX write a message (short 0, short msgType 2 for
// an Rpc or 5 for a Command, the packed hash, the netId, then the arguments) and SendRPCInternal/SendCommandInternal
// read it back and call the delegate registered for that hash (RegisterRpcDelegate/RegisterCommandDelegate, from the
// classes' static constructors) on the object with that netId, at once: the process is the host, server and client.
// SyncVars are plain fields; SetSyncVar sets the field and the dirty bit, and nothing sends the state anywhere.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        class Invoker
        {
            public Type invokeClass;
            public CmdDelegate invokeFunction;
        }

        static readonly Dictionary<int, Invoker> s_CmdHandlers = new Dictionary<int, Invoker>();
        static readonly Dictionary<int, Invoker> s_RpcHandlers = new Dictionary<int, Invoker>();

        uint m_SyncVarDirtyBits;
        NetworkIdentity m_MyView;

        NetworkIdentity myView
        {
            get
            {
                if (m_MyView == null)
                {
                    m_MyView = GetComponent<NetworkIdentity>();
                    if (m_MyView == null)
                    {
                        Debug.LogError("There is no NetworkIdentity on this object. Please add one.");
                    }
                }
                return m_MyView;
            }
        }

        public bool isServer { get { return myView.isServer; } }

        public bool isClient { get { return myView.isClient; } }

        public bool isLocalPlayer { get { return myView.isLocalPlayer; } }

        public bool localPlayerAuthority { get { return myView.localPlayerAuthority; } }

        public NetworkInstanceId netId { get { return myView.netId; } }

        public short playerControllerId { get { return myView.playerControllerId; } }

        protected uint syncVarDirtyBits { get { return m_SyncVarDirtyBits; } }

        public void SetDirtyBit(uint dirtyBit)
        {
            m_SyncVarDirtyBits |= dirtyBit;
        }

        public void ClearAllDirtyBits()
        {
            m_SyncVarDirtyBits = 0;
        }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (!EqualityComparer<T>.Default.Equals(value, fieldValue))
            {
                SetDirtyBit(dirtyBit);
            }
            fieldValue = value;
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            s_CmdHandlers[cmdHash] = new Invoker { invokeClass = invokeClass, invokeFunction = func };
        }

        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            s_RpcHandlers[cmdHash] = new Invoker { invokeClass = invokeClass, invokeFunction = func };
        }

        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!myView.isClient)
            {
                Debug.LogError("Send command attempted for " + cmdName + " on " + name + ", which no connected client has spawned.");
                return;
            }
            Deliver(writer, cmdName);
        }

        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!myView.isServer)
            {
                Debug.LogWarning("ClientRpc call on un-spawned object: " + rpcName + " on " + name);
                return;
            }
            Deliver(writer, rpcName);
        }

        // Reads the message back and runs the registered delegate on the first NetworkBehaviour of the target object
        // that is of the registered class. An exception there is logged: it belongs to the receiving side.
        static void Deliver(NetworkWriter writer, string name)
        {
            NetworkReader reader = new NetworkReader(writer.ToArray());
            reader.ReadInt16();
            short msgType = reader.ReadInt16();
            int hash = (int)reader.ReadPackedUInt32();
            NetworkInstanceId netId = reader.ReadNetworkId();
            Invoker invoker;
            if (!(msgType == MsgType.Rpc ? s_RpcHandlers : s_CmdHandlers).TryGetValue(hash, out invoker))
            {
                Debug.LogError("Found no registered delegate for " + name + " (message type " + msgType + ", hash " + hash + ")");
                return;
            }
            NetworkIdentity target;
            if (!ClientScene.objects.TryGetValue(netId, out target) || target == null)
            {
                Debug.LogWarning("Did not find target for " + name + " with netId " + netId);
                return;
            }
            foreach (NetworkBehaviour behaviour in target.GetComponents<NetworkBehaviour>())
            {
                if (invoker.invokeClass.IsInstanceOfType(behaviour))
                {
                    try
                    {
                        invoker.invokeFunction(behaviour, reader);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    return;
                }
            }
            Debug.LogError("Found no " + invoker.invokeClass.Name + " on " + target.name + " for " + name);
        }

        public virtual void OnNetworkDestroy()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStartLocalPlayer()
        {
        }

        // Nothing here reads the state back: a SyncVar is a plain field on the one object both sides share.
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }
}
