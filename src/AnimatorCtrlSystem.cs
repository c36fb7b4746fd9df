/*
 * Eases an Animator's playback speed from a start value to an end value over a set time, driven
 * from Update. ctrlAnimatorSpeed fills a pooled entry for an animator that has none running.
 * UpdateAnimatorSpeed advances each active entry by frame time and writes the eased speed; when an
 * entry finishes, it sets endSpeed and frees the entry for reuse. Entries are never removed from
 * the list, so its length is the peak number of eases running at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
public class AnimatorCtrlSystem : MonoBehaviour {

	List<AnimSpeedBean> animSpeedBean_list;

	void Start () {
		animSpeedBean_list = new List<AnimSpeedBean> ();
	}
	
	void Update () {
	    if(animSpeedBean_list.Count != 0)
		{
			UpdateAnimatorSpeed();
		}
		
		if (animSpeedBean_list.Count >= 100) {
			Debug.LogError ("AnimatorCtrlSystem  bean_list has too much bean. May be some bug!");
		}
	}
	
	public void ctrlAnimatorSpeed(Animator animator, float duration, float initSpeed, float endSpeed,
		CalculateMethod method = CalculateMethod.One_Minus_Cos_0_0x5pi)
	{
		// An animator that already has an entry is ignored, so a second call while an ease runs
		// neither restarts nor changes it. The list exists only after Start, so calls must come
		// after it.
		for (int i = 0; i < animSpeedBean_list.Count; i++) {
			AnimSpeedBean as_bean = animSpeedBean_list[i];
			if (as_bean.animator == animator) {
				return;
			}
		}

		AnimSpeedBean b_use = null;
		// When several entries are free, this loop ends up with the last one, because it does not
		// stop at the first.
		for (int i = 0; i < animSpeedBean_list.Count; i++) {
			AnimSpeedBean as_bean = animSpeedBean_list[i];
			if (as_bean.can_reuse) {
				b_use = as_bean;
			}
		}
		if (b_use == null) {
			b_use = new AnimSpeedBean();

			animSpeedBean_list.Add(b_use);
		}
		
		b_use.can_reuse = false;
		b_use.timer = 0;
		b_use.animator = animator;
		b_use.duration = duration;

		b_use.initSpeed = initSpeed;

		b_use.endSpeed = endSpeed;
		b_use.calculateMethod = method;
	}

	
	private void UpdateAnimatorSpeed()
	{
		// Holds only the last finished or orphaned entry found in this pass, so any others are
		// released on a later frame.
		AnimSpeedBean to_reset = null;
		for(int i = 0; i < animSpeedBean_list.Count; i++)
		{
			AnimSpeedBean as_bean = animSpeedBean_list[i];
			if (as_bean.can_reuse) {
				continue;
			}
			
			if (as_bean.animator == null) {
				to_reset = as_bean;
				continue;
			}
			
			as_bean.timer += Time.deltaTime;
			// A duration of zero or less ends on the first frame, before p would divide by it.
			if(as_bean.timer >= as_bean.duration)
			{
				to_reset = as_bean;
				as_bean.animator.speed = as_bean.endSpeed;
			}
			else
			{
				float p = as_bean.timer / as_bean.duration;
				if (as_bean.calculateMethod == CalculateMethod.One_Minus_Cos_0_0x5pi) {
					// Example: initSpeed 1, endSpeed 0, p 0.5 gives 1 - (1 - cos(pi/4)) ≈ 0.71,
					// and p 1 would give exactly endSpeed.
					float s = (as_bean.endSpeed - as_bean.initSpeed) * (1f - Mathf.Cos (Mathf.PI / 2 * p)) + as_bean.initSpeed;
					as_bean.animator.speed = s;
				} else if (as_bean.calculateMethod == CalculateMethod.Late_Climb) {
					float s = 0;
					// Late_Climb holds initSpeed for the first half, then runs the same curve over
					// the second half, rescaled so that p 0.75 maps to 0.5.
					if (p < 0.5f) {
						s = as_bean.initSpeed;
					} else {
						s = (as_bean.endSpeed - as_bean.initSpeed) * (1f - Mathf.Cos (Mathf.PI / 2 * (p - 0.5f)/0.5f)) + as_bean.initSpeed;
					}
					as_bean.animator.speed = s;
				} else {
					Debug.LogError ("no implementation for CalculateMethod : " + as_bean.calculateMethod);
				}
			}
		}

		if (to_reset != null) {
			to_reset.can_reuse = true;
			to_reset.animator = null;
		}
		
	}

	public class AnimSpeedBean
	{
		public bool can_reuse;
		public Animator animator;
		public float duration;
		public float initSpeed;
		public float endSpeed;
		public CalculateMethod calculateMethod;

		public float timer;
	}
}


}
