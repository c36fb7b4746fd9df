/*
 * Drives a boomerang through a small state machine. It flies outward with the base flight, pauses
 * at the far end, and flies back while steering toward attack_target. It then falls until fallStop
 * is called. startPos and fly_Dist are reused for both legs. collideWall cuts the outward leg
 * short, and the fall cross-fades the "fall" animation.
 */
using UnityEngine;

namespace Solvenex{
    public class Anim_Boomerang : FlyingObj
    {
        private Anim_Boomerang.BoomerangState m_state;
        private bool isFallStop;
        private float idleTimer = 0.5f;

        protected override void Update()
        {
            base.Update();
            if (BoomerangState.Fly_forward == m_state)
            {
                this.NormalFlying();
                // The outward leg ends after fly_Dist of travel from startPos, or earlier on a
                // wall hit.
                if (MyMath.Distance(startPos, transform.localPosition) >= fly_Dist)
                {
                    m_state = BoomerangState.TurnDir;
                }
            }
            else if (m_state == BoomerangState.TurnDir)
            {
                // This gives a 0.5 s pause at the far end. idleTimer is not reset, so any later
                // TurnDir would not pause.
                this.idleTimer -= Time.deltaTime;
                if (this.idleTimer <= 0f)
                {
                    // The return leg measures from the turn point. It flies level in the reverse
                    // direction and may cover 1.2 times fly_Dist before falling.
                    startPos = transform.localPosition;
                    speed_vec *= (-1f);
                    speed_vec.y = 0f;
                    fly_Dist *= 1.2f;
                    m_state = BoomerangState.Fly_back;
                }
            }
            // This is a plain if, not else-if, so on the frame the turn completes the return
            // flight already moves.
            if (BoomerangState.Fly_back == m_state)
            {
                FollowingFlying();
                if (MyMath.Distance(startPos, transform.localPosition) >= fly_Dist)
                {
                    m_state = BoomerangState.Fall;
                    animator.CrossFade("fall", 0.1f);
                }
            }
            else if (m_state == BoomerangState.Fall && !this.isFallStop)
            {
                // While falling, only y changes, driven by whatever y speed is left from the
                // return leg. When flyDir.y is zero, the boomerang holds still.
                float relativeY = speed_vec.y * Time.deltaTime;
                Vector3 vector = transform.localPosition;
                vector.y += relativeY;
                if (flyDir.y != 0f)
                {
                    transform.localPosition = vector;
                }
            }
        }

        protected override void FollowingFlying() {
            float angle = Mathf.Atan2 (speed_vec.y, speed_vec.x);
            angle = Mathf.Abs(angle);
            if(angle > 90) angle = 180-angle;
            // Steering needs a live target and a heading within follow_max_angle; otherwise it
            // flies straight.
            if(attack_target != null && angle < follow_max_angle) {
                Vector3 dir_vec = attack_target.position - transform.position;
                float dir_angle = Mathf.Atan2(dir_vec.y, dir_vec.x)*Mathf.Rad2Deg;
                float nowAngle = Mathf.Atan2(speed_vec.y, speed_vec.x)*Mathf.Rad2Deg;
                // A 5 degree dead zone keeps it from jittering around the exact heading.
                if(Mathf.Abs(dir_angle-nowAngle) > 5) {
                    // Only the y component is nudged, by y_a per second. The vector is then
                    // renormalised, so the speed stays at speed while the heading turns.
                    if(dir_angle > -90 && dir_angle < 90) {
                        if(dir_angle > nowAngle ) {
                            speed_vec.y += this.y_a*Time.deltaTime;
                        }else {
                            speed_vec.y -= this.y_a*Time.deltaTime;
                        }
                        speed_vec = speed_vec.normalized*speed;
                    }else {
                        // When flying left, angles are moved into 0..360. Raising y lowers the
                        // angle near 180, so the comparison is reversed. For example, heading 180
                        // with the target at 170 makes dir < now, so y is increased.
                        if(dir_angle<0) dir_angle += 360;
                        if(nowAngle<0) nowAngle += 360;
                        if(dir_angle < nowAngle ) {
                            speed_vec.y += this.y_a*Time.deltaTime;
                        }else {
                            speed_vec.y -= this.y_a*Time.deltaTime;
                        }
                        speed_vec = speed_vec.normalized*speed;
                    }
                }
            }
            // Position always advances, whether or not steering happened.
            Vector3 localPos = transform.localPosition;
            localPos+=speed_vec*Time.deltaTime;
            transform.localPosition = localPos;
        }

        /// <summary>
        /// Once set, the Fall branch of Update stops moving the object. Nothing else reads
        /// isFallStop.
        /// </summary>
        private void fallStop()
        {
            this.isFallStop = true;
        }

        protected override void collideWall(DIR collide_dir)
        {
            base.collideWall(collide_dir);
            // A wall only matters on the outward leg, where it starts the turn early. Later states
            // ignore walls.
            if (m_state == BoomerangState.Fly_forward)
            {
                m_state = BoomerangState.TurnDir;
            }
        }

        private enum BoomerangState
        {
            Fly_forward,
            Fly_back,
            TurnDir,
            Fall

        }
    }
}
