/*
 * Forwards two camera blur effects, each taking a duration, to the camera controller that Start
 * finds on the scene object named "system"; Start must run before either method is called. The
 * serialize overrides write and read nothing, so this component adds no synced state.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{ 
    public class BlurEventReceiver : NetworkBehaviour
    {
        private DDSystem ddSystem;
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }


        #region rpc

        void BlurMotionCamera(float blur_time)
        {
            // With local player authority set, only the instance owned by this client blurs its
            // camera; without it, every instance applies the blur.
            if (this.localPlayerAuthority && !isLocalPlayer)
                return;
            ddSystem.camCtrl.blurMotionCamera(blur_time);
        }
        void BlurTiltShiftHdr(float blur_time)
        {
            if (this.localPlayerAuthority && !isLocalPlayer)
                return;
            ddSystem.camCtrl.blurTiltShiftHdr(blur_time);
        }

        #endregion

        #region sync
        void UNetVersion()
        {
        }
        #endregion


        #region unet serialize

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool dirty = false;
            return dirty;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {

        }

        #endregion
    }
}
