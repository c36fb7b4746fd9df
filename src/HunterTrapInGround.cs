/*
 * Ground trap that SettingInGround arms. On the server, the first monster whose rigidbody position
 * lies strictly inside damageBox disarms the trap and has its move speed set to 0 through an RPC.
 * After trapTime seconds, the speed it had before is restored and the trap is destroyed. m_isUsing
 * and trapTime are SyncVars.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Networking;
namespace Solvenex
{
public class HunterTrapInGround : NetworkBehaviour {

	private DDSystem ddSystem;

	[SyncVar] private
	bool  m_isUsing;
	public BoxCollider2D damageBox;
	[SyncVar] private
	float trapTime;


	void Start () 
	{
		ddSystem = GameObject.Find ("system").GetComponent< DDSystem> ();
		// Runs on every instance, so clients also put the spawned trap under the item layer.
		this.transform.parent = ddSystem.stageCtrl.cur_stage.item_layer;
	}

	public void SettingInGround(float time)
	{
		trapTime = time;
		m_isUsing = true;
	}

	#region collider

	[ServerCallback]
	void OnTriggerStay2D (Collider2D other)
	{
		if (!NetworkServer.active) 
		{
			return;
		}

		if (m_isUsing) 
		{
			Monster mon = other.attachedRigidbody.GetComponent<Monster> ();
			if( mon != null )
			{
				if( IsAttack(other) )
				{
					// Cleared first, so no later trigger stay can catch a second monster.
					m_isUsing = false;
					// The speed is read before it is zeroed, so the coroutine can restore it.
					StartCoroutine (ControlTimer( mon.netId, mon.moveSpeed_factor ));
					RpcSetMonMoveSpeed( mon.netId, 0.0f );
				}

			}

		}

	}

	IEnumerator ControlTimer(NetworkInstanceId mon_id, float old_speed)
	{
		yield return new WaitForSeconds (trapTime);

		RpcSetMonMoveSpeed (mon_id, old_speed);
		Destroy (this.gameObject);
	}

	[ClientRpc]
	void RpcSetMonMoveSpeed(NetworkInstanceId mon_id, float move_speed)
	{
		// The monster may already be gone on the client, so the lookup by net id is checked.
		NetworkIdentity mon_identity;
		if (ClientScene.objects.TryGetValue (mon_id, out mon_identity) && mon_identity != null)
			mon_identity.GetComponent<Monster> ().moveSpeed_factor = move_speed;
	}

	/// <summary>
	/// is attacd to target or not .
	/// </summary>
	/// <returns><c>true</c>, if attack was ised, <c>false</c> otherwise.</returns>
	/// <param name="other">Other.</param>
	bool IsAttack(Collider2D other)
	{
		Vector3 max = damageBox.bounds.max;
		Vector3 min = damageBox.bounds.min;
		
		Vector3 target_pos = other.attachedRigidbody.transform.position;
		
		// Points that lie exactly on the box edge do not trigger the trap.
		if ( target_pos.x > min.x && target_pos.x < max.x
		    && target_pos.y > min.y && target_pos.y < max.y) 
		{
			return true;
		}
		return false;
	}


	#endregion

}
}
