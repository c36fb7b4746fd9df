/*
 * Shows item and scene-object tips in one of two child TipBox components, chosen by player count
 * and the hero's player index, and hides them per hero or all at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex{
	public class TipBoxMgr : MonoBehaviour {
		private TipBox tipBox_1;
		private TipBox tipBox_2;

		private Vector3 center_pos = new Vector3 (-370, 0, 0);
		private Vector3 left_pos = new Vector3 (-40, 0, 0);
		private Vector3 right_pos = new Vector3 (40, 0, 0);

		private List<TipInfo> waitList;


		void Start(){
			// The first two children must carry TipBox components; ddSystem comes from the scene
			// object named "system" and supplies bag lookups.
			tipBox_1 = base.transform.GetChild (0).GetComponent<TipBox> ();
			tipBox_2 = base.transform.GetChild (1).GetComponent<TipBox> ();
			waitList = new List<TipInfo> ();
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
		}

		/// <summary>
		/// With two or more players, player 0 uses the second box on the left and player 1 the
		/// first box on the right; other indices show nothing. Alone, the first box sits at
		/// center_pos.
		/// </summary>
		public void ShowTips(Hero h,MonoBehaviour obj){
			//单机信息框的位置
			if (GameSettingMgr.singleton.player_num > 1) {
				if (h.PlayerIndex == 0) {
					SetTipBox (h, obj, tipBox_2);
					tipBox_2.transform.localPosition = left_pos;
				} else if (h.PlayerIndex == 1) {
					SetTipBox (h, obj, tipBox_1);
					tipBox_1.transform.localPosition = right_pos;
				}
			} else {
				SetTipBox (h, obj, tipBox_1);
				tipBox_1.transform.localPosition = center_pos;
			}
		}

		private void SetTipBox(Hero h,MonoBehaviour obj,TipBox tipBox){
			if (obj is SceneItem) {
				SceneItem temp = (SceneItem)obj;

				tipBox.ShowTip (temp.GetItemName (), temp.GetItemIntro(h.transform.gameObject.name) ,TipBox.TipsType.Use,h);
			} else {
				// Anything not a SceneItem must be an Item, or this cast throws
				// InvalidCastException.
				Item temp = (Item)obj;
				TipBox.TipsType type;
				if (temp.isForSale) {
					type = TipBox.TipsType.Buy;
				} else {
					type = TipBox.TipsType.PickUp;
				}
				tipBox.ShowTip (temp.GetItemName(), temp.GetIntro(),type,h);

				if (temp is Equipment) {
					tipBox.ShowCompareBox (h, (Equipment)temp);
				} 

				if (temp is Props) {
					if (temp.GetComponent<PropTreasure> () != null) {
						Props prop = (Props)temp;
						// Only passive props with a passive type and a PropTreasure component show
						// whether the hero's bag already holds one with this item name.
						if (prop.props_type == Props.PropsType.Passive && prop.passive_type !=Props.PassiveType.None) {
							tipBox.ShowHad (ddSystem.bagMgr.GetBagSystem (h.name).IsHasPassProps(temp.itemName));
						}

					}
				}
			}
		}

		public void HideTips(Hero h){
			bool isInhTipInfo=true;
			for(int i=0;i<waitList.Count;i++){
				if(waitList[i].hero==h){
					waitList.RemoveAt (i);
					isInhTipInfo = false;
					break;
				}
			}
			if (isInhTipInfo) {
				// Both boxes are told to hide for h, since ShowTips may have used either one for
				// that hero.
				tipBox_1.HideTip (h);
				tipBox_2.HideTip (h);
			}
		}

		public void HideAll(){
			tipBox_1.HideTipSoon ();
			tipBox_2.HideTipSoon ();
		}
		private class TipInfo{
			public Hero hero;
			public MonoBehaviour obj;
			public TipInfo(Hero h,MonoBehaviour mono){
				hero = h;
				obj = mono;
			}
		}
		private DDSystem ddSystem;
	}
}
