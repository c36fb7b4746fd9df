/*
 * Plays the "actived" animator state and the child particle system on demand. Both are looked up
 * again if missing, so Actived also works if it is called before Start.
 */
using UnityEngine;

public class UIPropsEffect : MonoBehaviour
{
	private ParticleSystem shinystart_ps;
	private Animator anim;
	// Use this for initialization
	void Start()
	{
		anim = GetComponent<Animator>();
		shinystart_ps = transform.FindChild("GameObject").GetComponent<ParticleSystem>();
	}

	public void Actived()
	{
		if (null == anim)
		{
			anim = GetComponent<Animator>();
		}
		if (null == shinystart_ps)
		{
			shinystart_ps = transform.FindChild("GameObject").GetComponent<ParticleSystem>();
		}
		anim.CrossFade("actived", 0.01f);
		shinystart_ps.Play();
	}
}
