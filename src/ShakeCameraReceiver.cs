/*
 * Receives camera shake and gamepad vibration requests on a networked object. ShakeCamera and
 * ShakeCameraSoft call the camera controller found on the "system" object in Start, so they need
 * Start to have run first. ShakeJoystick starts a coroutine that keeps vibrating the active
 * InControl device at full strength until its timer runs out. The serialize overrides write and
 * read nothing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{ 
    public class ShakeCameraReceiver : NetworkBehaviour
    {
        private DDSystem ddSystem;
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }


        #region rpc

        void ShakeCamera()
        {
            // With local player authority set, only this client's own instance shakes the camera;
            // without it, every instance shakes.
            if (this.localPlayerAuthority && !isLocalPlayer)
                return;
            ddSystem.camCtrl.Shake();
        }
        void ShakeCameraSoft()
        {
            if (this.localPlayerAuthority && !isLocalPlayer)
                return;
            ddSystem.camCtrl.SoftShake();
        }
        /// <summary>
        /// Skips the authority check and depends only on the player's isShakeJoystick setting.
        /// </summary>
        void ShakeJoystick(float shakeTime = 0.3f)
        {
            if (GameSettingMgr.singleton.isShakeJoystick)
            { 
                StartCoroutine(ShakeJoystickTimer(shakeTime));
            }
        }

        #endregion

        /// <summary>
        /// Sets full vibration every frame and adds deltaTime until the total reaches shakeTime,
        /// then sets it to zero; at 60 fps the 0.3 s default lasts about 18 frames. On the last
        /// frame, vibration is set on and then off in the same pass.
        /// </summary>
        IEnumerator ShakeJoystickTimer(float shakeTime)
        {
            float timer = 0;
            while (true)
            {
                timer += Time.deltaTime;
                InControl.InputManager.ActiveDevice.Vibrate(1, 1);

                if (timer >= shakeTime)
                {
                    InControl.InputManager.ActiveDevice.Vibrate(0, 0);
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }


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
