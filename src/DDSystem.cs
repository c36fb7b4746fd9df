/*
 * Acts as the hub for a scene's game systems. Awake looks up each manager component on named child
 * objects, several of them on the shared SingleSystem child, and exposes them through public
 * fields, along with a camera controller taken from the main camera. It also keeps the list of
 * heroes, reorders it on every add, and answers queries over it, such as whether all heroes are
 * dead or where the local heroes stand. RestartGame and EndGame run the save and teardown steps in
 * a fixed order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Solvenex
{
	public class DDSystem : MonoBehaviour {

		/// <summary>
		/// Every reference field below is NonSerialized, so Unity neither saves it nor shows it in
		/// the Inspector. Each one is filled at runtime by Awake and stays null when the matching
		/// child object or component is absent.
		/// </summary>
		[NonSerialized]
		public InputController inputCtrl;
		
		[NonSerialized]
		public SortingOrderCtrl sortingCtrl;

		[NonSerialized]
		public AnimatorCtrlSystem animatorCtrlSys;

		[NonSerialized]
		public BeAttackedColorSystem beAttackedColorSys;
			
		[NonSerialized]
		public GameStageCtrl stageCtrl;

		[NonSerialized]
		public DebuffMgr debuffMgr;

		[NonSerialized]
		public EquipmentMgr equipMgr;

		[NonSerialized]
		public AttributesMgr attrsMgr;
		
		[NonSerialized]
		public ActionMgr actionMgr;

		[NonSerialized]
		public HumanAppearanceDataMgr humanAppearanceMgr;

		[NonSerialized]
		public EffectsMgr effectsMgr;
		[NonSerialized]
		public PotionMgr potionMgr;

		[NonSerialized]
		public CoinMgr coinMgr;

		[NonSerialized]
		public PropsMgr propsMgr;
		
		[NonSerialized]
		public SuppliesMgr supplyMgr;

		[NonSerialized]
		public KeyMgr keyMgr;

		[NonSerialized]
		public SoulMgr soulMgr;

		[NonSerialized]
		public AudioMgr audioMgr;

		[NonSerialized]
		public ItemDropSys itemDropSys;

		[NonSerialized]
		public BagMgr bagMgr;

		[NonSerialized]
		public CameraCtrl camCtrl;

		[NonSerialized]
		public GameSceneChange gameSceneChange;

		[NonSerialized]
		public JoystickCtrl joystickCtrl;

		[NonSerialized]
		public PrefabsInNetwork prefabsInNet;

		[NonSerialized]
		public PrefabsNotInNetwork prefabsNotInNet;
		
		[NonSerialized]
		public InputMapping inputMapping;

		[NonSerialized]
		public GameDataMgr gameDataMgr;
		[NonSerialized]
		public AchievementMgr achievementMgr;

		/// <summary>
		/// Kept sorted by the integer after the first underscore in each hero's name; see addHero.
		/// </summary>
		[NonSerialized]
		public List<Hero> heros;

		[NonSerialized]
		public DamageValueMgr damageValueMgr;
		void Awake()
		{
			// Each lookup is guarded, so a missing child leaves its field null instead of
			// throwing. GetComponent also yields null when the child lacks that component.
			if (null != transform.FindChild ("SingleSystem")) {
				inputCtrl = transform.FindChild ("SingleSystem").GetComponent<InputController> ();
			}
			

			if (null != transform.FindChild ("SingleSystem")) {
				sortingCtrl = transform.FindChild ("SingleSystem").GetComponent<SortingOrderCtrl> ();
			}

			if (null != transform.FindChild ("SingleSystem")) {
				animatorCtrlSys = transform.FindChild ("SingleSystem").GetComponent<AnimatorCtrlSystem> ();
			}

			if (null != transform.FindChild ("SingleSystem")) {
				beAttackedColorSys = transform.FindChild ("SingleSystem").GetComponent<BeAttackedColorSystem> ();
			}

			if (null != transform.FindChild ("SingleSystem")) {
				stageCtrl = transform.FindChild ("SingleSystem").GetComponent<GameStageCtrl> ();
			}

			if (null != transform.FindChild ("SingleSystem")) {
				joystickCtrl = transform.FindChild ("SingleSystem").GetComponent<JoystickCtrl> ();
			}

			// DebuffMgr and both prefab holders sit under SingleSystem, so their paths include
			// that parent.
			if (null != transform.FindChild("SingleSystem/DebuffMgr")) {
				debuffMgr = transform.FindChild ("SingleSystem/DebuffMgr").GetComponent<DebuffMgr> ();
			}

			if (null != transform.FindChild("EquipmentMgr")) {
				equipMgr = transform.FindChild ("EquipmentMgr").GetComponent<EquipmentMgr> ();
			}

			if (null != transform.FindChild("AttributesMgr")) {
				attrsMgr = transform.FindChild ("AttributesMgr").GetComponent<AttributesMgr> ();
			}

			if (null != transform.FindChild("ActionMgr")) {
				actionMgr = transform.FindChild("ActionMgr").GetComponent<ActionMgr>();
			}

			if (null != transform.FindChild ("HumanAppearanceDataMgr")) {
				humanAppearanceMgr = transform.FindChild ("HumanAppearanceDataMgr").GetComponent<HumanAppearanceDataMgr> ();
			}

			if (null != transform.FindChild("EffectsMgr")) {
				effectsMgr = transform.FindChild ("EffectsMgr").GetComponent<EffectsMgr> ();
			}

			if (null != transform.FindChild("PotionMgr")) {
				potionMgr = transform.FindChild ("PotionMgr").GetComponent<PotionMgr> ();
			}

			if (null != transform.FindChild("CoinMgr")) {
				coinMgr = transform.FindChild ("CoinMgr").GetComponent<CoinMgr> ();
			}

			if (null != transform.FindChild("PropsMgr")) {
				propsMgr = transform.FindChild ("PropsMgr").GetComponent<PropsMgr> ();
			}

			if (null != transform.FindChild("SuppliesMgr")) {
				supplyMgr = transform.FindChild ("SuppliesMgr").GetComponent<SuppliesMgr> ();
			}

			if (null != transform.FindChild("KeyMgr")) {
				keyMgr = transform.FindChild ("KeyMgr").GetComponent<KeyMgr> ();
			}

			if (null != transform.FindChild("SoulMgr")) {
				soulMgr = transform.FindChild ("SoulMgr").GetComponent<SoulMgr> ();
			}

			if (null != transform.FindChild("AudioMgr")) {
				audioMgr = transform.FindChild ("AudioMgr").GetComponent<AudioMgr> ();
			}

			if (null != transform.FindChild("BagMgr")) {
				bagMgr = transform.FindChild ("BagMgr").GetComponent<BagMgr> ();
			}

			if (null != transform.FindChild("ItemDropSys")) {
				itemDropSys = transform.FindChild ("ItemDropSys").GetComponent<ItemDropSys> ();
			}

			if (null != transform.FindChild("SingleSystem/PrefabsInNetwork")) {
				prefabsInNet = transform.FindChild ("SingleSystem/PrefabsInNetwork").GetComponent<PrefabsInNetwork> ();
			}

			if (null != transform.FindChild("SingleSystem/PrefabsNotInNetwork")) {
				prefabsNotInNet = transform.FindChild ("SingleSystem/PrefabsNotInNetwork").GetComponent<PrefabsNotInNetwork> ();
			}

			if (null != transform.FindChild ("SingleSystem")) {
				inputMapping = transform.FindChild ("SingleSystem").GetComponent<InputMapping>();
			}
			if (null != transform.FindChild ("GameDataMgr")) {
				gameDataMgr = transform.FindChild ("GameDataMgr").GetComponent<GameDataMgr> ();
			}
			if (null != transform.FindChild ("AchievementMgr")) {
				achievementMgr = transform.FindChild ("AchievementMgr").GetComponent<AchievementMgr> ();
			}

			if (null != transform.FindChild ("DamageValueMgr")) {
				damageValueMgr = transform.FindChild ("DamageValueMgr").GetComponent<DamageValueMgr> ();
			}
			
			// Not guarded: a camera tagged MainCamera must exist when Awake runs, or this line
			// throws.
			camCtrl = Camera.main.GetComponent<CameraCtrl>();

			// The list is created here, so addHero and the hero queries must not run before this
			// Awake.
			heros = new List<Hero> ();
		}

		// Use this for initialization
		void Start () {
			Application.targetFrameRate = 65;
		}

		/// <summary>
		/// hero Setup for Network
		/// </summary>
		/// <param name="hero">Hero.</param>
		public void setupLocalHeroForNetwork(Hero hero)
		{
		}

		#region Hero's function
		/// <summary>
		/// Appends the hero, then selection-sorts the whole list by the integer after the first
		/// underscore in each name, calling SetHeadTips with each hero's new position. For Hero_2
		/// then Hero_0: at i = 0 the smallest is Hero_0 at index 1, which gets SetHeadTips(0) and
		/// swaps to the front; at i = 1 Hero_2 gets SetHeadTips(1). Every name needs an underscore
		/// followed by an integer, or the Split indexing or int.Parse throws. With a single hero,
		/// no sort or SetHeadTips happens.
		/// </summary>
		public void addHero(Hero hero) {
			heros.Add(hero);
			if (heros.Count > 1) {
				int num = heros.Count;
				int sortNum = 0;
				for (int i = 0; i < num; i++) {
					sortNum = i;
					int index = int.Parse (heros [i].name.Split ('_') [1]);
					for (int j = i + 1; j < num; j++) {
						int tmp = int.Parse (heros [j].name.Split ('_') [1]);
						if (index > tmp) {
							sortNum = j;
							index = tmp;
						}
					}
					heros [sortNum].SetHeadTips (i);
					Hero h = heros [i];
					heros [i] = heros [sortNum];
					heros [sortNum] = h;
				}
			}
		}

		/// <summary>
		/// Returns true when no hero is alive, including when the list is empty.
		/// </summary>
		public bool isHerosDie() {
			foreach (Hero hero in heros)
			{
				if (hero.isAlive) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Also true for an empty list.
		/// </summary>
		public bool IsAllHeroHadWeapon()
		{
			foreach (Hero hero in heros) {
				if (hero.Weapon == null) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Takes x and y minimums independently over local heroes only, so the result can mix two
		/// heroes' coordinates, and z stays 0. With no local hero the Int32.MaxValue starting
		/// values come back unchanged.
		/// </summary>
		public Vector3 GetLeftHeroPos()
		{
			Vector3 pos = new Vector3 (Int32.MaxValue, Int32.MaxValue);

			Vector3 temp;
			foreach (Hero hero in heros) {
				if (hero.isLocalPlayer == true) {
					temp = hero.transform.localPosition;
					if (temp.x < pos.x) {
						pos.x = temp.x;
					} 

					if (temp.y < pos.y) {
						pos.y = temp.y;
					}
				}
			}

			return pos;
		}

		/// <summary>
		/// Mirror of GetLeftHeroPos using maximums; with no local hero it returns the
		/// Int32.MinValue starting values.
		/// </summary>
		public Vector3 GetRightHeroPos()
		{
			Vector3 pos = new Vector3 (Int32.MinValue, Int32.MinValue);
			Vector3 temp;
			foreach (Hero hero in heros) {
				if (hero.isLocalPlayer == true) {
					temp = hero.transform.localPosition;
					if (temp.x > pos.x) {
						pos.x = temp.x;
					} 

					if (temp.y > pos.y) {
						pos.y = temp.y;
					}							
				}
			}
			return pos;
		}

		/// <summary>
		/// Skips null entries and non-local heroes, and returns the first local hero whose
		/// controller id matches, or null.
		/// </summary>
		public Hero GetLocalPlayerByPlayerControllerID(short controller_id)
		{
			foreach (Hero hero in heros) {
				if (hero == null) {
					continue;
				}

				if (hero.isLocalPlayer == false) {
					continue;
				}

				if (hero.playerControllerId == controller_id) {
					return hero;
				}
			}

			return null;
		}

		/// <summary>
		/// Caches only a positive answer: once a local hero has been seen, this stays true until
		/// RestartGame resets it. While it is false, every call rescans the list.
		/// </summary>
		private bool isHadLocalHero = false;
		public bool IsHadLocalHero()
		{
			if (isHadLocalHero == false) {
				foreach (Hero hero in heros) {
					if (hero.isLocalPlayer == true) {
						isHadLocalHero = true;
					}
				}
			}

			return isHadLocalHero;
		}

		/// <summary>
		/// Unlike IsHadLocalHero, this rescans on every call and skips null entries.
		/// </summary>
		public Hero GetLocalPlayer()
		{
			foreach (Hero hero in heros) {
				if (hero != null && hero.isLocalPlayer == true) {
					return hero;
				}
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Saves game data before anything is destroyed, then resets potions, heroes, stage, bag
		/// and UI. It requires gameDataMgr, potionMgr, stageCtrl and bagMgr to have been found in
		/// Awake, and a GameObject named UI_Root that carries UIMgr.
		/// </summary>
		public void RestartGame()
		{
			//save Achievements
			gameDataMgr.SaveData ();

			potionMgr.UnIdentifyAllPotion ();
			// clear player
			foreach (var hero in heros)
			{
				// Destroy takes effect at the end of the frame, so the objects still exist for the
				// rest of this method.
				Destroy(hero.gameObject);
			}
			heros.Clear ();
			// Reset so the next IsHadLocalHero call rescans the new heroes.
			isHadLocalHero = false;

			// clear bag
			stageCtrl.RestartGame();
			bagMgr.ClearBagSystem();

			UIMgr uimgr = GameObject.Find ("UI_Root").GetComponent<UIMgr> ();

			uimgr.gameUI.RestartGame ();
			uimgr.gameOverMenu.isGameOver = true;
			//save achievement data
			if (SteamManager.Initialized) {
				// Runs only when Steam is initialized; afterwards, fresh stats are requested.
				achievementMgr.UploadAchievementData();
				Steamworks.SteamUserStats.RequestCurrentStats ();
			}
		}

		public void EndGame()
		{
			// the main menu's own system has no game to save (a LAN join that fails leaves from there)
			if (gameDataMgr == null)
				return;
			//save Achievements
			gameDataMgr.SaveData ();
			gameDataMgr.EndGame ();
		}

		void OnApplicationQuit()
		{
			// joystickCtrl must have been found on SingleSystem in Awake, or quitting throws here.
			joystickCtrl.StopShakeJoystick ();
		}
	}
}
