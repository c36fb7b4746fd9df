// Stand-in for UnityEngine.Networking.NetworkTransform (UNet HLAPI). The host's client shares the server's objects,
// so no transform is sent anywhere: the settings keep the values set on them (UNet's defaults to start with).
namespace UnityEngine.Networking
{
    public class NetworkTransform : NetworkBehaviour
    {
        public float sendInterval = 0.1f;
        public float movementTheshold = 0.001f;
        public float snapThreshold = 5f;
        public float interpolateMovement = 1f;
    }
}
