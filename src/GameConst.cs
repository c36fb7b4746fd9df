/*
 * Holds string constants: hierarchy paths of the form system/<child> for the system managers and
 * the bag system, plus UI_Root, the same object name that DDSystem.RestartGame looks up.
 */
using UnityEngine;

namespace Solvenex
{
	public class GameConst {

		// system
		public const string SortingOrderCtrl = "system/SingleSystem";
		public const string ActionMgr = "system/ActionMgr";
		public const string EquipmentMgr = "system/EquipmentMgr";
		public const string AttributesMgr = "system/AttributesMgr";

		public const string UIRoot = "UI_Root";

		public const string PotionMgr = "system/PotionMgr";
		public const string EffectMgr = "system/EffectsMgr";
		public const string CoinMgr = "system/CoinMgr";
		public const string PropsMgr = "system/PropsMgr";

		// bag system
		public const string BagSystem = "system/BagSystem";

		public const string ItemDropSys = "system/ItemDropSys";

	}
}
