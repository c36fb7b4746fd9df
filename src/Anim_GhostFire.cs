/*
 * A projectile that starts with its visible body raised to a fixed height and eases it linearly
 * down to its prefab height. Meanwhile it flies on a velocity fixed in Start, aimed at the attack
 * target but limited to a maximum elevation angle. Update moves it directly in the born and flying
 * states until fly_Dist is spent, then plays fall and drifts at three quarters of that velocity.
 * Attack hits and blocking wall strikes cross-fade to hit.
 */
using UnityEngine;

namespace Solvenex
{
	//鬼火
	public class Anim_GhostFire : FlyingObj
	{
		public float max_angle;			//飞行的最大仰角

		public ParticleSystem fly_particleSystem;
		public ParticleSystem explode_partivleSystem;

		/// <summary>
		/// Read from the noumenon's prefab height in Start, before that height is overwritten with
		/// fire_init_height.
		/// </summary>
		private float fire_to_height;						//火球目标高度
		private float fire_fall_timer = 0;					//火球下降计时
		private float fire_init_height = 1.7f;				//火球起始高度
		private float fire_fall_time = 0.4f;				//下降时间0.4s
		private float expload_damage_width_add = 0.3f;		//爆炸时伤害宽度增幅

		protected override void Start()
		{
			base.Start();

			//播放特效
			if (null != fly_particleSystem)
			{
				fly_particleSystem.gameObject.SetActive(true);
				fly_particleSystem.Clear();
				fly_particleSystem.Play();
			}

			if (null != explode_partivleSystem)
			{
				explode_partivleSystem.gameObject.SetActive(true);
				explode_partivleSystem.Clear();
			}

			//高度调整，使其慢慢下降，速度方向也是如此
			var tmp_pos = noumenon.localPosition;
			fire_to_height = tmp_pos.y;
			tmp_pos.y = fire_init_height;
			noumenon.localPosition = tmp_pos;

			//计算角度
			if (null != attack_target)
			{
				var x_delt = attack_target.localPosition - transform.localPosition;
				// The shot is aimed only when the target lies ahead in the facing direction. A
				// target behind, or at the same x, gives a flat shot along the facing.
				if (m_ent.getDir() * (attack_target.localPosition.x - transform.localPosition.x) > 0)
				{
					var angle = Mathf.Atan2(x_delt.y, x_delt.x);
					angle *= Mathf.Rad2Deg;

					//处理仰角和俯角
					if (angle > 90)
					{
						// These branches fold a backward angle into an elevation measured from the
						// horizontal: 150 degrees becomes 30, and -120 becomes -60.
						angle = 180 - angle;
					}
					else if (angle < -90)
					{
						angle = -180 - angle;
					}

					//若是最大角度的作用
					if (Mathf.Abs(angle) < max_angle)
					{
						// Within the limit, the velocity points straight at the target.
						speed_vec = x_delt.normalized;
					}
					else
					{
						// Beyond the limit, the heading is clamped to max_angle and the signs
						// follow the target. For example, max_angle 30 with the target down and to
						// the left gives (-0.866, -0.5).
						speed_vec.x = 1 * Mathf.Cos(max_angle * Mathf.Deg2Rad);
						speed_vec.y = 1 * Mathf.Sin(max_angle * Mathf.Deg2Rad);

						if (x_delt.x < 0)
						{
							speed_vec.x *= -1;
						}
						if (x_delt.y < 0)
						{
							speed_vec.y *= -1;
						}
					}
				}
				else
				{ 
					speed_vec = new Vector3(m_ent.getDir(), 0, 0);
				}
			}
			else
			{
				speed_vec = new Vector3(m_ent.getDir(), 0, 0);
			}

			// The direction is scaled by speed once here, and this velocity is used for the rest
			// of the flight.
			speed_vec *= speed;
		}

		protected override void Update()
		{
			base.Update();

			if (fire_fall_timer < fire_fall_time)
			{
				fire_fall_timer += Time.deltaTime;
				var fall_percent = fire_fall_timer / fire_fall_time;

				var tmp_pos = noumenon.localPosition;
				// A linear ease from fire_init_height to fire_to_height: with a target height of
				// 0.5, at half of the 0.4 s the height is 1.1.
				tmp_pos.y = (fire_init_height - fire_to_height) * (1 - fall_percent) + fire_to_height;
				noumenon.localPosition = tmp_pos;
			}

			var state_info = animator.GetCurrentAnimatorStateInfo(0);
			//飞行便更改位置
			if (state_info.fullPathHash == Animator.StringToHash("Base Layer.flying") ||
				state_info.fullPathHash == Animator.StringToHash("Base Layer.born"))
			{
				var tmp_pos = transform.localPosition;
				tmp_pos += speed_vec * Time.deltaTime;
				transform.localPosition = tmp_pos;

				//飞行并修改飞行距离
				fly_Dist -= (speed_vec * Time.deltaTime).magnitude;
				//当飞行距离达到要求时并且没有转换，也就是已经不是飞行状态时，执行坠落
				if (fly_Dist < 0 && !animator.IsInTransition(0))
				{
					// Here fly_Dist is a remaining budget that each step consumes, not a distance
					// compared against startPos.
					animator.Play("fall", 0, 0);
				}
			}
			else if (state_info.fullPathHash == Animator.StringToHash("Base Layer.fall"))
			{
				//修改其位置进行下落
				var tmp_pos = transform.localPosition;
				// While falling, it keeps the same heading at 0.75 times the flight velocity.
				tmp_pos += speed_vec * Time.deltaTime * 0.75f;
				transform.localPosition = tmp_pos;
			}
			else if (state_info.fullPathHash == Animator.StringToHash("Base Layer.hit"))
			{
			}
		}

		protected override void attackCollided()
		{
			base.attackCollided();

			if (null != animator)
			{
				animator.CrossFade("hit", 0.1f);

				var atkobj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
				atkobj.damage_width += expload_damage_width_add;
			}
		}

		protected override void collideWall(DIR collide_dir)
		{
			base.collideWall(collide_dir);
			if (null != animator &&
				(collide_dir == DIR.NIL ||
				collide_dir == DIR.RIGHT ||
				(collide_dir == DIR.UP && speed_vec.y > 0) ||
				(collide_dir == DIR.DOWN && speed_vec.y < 0)))
			{
				var state_info = animator.GetCurrentAnimatorStateInfo(0);
				if (state_info.fullPathHash != Animator.StringToHash("Base Layer.hit") &&
					state_info.fullPathHash != Animator.StringToHash("Base Layer.fall"))
				{
					animator.CrossFade("hit", 0.1f);
				}
			}
			else
			{
				// Contacts on non-blocking sides clear isHit so the projectile keeps flying.
				isHit = false;
			}
		}
	}
}
