using UnityEngine;
using System.Collections;

namespace Solvenex
{
    /// <summary>
    /// The main camera's part in the chapter-0 story: it shakes when the earl's portal summons the
    /// monster and pans as the monster walks to the earl.
    /// </summary>
    public class Chapter0_Camera : MonoBehaviour
    {
        public float summonShakeTime = 1.5f;
        public float summonShakeAmount = 0.1f;

        /// <summary>
        /// Pans the camera by distance along x over duration seconds.
        /// </summary>
        public void MoveCamera(float distance, float duration)
        {
            StartCoroutine(Move(distance, duration));
        }

        IEnumerator Move(float distance, float duration)
        {
            float timer = 0f;
            while (timer < duration)
            {
                float step = Mathf.Min(Time.deltaTime, duration - timer);
                timer += step;
                transform.position += new Vector3(distance * step / duration, 0, 0);
                yield return null;
            }
        }

        public void SummonMonster()
        {
            GetComponent<CameraEffectCtrl>().shakeCam(summonShakeTime, summonShakeAmount);
        }
    }
}
