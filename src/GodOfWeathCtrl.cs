/*
 * Runs a summoned follower entity that trails its Hero owner. Only the server instance moves it,
 * and its speed grows with the gap to the owner. A summon effect plays when it appears and when
 * Disappear is called, and on the server the object is destroyed 0.4 s after Disappear.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Solvenex
{
	public class GodOfWeathCtrl : Entity
	{

		private float timer = 0f;

		public float speed = 3f;
		/// <summary>
		/// Threshold in the weighted distance computed in Move. Below it, the follower does not
		/// move.
		/// </summary>
		public float dist = 2.5f;

		private Vector3 to_pos = Vector3.zero;
		[System.NonSerialized]public Hero owner;
		protected override void Start ()
		{
			base.Start ();
			transform.parent = ddSystem.stageCtrl.cur_stage.props_layer;
			GameObject effect = ddSystem.effectsMgr.getEffectByName("summon_effect");
			Vector3 pos = transform.position;
			pos.y -= 0.1f;
			effect.transform.position = pos;
		}

		protected override void Update ()
		{
			base.Update ();

			if (isServer)
			{
				Move();
			}
		}

		public void Disappear()
		{
			GameObject effect = ddSystem.effectsMgr.getEffectByName("summon_effect");
			Vector3 pos = transform.position;
			pos.y -= 0.1f;
			effect.transform.position = pos;
			if(isServer){
				// Only the server destroys the object, after a 0.4 s delay.
				StartCoroutine(DeleteDelay());
			}
			
		}

		IEnumerator DeleteDelay()
		{
			yield return new WaitForSeconds(0.4f);
			Destroy(gameObject);
		}

		void Move()
		{
			if (owner == null)
			{
				return;
			}
			to_pos = owner.transform.localPosition;
			Vector3 d = to_pos - transform.localPosition;
			Vector3 d1 = d;
			// The vertical gap counts 2.5 times. For example, d = (2, 0.4) becomes (2, 1), with
			// magnitude about 2.24, which is below 2.5, so the follower stays put.
			d1.y *= 2.5f;
			float d1m = d1.magnitude;
			if (d1m < dist)
			{
				return;
			}
			// For d1m = 4: 3 × (0.1 + 1.5 / 1.5) = 3.3 units per second. Just past the threshold,
			// the speed is about 0.3.
			float multiply_speed = speed * (0.1f + (d1m - dist) / 1.5f);
			// The step follows the unweighted direction d. The z position is left unchanged.
			d = d.normalized * multiply_speed * Time.deltaTime;

			Vector3 pos = transform.localPosition;
			pos.x = transform.localPosition.x + d.x;
			pos.y = transform.localPosition.y + d.y;
			transform.localPosition = pos;
			// A negative product means the two face opposite ways, so the follower turns to match
			// the owner.
			if (getDir() * owner.getDir() < 0)
			{
				changeDir(owner.getDir());
			}

		}
	}

}
