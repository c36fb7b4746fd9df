/*
 * A straight or homing arrow whose behaviour follows the animator's base-layer state. In flying,
 * it moves and calls arrowFall once it is fly_Dist from startPos. In fall, it keeps moving and can
 * ease its visible body down to a resting height. In hit, it stays still. SetFlyDir resets
 * startPos and rescales speed. Attack hits and blocking wall strikes cross-fade to hit, and wall
 * strikes also place the damage object's attack effect at the arrow head. Subclasses override
 * arrowFall to react to the drop.
 */
using UnityEngine;

namespace Solvenex
{
	//普通箭，普通箭将直直飞行知道碰撞其他物体，当没有碰到其他任何物体的情况下，箭矢将躺在地上，这个效果使用状态集实现
	public class Anim_NormalArrow : FlyingObj
	{
		//渐进落地参数
		public bool isFallGround;				//箭落地是否需要渐进落地
		public float fallGround_height;			//箭渐进落地后所呈现高度
		/// <summary>
		/// The length in seconds of the ease window, and also the divisor of the per-frame step, so
		/// a zero value makes the step infinite.
		/// </summary>
		public float fallGround_time = 0.17f;	//箭渐进落地的时间

		protected override void Start()
		{
			base.Start();
		}

		protected override void Update()
		{
			base.Update();
			var state_info = animator.GetCurrentAnimatorStateInfo(0);
			if (state_info.fullPathHash == Animator.StringToHash("Base Layer.flying"))
			{
                //飞行
                if (isFollowing)
                {
                    FollowingFlying();
                }
                else
                {
				    NormalFlying();
                }

				//当飞行距离达到要求时并且没有转换，也就是已经不是飞行状态时，执行坠落
				if (MyMath.Distance(startPos, transform.localPosition) >= fly_Dist &&
					!animator.IsInTransition(0) && !isHit)
				{
					// The isHit test keeps a contact that set it from being followed by a fall.
					arrowFall();
				}
			}
			else if (state_info.fullPathHash == Animator.StringToHash("Base Layer.hit"))
			{
			}
			else if (state_info.fullPathHash == Animator.StringToHash("Base Layer.fall"))
			{
				//若有渐进落地设置则，说明改箭矢可以下落
				//坠落
				if (isFallGround)
				{
					//修改其位置进行下落;
					var normalize_time = state_info.normalizedTime;
					// Only during the first fallGround_time seconds of the fall clip, measured as
					// normalizedTime times the clip length. After that, the arrow stops moving.
					if (normalize_time * state_info.length < fallGround_time)
					{
						var tmp_pos = noumenon.localPosition;
						// Each frame removes the fraction deltaTime / fallGround_time of the
						// remaining gap. For example, from 1.0 toward 0.2 with a fraction of 0.1,
						// one frame leaves 0.92.
						tmp_pos.y -= (tmp_pos.y - fallGround_height) * (Time.deltaTime / fallGround_time);
						noumenon.localPosition = tmp_pos;

                        if (isFollowing)
                        {
                            FollowingFlying();
                        }
                        else
                        {
                            NormalFlying();
                        }
					}
					else
					{
					}
				}
                else if (isFollowing)
                {
                    FollowingFlying();
                }
				else
				{
					NormalFlying();
				}
			}
		}

		public override void SetFlyDir(float angle)
		{
			base.SetFlyDir(angle);
			// The flight distance is measured from where the direction was set, not from where the
			// arrow spawned.
			startPos = transform.localPosition;

			//根据飞行距离来控制速度
			speed = speed * ((fly_Dist - 5) / 5 + 1);
			// angle times three is passed to Mathf.Cos, which takes radians: 0 keeps full speed,
			// and 0.3 gives cos(0.9) ≈ 0.62.
			speed *= Mathf.Cos(angle * 3.0f);
		}

		protected override void attackCollided()
		{
			base.attackCollided();

			if (null != animator)
			{
				animator.CrossFade("hit", 0.1f);
			}
		}

		protected override void collideWall(DIR collide_dir)
		{
            base.collideWall(collide_dir);

			var state_info = animator.GetCurrentAnimatorStateInfo(0);
			// Past the midpoint of the fall clip, wall contact is ignored entirely, including the
			// isHit reset.
			if (state_info.fullPathHash == Animator.StringToHash("Base Layer.fall") &&
				state_info.normalizedTime > 0.5f)
			{
				return;
			}

			if (null != animator &&
                (collide_dir == DIR.NIL ||
                collide_dir == DIR.RIGHT ||
                (collide_dir == DIR.UP && speed_vec.y > 0) ||
                (collide_dir == DIR.DOWN && speed_vec.y < 0)))
			{
                animator.CrossFade("hit", 0.1f);

                var noumenon = transform.FindChild("noumenon");
                //生成附属特效
                var atkobj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();

                var obj = ddSystem.effectsMgr.getEffectByName(atkobj.attack_effect);
                if (null != obj)
                {
                    //设定位置为箭头位置
                    var effect_pos = Vector3.zero;
                    effect_pos.x = transform.position.x;
                    if (collide_dir == DIR.NIL)
                    {
                        // NIL shifts the effect 0.5 to the left and RIGHT shifts it 0.5 to the
                        // right. UP and DOWN leave it at the arrow's x.
                        effect_pos.x -= 0.5f;
                    }
                    else if (collide_dir == DIR.RIGHT)
                    {
                        effect_pos.x += 0.5f;
                    }
                    effect_pos.y = transform.position.y;
                    obj.transform.position = effect_pos;

                    //爆炸效果的方向应和箭的方向一致
                    var ent = obj.GetComponent<Entity>();
                    ent.changeDir(m_ent.getDir());

                    //调整爆炸效果h和箭头高度一致
                    var explosion_pos = effect_pos;
                    //箭型效果则根据碰撞位置重新设定。爆炸效果则自行对齐
                    explosion_pos.y = noumenon.position.y;
                    for (int i = 0; i < obj.transform.childCount; ++i)
                    {
                        var explosion = obj.transform.GetChild(i);
                        // Each child of the effect is moved to the arrow's x and the noumenon's
                        // world height, which replaces the y set on the root.
                        explosion.position = explosion_pos;
                    }
                }
			}
			else
			{
				// Contacts on non-blocking sides clear isHit so the arrow keeps flying.
				isHit = false;
			}
		}

		//箭矢落地
		virtual protected void arrowFall()
		{
			// Restarts fall at time 0. Overrides call this first and then add their own effects.
			animator.Play("fall", 0, 0);
		}
	}
}
