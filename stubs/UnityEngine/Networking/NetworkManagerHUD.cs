// Stand-in for UnityEngine.Networking.NetworkManagerHUD (UNet HLAPI): the debug buttons of a NetworkManager. Nothing
// is drawn here; showGUI keeps the value set on it.
namespace UnityEngine.Networking
{
    public class NetworkManagerHUD : MonoBehaviour
    {
        public bool showGUI = true;
    }
}
