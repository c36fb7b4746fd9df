// CoinMgr's catalogue: a coin and a bag of coins (worth 5), taken by walking over them. The picker sees a coin
// rise over the hero's head and spin ("UI/Game/money", GetMoneyAnim), then one coin a value fly to the money
// of the status panel (GetMoneyFlyAnim), each adding 1 as it lands. "UI/MoneyEffect" is MoneyValueMgr's
// floating "-$5" when money is lost.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class CoinPrefabs
	{
		const string Folder = "Items/coins/";
		public const string MoneyPath = "UI/Game/money";
		const string FlyPath = "UI/Game/money_fly";
		public const string MoneyValuePath = "UI/MoneyEffect";

		public static void Register()
		{
			EngineHost.RegisterPrefab(Folder + "coin", () => Coin("coin", Solvenex.Coin.CoinType.COIN, 1,
				Build.Lang("Coin", "铜钱")));
			EngineHost.RegisterPrefab(Folder + "bag_of_coins", () => Coin("bag_of_coins", Solvenex.Coin.CoinType.BagOfCoins, 5,
				Build.Lang("Bag of coins", "钱袋")));
			EngineHost.RegisterPrefab(MoneyPath, () =>
			{
				GetMoneyAnim anim = Build.Image(null, "money", "coin").gameObject.AddComponent<GetMoneyAnim>();
				anim.flyCoinPrefab = EngineHost.Prefab(FlyPath);
				return anim.gameObject;
			});
			EngineHost.RegisterPrefab(FlyPath, () => Build.Image(null, "money_fly", "coin").gameObject.AddComponent<GetMoneyFlyAnim>().gameObject);
			EngineHost.RegisterAnimatorStates("MoneyValue",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("drop_money_left", 1f).Event(1f, "DestroySelf"),
				new EngineHost.AnimState("drop_money_right", 1f).Event(1f, "DestroySelf"));
			EngineHost.RegisterPrefab(MoneyValuePath, MoneyValue);
		}

		public static List<Coin> List()
		{
			return new List<Coin>
			{
				EngineHost.Prefab(Folder + "coin").GetComponent<Coin>(),
				EngineHost.Prefab(Folder + "bag_of_coins").GetComponent<Coin>()
			};
		}

		static GameObject Coin(string name, Coin.CoinType type, int value, DictionaryOfGameLanguageAndString shownName)
		{
			Coin coin = ItemPrefabs.Item<Coin>(name, true, shownName, Build.Lang("Money.", "钱。"));
			coin.type = type;
			coin.value = value;
			return coin.gameObject;
		}

		static GameObject MoneyValue()
		{
			GameObject go = new GameObject("MoneyEffect");
			Text value = Build.Text(go.transform, "value", "");
			Build.Animator(value.gameObject, "MoneyValue");
			value.gameObject.AddComponent<MoneyValue>();
			return go;
		}
	}
}
