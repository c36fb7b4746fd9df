/*
 * Summon item: on use, the server spawns a chest off-screen and a monster near the owner. Once
 * Update sees that monster dead, it waits 0.8 s, drops the chest at the monster's spot and
 * destroys this item. The monster offset uses Random seeded with sync_seed, and the global seed is
 * restored afterwards.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Networking;
namespace Solvenex
{
	/// <summary>
	/// Lost pendent.
	/// 召喚 怪物 擊敗 怪物 箱子 
	/// effect 在使用 時  請 sync seed 
	/// </summary>
public class LostPendent : PropActive {

	public GameObject monster_prefab;
	public GameObject chest_prefab;
	
	Monster monster;
	GameObject chest_obj;
	bool isBornChest = false;

	private int sync_seed = -1;

	public override void Start () 
	{
		base.Start ();
	}

	void Update()
	{
		if (!isServer) 
		{
			return;
		}
		if (null != monster 
		    && ( !monster.isAlive && !isBornChest )) 
		{
			// Set before the coroutine starts, so Update starts it only once.
			isBornChest = true;
			StartCoroutine (CheatDropDelay(monster.transform.localPosition));
		}
	}

	IEnumerator CheatDropDelay(Vector3 chest_pos)
	{
		yield return new WaitForSeconds (0.8f);

		chest_obj.GetComponent<Chest> ().RpcFallToGround(chest_pos);

		NetworkServer.Destroy (this.gameObject);
	}

	public override void Use ()
	{
		base.Use ();

		// BornChest runs first because on the server it records the seed that is applied next.
		BornChest ();

		int origin_seed = UnityEngine.Random.seed;
		UnityEngine.Random.seed = sync_seed;
		Vector3 pos = props.owner.transform.localPosition;
		// Integer Range excludes its maximum, so x shifts by -2 to 2 and y by -1 to 1.
		pos.x += UnityEngine.Random.Range(-2,3);
		pos.y += UnityEngine.Random.Range(-1,2);

		{// for clients effect
			GameObject effect = ddSystem.effectsMgr.getEffectByName ("summon_effect");
			effect.transform.localPosition = pos;
		}

		if(isServer)
		{
			GameObject mon_obj = Instantiate ( monster_prefab ) as GameObject;
			monster = mon_obj.GetComponent<Monster> ();
			mon_obj.transform.parent = ddSystem.stageCtrl.cur_stage.monster_layer;
			mon_obj.transform.localPosition = pos;
			NetworkServer.Spawn (mon_obj);
		}

		UnityEngine.Random.seed = origin_seed;
	}

	void BornChest()
	{
		if (!isServer) {
			return;
		}

		chest_obj = Instantiate (chest_prefab) as GameObject;

		// The chest stays parked there until RpcFallToGround moves it.
		chest_obj.transform.position = new Vector3 (1000, 1000, 0);
		
		NetworkServer.Spawn (chest_obj);

		sync_seed = UnityEngine.Random.seed;
	}
}
}
