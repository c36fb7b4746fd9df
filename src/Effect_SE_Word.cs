/*
 * Word particle effect that, on the first Update after each init, makes every child system's start
 * rotation negative when this object's z scale is negative and positive otherwise.
 */
using UnityEngine;

namespace Solvenex
{
    public class Effect_SE_Word : Effect_Particle
    {
        private bool needCheck_rotation;

        public override void init()
        {
            // The check waits for Update because getEffectByName calls init before returning the
            // object, so a flip set by the caller only exists afterwards.
            base.init();
            needCheck_rotation = true;
        }

        protected override void Update()
        {
            base.Update();
            if (needCheck_rotation)
            {
                needCheck_rotation = false;
                CheckRotation();
            }
        }

        private void CheckRotation()
        {
            foreach (ParticleSystem ps in ps_arr)
            {
                if (null != ps)
                {
                    if (this.transform.localScale.z < 0)
                    {
                        // 反向     镜像翻转
                        ps.startRotation = -1.0f * Mathf.Abs(ps.startRotation);
                    }
                    else
                    {
                        // 正向
                        ps.startRotation = Mathf.Abs(ps.startRotation);
                    }
                }
            }
        }
    }
}
