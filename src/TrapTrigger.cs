/*
 * Child trigger that plays the parent's "activate" animation when a hero_shadow enters, on any
 * peer.
 */
using UnityEngine;

public class TrapTrigger : MonoBehaviour {
	private Animator animator;

	// Use this for initialization
	void Start () {
		animator = transform.parent.GetComponent<Animator>();
	}
	
	void OnTriggerEnter2D(Collider2D other){
		if(other.tag.Equals("hero_shadow") )
		{
			animator.CrossFade("activate", 0.05f);
		}
	}
}
