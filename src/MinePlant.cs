/*
 * Mine that copies its damage into the noumenon/damageObject DamageInfo and, on the server, tells
 * all clients to play "explode" when a hero_shadow touches it while the hero is not jumping.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class MinePlant : Entity {
		private Animator animator;
		public int damage = 20;

		protected override void Start()
		{
			base.Start();
			animator = GetComponent<Animator>();
			DamageInfo info = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
			info.damage = damage;
		}

		[ServerCallback]
		void OnTriggerEnter2D(Collider2D other)
		{
			if (!NetworkServer.active)
				return ;
			
			if(other.tag.Equals("hero_shadow"))
			{
				Hero hero = other.attachedRigidbody.GetComponent<Hero>();
				if(!hero.IsJumping)
				{
					RpcExpload();
				}
			}
		}

		[ServerCallback]
		void OnTriggerStay2D(Collider2D other)
		{
			// Checking on Stay as well lets a hero who lands while still inside set it off; each
			// step a grounded hero stays inside sends the RPC again.
			if (!NetworkServer.active)
				return ;
			if(other.tag.Equals("hero_shadow"))
			{
				Hero hero = other.attachedRigidbody.GetComponent<Hero>();
				if(!hero.IsJumping)
				{
					RpcExpload();
				}
			}
		}

		[ClientRpc]
		void RpcExpload()
		{
			animator.Play("explode");
		}
	}
}
