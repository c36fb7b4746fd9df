// Stand-in for UnityEngine.Networking.NetworkCRC (UNet HLAPI). UNet compares the script CRCs of client and server
// when a client connects; the only client here is the host's own, running the same scripts, so there is nothing to
// compare and registering does nothing.
namespace UnityEngine.Networking
{
    public class NetworkCRC
    {
        public static void RegisterBehaviour(string name, int channel)
        {
        }
    }
}
