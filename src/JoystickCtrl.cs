/*
 * Runs gamepad rumble for a set time when the game setting allows it. Each public shake method
 * checks GameSettingMgr's isShakeJoystick and then starts ShakeJoystickTimer. That coroutine sets
 * both motors on every connected device once per frame and zeroes them when the time is up.
 */
using InControl;
using System.Collections;
using UnityEngine;

namespace Solvenex
{
    /// <summary>
    /// 控制手柄震动
    /// </summary>
    public class JoystickCtrl : MonoBehaviour
    {        
        public void ShakeJoystick(float shakeTime = 0.3f)
        {
            if (GameSettingMgr.singleton.isShakeJoystick)
            {
                StartCoroutine(ShakeJoystickTimer(shakeTime, 1f, 1f));
            }
        }

        public void SoftShakeJoystick(float shakeTime = 0.3f)
        {
            if (GameSettingMgr.singleton.isShakeJoystick)
            {
                StartCoroutine(ShakeJoystickTimer(shakeTime, 0.3f, 0.3f));
            }
        }

        public void ShakeJoystick(float shakeTime, float leftMotor, float rightMotor)
        {
            if (GameSettingMgr.singleton.isShakeJoystick)
            {
                StartCoroutine(ShakeJoystickTimer(shakeTime, leftMotor, rightMotor));
            }
        }

        public void ShakeJoystick(float shakeTime, int hardValue)
        {
            if (GameSettingMgr.singleton.isShakeJoystick)
            {
                // Maps a hardness level to motor strength: level 1 gives 0.3 and each step adds
                // 1/7, so level 4 gives about 0.73 and level 8 gives 1.3.
                float value = (float)(hardValue - 1) / 7 + 0.3f;
                ShakeJoystick(shakeTime, value, value);
            }
        }

        IEnumerator ShakeJoystickTimer(float shakeTime, float leftMotor, float rightMotor)
        {
            float timer = 0f;
            while (true)
            {
                // Adds fixedDeltaTime per rendered frame rather than real elapsed time; 0.3 s at a
                // 0.02 step lasts about 15 frames however long those frames take.
                timer += Time.fixedDeltaTime;
                for (int i = 0; i < InputManager.Devices.Count; i++)
                {                    
                    var device = InputManager.Devices[i];                   
                    if (device != null)
                    {
                        device.Vibrate(leftMotor, rightMotor);
                    }
                }

                // Motors are set before this check, so even a zero shakeTime rumbles for one
                // frame.
                if (timer >= shakeTime)
                {
                    for (int i = 0; i < InputManager.Devices.Count; i++)
                    {
                        var device = InputManager.Devices[i];
                        if (device != null)
                        {
                            device.Vibrate(0f, 0f);
                        }
                    }
                    break;
                }
                yield return new WaitForEndOfFrame();
            }            
        }

        /// <summary>
        /// Zeroes the motors now but does not stop running ShakeJoystickTimer coroutines, which set
        /// them again on their next frame.
        /// </summary>
        public void StopShakeJoystick()
        {
            foreach (InputDevice device in InputManager.Devices)
            {
                device.Vibrate(0f, 0f);
            }
        }
    }
}
