/*
 * Sting trap that copies its damage into every child DamageInfo and, on the server, plays
 * "activate" each time a hero_shadow enters, with no limit on repeats.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class StingTrap : NetworkBehaviour {
		public int damage;
		private Animator animator;

		// Use this for initialization
		void Start () {
		
			animator = GetComponent<Animator>();
			DamageInfo[] info = GetComponentsInChildren<DamageInfo>();
			
			foreach(DamageInfo trapInfo in info)
			{
				trapInfo.damage = damage;
			}
		}

		[ServerCallback]
		void OnTriggerEnter2D(Collider2D other){
			
			if (!NetworkServer.active)
				return ;
			
			
			if (other.tag.Equals("hero_shadow"))
			{
				animator.CrossFade("activate", 0.05f);
			}
		}
	}
}
