/*
 * Handles a coin being picked up on each client. It attaches a pickup effect to the hero, plays a
 * sound and reports the amount through PickUpMoneySub. For the local player it flies a money
 * animation on the UI canvas; for any other hero it updates that hero's bag money. Then it
 * destroys the coin. It overrides Item's local pickup, so it skips the bag check and always
 * returns true; Start caches the UI manager that the animation needs.
 */
namespace Solvenex
{
	using UnityEngine;

	public class Coin : Item
	{
		public enum CoinType
		{
			COIN,
			BagOfCoins,
		};

		public CoinType type;
		public int value;

		private UIMgr uiMgr;
		protected override void Start()
		{
			base.Start ();
			uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
		}
		public override bool PickUpOnLocal(UnityEngine.Networking.NetworkInstanceId player_id)
		{
			//add effect
			GameObject perfab;
			// The effect is chosen by value, not by type: a value of 1 or less uses the
			// single-coin effect, and a value such as 5 uses the bag effect.
			if (value <= 1) {
				perfab = ddSystem.effectsMgr.getEffectByName ("getMoneyEffect");
			} else {
				perfab = ddSystem.effectsMgr.getEffectByName ("getBagOfMoneyEffect");
			}
			Hero hero  = UnityEngine.Networking.ClientScene.objects[player_id].GetComponent<Hero>(); 
			perfab.transform.parent = hero.transform;
			Vector3 pos = Vector3.zero;
			// Places the effect at a random point within a one-unit square around the hero on x
			// and z.
			pos.x = UnityEngine.Random.Range(-0.5f, 0.5f);
			pos.z = UnityEngine.Random.Range(-0.5f, 0.5f);
			perfab.transform.localPosition = pos;

			ddSystem.audioMgr.playSoundEffect (AudioCategory.pickup_coin.ToString ());
			string heroName = hero.name;
			MoneyPickInfo info = new MoneyPickInfo ();
			info.num = value;
			info.picker = hero.transform;
			PickUpMoneySub.GetInstance().PickUpMoney(info);
			if (hero.isLocalPlayer) {
				//normal money show
				GameObject normalMoney =  (GameObject)Resources.Load("UI/Game/money");
				GameObject anim = Instantiate(normalMoney);

				// Converts the coin's position to a screen point with the main camera, then back
				// to a world point with the UI camera, so the animation starts where the coin
				// appears on the canvas.
				Vector3 wolrdPos = Camera.main.WorldToScreenPoint(transform.localPosition);
				Vector3 newPos = uiMgr.uiCamera.ScreenToWorldPoint(wolrdPos);

				anim.transform.SetParent(uiMgr.gameUICanvas.transform);
				anim.transform.position = newPos;
				anim.transform.localScale = Vector3.one;
				// The first sibling is drawn first, so the animation sits under the other canvas
				// elements.
				anim.transform.SetAsFirstSibling();
				anim.GetComponent<GetMoneyAnim>().SetImage(value,hero);
			} else {
				//in order to let the guest have a seem 
				BagSystem bagSys = ddSystem.bagMgr.GetBagSystem (heroName);
				// Other players' heroes have their bag money set here, because the local animation
				// branch does not do it.
				bagSys.SetMoney (value);
			}
			DestorySelf();
			return true;
		}
	}
}
