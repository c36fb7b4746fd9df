/*
 * The server captures the current random seed and broadcasts it, and every client spawns the same
 * bomb at the tank's damageObject under the stage's temporary layer. Each bomb gets that seed plus
 * damage from king_ai and a hard value of 1000.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class GoblinKing_TankFire : NetworkBehaviour {

		public GoblinKing_AI king_ai;
		public GameObject bomb_prefab;
		private DDSystem ddSystem;
		private Transform damageObject;

		// Use this for initialization
		void Start () {
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			damageObject = this.transform.FindChild("noumenon/damageObject");
		}

		#region 炮打车外
		[ServerAttribute]
		private void bornFlyBomb()
		{
			// Passing the seed lets every client give its FlyingObj the same value instead of
			// drawing its own.
			RpcBornFlyBomb(UnityEngine.Random.seed);
		}

		[ClientRpc]
		private void RpcBornFlyBomb(int seed)
		{
			GameObject fly_obj = GameObject.Instantiate(bomb_prefab) as GameObject;
			// Removing the clone suffix keeps "Bomb" in a plain name, which GoblinKing_TileLooping
			// relies on to exempt bombs from its cleanup.
			fly_obj.name = fly_obj.name.Replace("(Clone)", string.Empty);
			fly_obj.GetComponent<FlyingObj>().seed = seed;
			fly_obj.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
			fly_obj.transform.position = damageObject.position;
			DamageInfo damageInfo = fly_obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
			damageInfo.damage = king_ai.tank_bomb_damage;
			damageInfo.hard_value = 1000;
		}
		#endregion

	}
}
