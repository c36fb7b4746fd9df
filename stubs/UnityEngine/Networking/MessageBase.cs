// Stand-in for UNet's messages (UnityEngine.Networking): MessageBase, NetworkMessage, NetworkMessageDelegate and MsgType.
// A message sent with NetworkClient.Send is written with Serialize into real bytes; the handler registered for its id
// gets a NetworkMessage whose ReadMessage<T>() builds a T and fills it with Deserialize from those bytes.
namespace UnityEngine.Networking
{
    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader)
        {
        }

        public virtual void Serialize(NetworkWriter writer)
        {
        }
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class MsgType
    {
        // The ids the weaver's CallCmdX/CallRpcX write after the leading short 0 (src writes Command as the literal 5).
        internal const short Command = 5;
        public const short Rpc = 2;
    }
}
