/*
 * Implements a potion that summons a wealth follower and drops coins. Drinking it flags the owner,
 * clears three other named potions from the owner's bag, and on the server spawns a GodOfWeathCtrl
 * beside the owner. Each server TakeEffect runs DropMoney, which triggers the client effect, drops
 * 1 or 2 coins at the follower's position and grants an achievement. StopEffect clears the flag
 * and dismisses the follower.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Solvenex
{
	public class WealthyPotion : Potion
	{

		/// <summary>
		/// Must carry a GodOfWeathCtrl component, which DrinkPotion sets up.
		/// </summary>
		public GameObject GodOfWealth_prefab;

		private GameObject godOfWeathObj;

		protected override void Start()
		{
			base.Start();
		}

		protected override void DrinkPotion(int seed)
		{
			base.DrinkPotion(seed);
			owner.isHadWeathltyPotion = true;
			takeEffect_interval = 3f;
			// The names must match the potion names used by the bag system exactly.
			ddSystem.bagMgr.GetBagSystem(owner.name).CleanUsingPotionByName("Potion of Impoverishment");
			ddSystem.bagMgr.GetBagSystem(owner.name).CleanUsingPotionByName("Potion of Impoverishment Strong");
			ddSystem.bagMgr.GetBagSystem(owner.name).CleanUsingPotionByName("Prosperous Gathering Potion");
			if (isServer)
			{
				godOfWeathObj = GameObject.Instantiate(GodOfWealth_prefab);
				Vector3 pos = owner.transform.position;
				// Places the follower 0.5 units behind the owner's facing. With direction 1, x
				// decreases by 0.5.
				pos.x -= owner.getDir() * 0.5f;
				godOfWeathObj.transform.position = pos;
				// The owner is set before Spawn so the follower's server-side Move has a target.
				godOfWeathObj.GetComponent<GodOfWeathCtrl>().owner = owner;
				NetworkServer.Spawn(godOfWeathObj);
			}
		}

		protected override void TakeEffect()
		{
			if (!isServer)
			{
				return;
			}
			// No coins drop while the owner is moving to the next stage.
			if (owner.Update_To_Next_Stage)
			{
				return;
			}
		 StartCoroutine(DropMoney());
		}

		IEnumerator DropMoney()
		{
			// The first tick comes before DrinkPotion has made the god of wealth.
			yield return null;
			RpcShowEffect();
		
			yield return new WaitForSeconds(0.2f);
			// The int overload returns 1 or 2 coins.
			int random = Random.Range(1, 3);
			for(int i = 0; i < random; i++)
			{
				ddSystem.itemDropSys.coin_dropSys.GetCoin(godOfWeathObj.transform.localPosition);
			}
			// This covers the host's local player. The RPC's !isServer check keeps the host from
			// gaining the achievement twice.
			if(owner != null && owner.isLocalPlayer){
				ddSystem.achievementMgr.GainAchievement( Solvenex.AchievementType.Lucky_Angel);
			}
		}

		[ClientRpc]
		void RpcShowEffect()
		{
			if (!isServer && owner != null && owner.isLocalPlayer)
			{
				ddSystem.achievementMgr.GainAchievement( Solvenex.AchievementType.Lucky_Angel);
			}
			// godOfWeathObj is assigned only in the server branch of DrinkPotion, so on pure
			// clients the effect part ends here.
			if (null == godOfWeathObj)
			{
				return;
			}
			GameObject effect = ddSystem.effectsMgr.getEffectByName("getMoneyEffect");
			effect.transform.parent = godOfWeathObj.transform ;
			Vector3 pos = Vector3.zero;
			// Scatters the effect within ±0.5 in x and z around the follower.
			pos.x = Random.Range(-0.5f,0.5f);
			pos.z = Random.Range(-0.5f,0.5f);
			effect.transform.localPosition = pos;
		}

		protected override void StopEffect()
		{
			owner.isHadWeathltyPotion = false;
			if(null != godOfWeathObj){
			// Disappear destroys the follower 0.4 s later on the server.
			godOfWeathObj.GetComponent<GodOfWeathCtrl>().Disappear();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Runs StopEffect only for a potion that was picked up and still has an owner.
			if (isPickup && owner != null)
			{
				StopEffect();
			}
		}
	}
}
