/*
 * Simulates a tossed object with fake 3D physics. The root moves in the x/y plane using m_force.x
 * and m_force.z, while the body child's local y plays height. Flight alternates falling and rising
 * phases, each lasting sqrt(2h/(10/air_resistance)). HitGround flips the phase, and each landing
 * loses speed to friction and height to bounciness. Trigger contacts with walls reflect the force
 * and count as a landing. Once IsStop holds, the object waits 1.5 s, fades out and destroys
 * itself. The shadow's width follows the body's rotation.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex{
	public class PhysicalSimulate : MonoBehaviour {
		/// <summary>
		/// These are the stop thresholds used by IsStop: |x| ≤ 0.05, height ≤ 0.3, |z| ≤ 0.05.
		/// </summary>
		private Vector3 MinForce = new Vector3 (0.05f, 0.3f, 0.05f);
		public float BASE_BOUNCIESS = 0.7f;
		public float BASE_ROTATERATE = 0.7f;
		public float rotate_radio = 1;
		private float bounciess = 0.5f;
		private float rotateRate = 0.5f;
		public float friction = 0.2f;
		public float mass = 1;
		public float air_resistance = 1;
		private const float GRIVATE = 10f;

		private Vector3 m_bodyPos;
		private Vector3 m_force;
        public bool m_hide = false;

		private bool m_isDown;
		private Vector3 tarPos;
		private float height;
		private float startHeight;
		private float grivate_time;
		private float grivate_timer;
		private float rotateSpeed;
		private int rotateDir;

		public Transform body;
		public Vector3 force;

		private float mass_rate;
		private float body_width_percent = 0.3f;
		private BoxCollider2D bodyCollider;
		private BoxCollider2D shadowCollider;
		private SpriteRenderer bodySpriteRender;
		public bool IsTest;

		private Vector2 bodySize;
		private Vector3 shadowScale;

		private bool m_isHit = false;

		// Use this for initialization
		void Start () {
            // Start expects "noumenon" and "shadow" children, each with a BoxCollider2D; the
            // noumenon also needs a SpriteRenderer.
            bodyCollider = transform.FindChild("noumenon").GetComponent<BoxCollider2D>();
            shadowCollider = transform.FindChild("shadow").GetComponent<BoxCollider2D>();
            bodySpriteRender = transform.FindChild("noumenon").GetComponent<SpriteRenderer>();
			bodySize = bodyCollider.bounds.size;
			shadowScale = shadowCollider.transform.localScale;
			m_isHit = false;
			// Heavier or more resisted objects get proportionally less force and bounce. With mass
			// 1 and air_resistance 1, mass_rate is 1 and bounciess is 0.7.
			mass_rate = 1 / mass / air_resistance;
			bounciess = BASE_BOUNCIESS * mass_rate;
			rotateRate = BASE_ROTATERATE;
			// In test mode, the inspector's body position and force are used, and a negative
			// force.y starts it falling.
			if (IsTest) {
				Init(body.localPosition, force, (force.y < 0));
			}
			// Values stored by the public Init take effect only here. A caller must therefore use
			// it before Start runs.
			Init();
		}
        void LateUpdate()
        {
            if (IsStop() == false)
            {
                grivate_timer -= Time.deltaTime;
                // A phase ends when its timer runs out. grivate_timer counts down from
                // grivate_time to 0.
                if (grivate_timer <= 0)
                {
                    HitGround();
                }
                else
                {
                    MoveToTarget(Time.deltaTime);
                }
                Rotate(Time.deltaTime);
            }
            else {
                // m_hide makes the fade coroutine start only once.
                if (m_hide == false)
                {
                    m_hide = true;
                    StartCoroutine(Hide());
                }
            }
        }

        IEnumerator Hide()
        {
            yield return new WaitForSeconds(1.5f);
            while (true)
            {
                // Alpha drops by 0.02 per frame, so a fully opaque sprite vanishes after about 50
                // frames.
                bodySpriteRender.color = new Color(bodySpriteRender.color.r, bodySpriteRender.color.g, bodySpriteRender.color.b, bodySpriteRender.color.a - 0.02f);
                if (bodySpriteRender.color.a <= 0)
                {
                    Destroy(gameObject);
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
		/// <summary>
		/// Stores values only; nothing moves until the private Init runs from Start.
		/// </summary>
		public void Init(Vector3 bodyPos, Vector3 force, bool upORdown = false){
			this.force = force;
			m_bodyPos = bodyPos;
			
			m_isDown = upORdown;
		}

		private void Init(){
			body.localPosition = m_bodyPos;
			m_force = force * mass_rate;
			startHeight = Mathf.Abs(m_bodyPos.y);
			if (m_isDown) {
				// A falling start drops from the body's height to the rest height bodySize.x*0.3.
				// A rising start climbs |force.y|.
				height = startHeight - bodySize.x*body_width_percent;
			} else {
				// up
				height = Mathf.Abs(force.y);
			}
			// -1 gets past the early return in InitGrivateTime, which keeps a zero duration
			// permanent.
			grivate_time = -1;
			InitGrivateTime();
			InitRotation();
		}

		
		private void InitGrivateTime(){
			if(grivate_time == 0){
				return;
			}
			// Fall time from the height under gravity 10/air_resistance. For height 1.8 and
			// air_resistance 1, the time is sqrt(3.6/10) = 0.6 s.
			grivate_time = Mathf.Sqrt(2*height/(GRIVATE/air_resistance));
			// Tiny or negative heights, where NaN comes from sqrt of a negative, become 0.
			// HitGround then fires every frame until IsStop holds.
			if(grivate_time<=0.04 || float.IsNaN(grivate_time)){
				grivate_time = 0;
			}
			grivate_timer = grivate_time;
		}
		public bool IsStop(){
			return Mathf.Abs(m_force.x) <= MinForce.x
				&& height <= MinForce.y
				&& Mathf.Abs(m_force.z) <= MinForce.z;
		}

		private void HitGround(){
			// change direction
			grivate_timer = 0;
			m_isDown = !m_isDown;
			startHeight = Mathf.Abs (m_bodyPos.y);
			if (m_isDown) {
				// At the peak it now falls from its current height back to the rest height.
				height = startHeight - bodySize.x*body_width_percent;
			} else {
				// up
				// lose speed
				startHeight = bodySize.x*body_width_percent;
				// Steeper impacts lose more speed. For height 0.6, horizontal speed 1 and time
				// 0.6, the angle is atan(1) = 45°, so rate = min(0.8, 0.707) = 0.707 with friction
				// 0.2.
				float fxz = Mathf.Sqrt (m_force.x * m_force.x + m_force.z * m_force.z);
				float rate = 0;
				if(grivate_time != 0){
					float angle = Mathf.Atan(height/(fxz*grivate_time));
					rate = Mathf.Min(1-friction, Mathf.Min(Mathf.Cos(angle), 1));
					rotateSpeed *= rate;
				}else{
					rate = 1-friction;
					rotateSpeed *= rotateRate;
				}
                m_force *= Mathf.Abs(rate);
				
				// Each bounce reaches bounciess times the previous height, for example 0.7 of it.
				float h = height * bounciess;
				height = h;
			}
			InitGrivateTime ();
			// One step is taken at once, so the body does not freeze for a frame at the turn.
			MoveToTarget (Time.deltaTime);
		}
		private void MoveToTarget(float deltaTime) {
			// vertical
			float y = 0;
			if (grivate_time != 0) {
				if (m_isDown) {
					// Falling: timer goes from grivate_time to 0, so y runs from height plus the
					// rest height down to the rest height.
					y = Mathf.Sin(grivate_timer / grivate_time * Mathf.PI/2) * height + bodySize.x*body_width_percent;
				} else {
					// Rising: y runs from startHeight up to startHeight + height as the timer runs
					// out.
					y = Mathf.Cos (grivate_timer / grivate_time * Mathf.PI / 2) * height;
					y += startHeight;
				}
			}else if(!m_isDown){
				// With a zero duration, a rising phase does not move. A falling phase gets y = 0,
				// which the clamp below turns into the rest height.
				return;
			}
			if(y <= 0.002){
				y = bodySize.x*body_width_percent;
			}
			// horizontal
			transform.localPosition += new Vector3(m_force.x, m_force.z, 0) * deltaTime;

			m_bodyPos = new Vector3 (0, y, 0);
			body.localPosition = new Vector3(0, y, 0);
		}

		private void InitRotation(){
            float r = Random.Range(0f, 1f);
			if (r < 0.5) {
				rotateDir = -1;
			} else {
				rotateDir = 1;
			}
			float fxz = Mathf.Sqrt (m_force.x * m_force.x + m_force.z * m_force.z);
			// The spin is drawn in degrees per second, between 200 and 130 times the horizontal
			// speed, then scaled by rotate_radio.
			float speed = Random.Range(200f, fxz*130);
			rotateSpeed = speed*rotate_radio;
		}
		private void Rotate(float t){
			body.Rotate(0,0,rotateDir*rotateSpeed*t);
	

			// rad is the fraction of a full turn; multiplying by 2*PI gives radians.
			float rad = body.localRotation.eulerAngles.z/360f;
            // radial * 2PI
            float scale = Mathf.Max(bodySize.x * Mathf.Abs(Mathf.Cos(rad*Mathf.PI*2)), bodySize.y) / bodySize.x;
			Vector3 ss = shadowScale;
			ss.x = shadowScale.x * scale;
			shadowCollider.transform.localScale = ss;
		}

		/// <summary>
		/// An axis-aligned overlap test between the shadow, centred on the root position, and the
		/// other collider's bounds.
		/// </summary>
		private bool IsHit(Collider2D other){
			Vector2 sc_size = shadowCollider.bounds.size;
			Vector3 local_pos = transform.localPosition;

			Vector3 op_pos = other.bounds.center;
			Vector3 op_size = other.bounds.size;
			Vector2 dist = new Vector2(Mathf.Abs(local_pos.x-op_pos.x), Mathf.Abs(local_pos.y-op_pos.y));
			if(dist.x<(op_size.x+sc_size.x)/2 && dist.y<(op_size.y+sc_size.y)/2){
				return true;
			}
			return false;
		}

		void OnTriggerEnter2D(Collider2D other){
			if (other.tag.Equals("move_collider") || other.tag.Equals("wall")) {
				m_isHit = true;
				Vector3 pos = transform.localPosition;
				Vector3 o_pos = other.bounds.center;
				Vector3 other_size = other.bounds.extents;
				// These are the angles of the other box's right-hand corner diagonals. They decide
				// whether contact is on a top or bottom face or on a side face.
				Vector2 cornerAngles = new Vector2 (Mathf.Atan (other_size.y / other_size.x), Mathf.Atan (other_size.y / -other_size.x));
				float a = Mathf.Atan ((pos.y - o_pos.y) / (pos.x - o_pos.x));
				// On the right of the box, a steeper angle than the upper diagonal means contact
				// from above, so z turns positive. A lower one means from below. Otherwise it hit
				// the right face, and x turns positive.
				if (pos.x > o_pos.x) {
					if (a > cornerAngles.x) {
						m_force.z = Mathf.Abs (m_force.z);
					} else if (a < cornerAngles.y) {
						m_force.z = -Mathf.Abs (m_force.z);
					} else {
						m_force.x = Mathf.Abs (m_force.x);
					}
				} else if (pos.x < o_pos.x) {
					// On the left, dx is negative, so the signs of a flip and the corner
					// comparisons swap roles.
					if (a < cornerAngles.y) {
						m_force.z = Mathf.Abs (m_force.z);
					} else if (a > cornerAngles.x) {
						m_force.z = -Mathf.Abs (m_force.z);
					} else {
						m_force.x = -Mathf.Abs (m_force.x);
					}
				} else if (pos.y > o_pos.y) {
					m_force.z = Mathf.Abs (m_force.z);
				} else{
					m_force.z = -Mathf.Abs (m_force.z);
				}
				
				// A wall contact is treated as a landing, which flips the phase and applies the
				// speed loss.
				HitGround ();
			}
			}
		void OnTriggerStay2D(Collider2D other){
			// This repeats the entry handling once if contact persists after an exit cleared
			// m_isHit.
			if(m_isHit == false){
				if (other.tag.Equals("move_collider") || other.tag.Equals("wall")) {
					m_isHit = true;
					Vector3 pos = transform.localPosition;
					Vector3 o_pos = other.bounds.center;
					Vector3 other_size = other.bounds.extents;
					Vector2 cornerAngles = new Vector2 (Mathf.Atan (other_size.y / other_size.x), Mathf.Atan (other_size.y / -other_size.x));
					float a = Mathf.Atan ((pos.y - o_pos.y) / (pos.x - o_pos.x));
					if (pos.x > o_pos.x) {
						if (a > cornerAngles.x) {
							m_force.z = Mathf.Abs (m_force.z);
						} else if (a < cornerAngles.y) {
							m_force.z = -Mathf.Abs (m_force.z);
						} else {
							m_force.x = Mathf.Abs (m_force.x);
						}
					} else if (pos.x < o_pos.x) {
						if (a < cornerAngles.y) {
							m_force.z = Mathf.Abs (m_force.z);
						} else if (a > cornerAngles.x) {
							m_force.z = -Mathf.Abs (m_force.z);
						} else {
							m_force.x = -Mathf.Abs (m_force.x);
						}
					} else if (pos.y > o_pos.y) {
						m_force.z = Mathf.Abs (m_force.z);
					} else {
						m_force.z = -Mathf.Abs (m_force.z);
					}

					HitGround ();
				}
		}
		}

		void OnTriggerExit2D(Collider2D other){
			// Any exit clears the flag, even if another collider is still touching.
			m_isHit = false;
		}

		private void DestorySelf(){
			Destroy (gameObject);
		}
	}
}
