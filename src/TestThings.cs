/*
 * Debug key bindings for a networked game. Start finds the system and UI objects, copies the
 * weapon and armour names into lists, and looks up the local hero for controller 0. Update tries
 * that lookup again each frame while the hero is still null. Each key then calls one hero,
 * monster, bag, coin, spawn or joystick action. Most actions use hero without checking it, so they
 * need a local player to exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using Solvenex;

public class TestThings : NetworkBehaviour {

	private DDSystem ddSystem;
	private Hero hero;
	private UIMgr uiMgr;
	public GameObject magicCrystal_prefab;

	/// <summary>
	/// Names not yet handed out; each change draws one and removes it, so every item comes up once
	/// before repeats begin.
	/// </summary>
	private List<string> w_list;
	private List<string> a_list;

	// Use this for initialization
	void Start () {
		ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
		uiMgr = GameObject.Find ("UI_Root").GetComponent<UIMgr> ();

		w_list = new List<string> ();
		foreach (Equipment w in ddSystem.equipMgr.weapons) {
			w_list.Add (w.itemName);
		}

		a_list = new List<string> ();
		foreach (Equipment a in ddSystem.equipMgr.armors) {
			a_list.Add (a.itemName);
		}

		hero = ddSystem.GetLocalPlayerByPlayerControllerID (0);
	}
	
	// Update is called once per frame
	void Update () {
		if (hero == null) {
			hero = ddSystem.GetLocalPlayerByPlayerControllerID (0);
		}

		if (Input.GetKeyDown (KeyCode.Z)) {
			changeAppearance ();
		}

		if (Input.GetKeyDown (KeyCode.C)) {
			changeEquipment ();
		}
		if (Input.GetKeyDown (KeyCode.N)) {
			changeWeapon ();
		}
		if (Input.GetKeyDown (KeyCode.M)) {
			changeArmor ();
		}

		if (Input.GetKeyDown (KeyCode.B)) {
			addMoney ();
		}

		if (Input.GetKeyDown (KeyCode.P))
		{
			hero.becomeAnimal (PlayerType.CharaDog);
		}

		if (Input.GetKeyDown (KeyCode.O))
		{
			hero.becomeAnimal (PlayerType.CharaFrog);
		}

		if (Input.GetKeyDown (KeyCode.Y)) 
		{
			hero.becomeWerewolf ();
		}

		if (Input.GetKeyDown (KeyCode.I)) 
		{
			hero.becomeCocoon ();
		}

		if (Input.GetKeyDown (KeyCode.U)) 
		{
			// Only direct children of the current stage's monster layer that carry MonsterAI are
			// turned into frogs.
			Transform monsterLayer = ddSystem.stageCtrl.cur_stage.monster_layer;
			for (int i = 0; i < monsterLayer.childCount; ++i) {
				MonsterAI monsterAI = monsterLayer.GetChild (i).GetComponent<MonsterAI>();
				if (monsterAI != null) {
					monsterAI.becomeAnimals (MonsterAI.AnimalType.Frog);
				}
			}
		}

		if (Input.GetKeyDown (KeyCode.G)) 
		{
			foreach(Hero h in ddSystem.heros)
			{
				ddSystem.bagMgr.GetBagSystem (h.name).AddSoul (1000);	
			}
		}

		if (Input.GetKeyDown (KeyCode.LeftBracket)) {
			PlayerPrefs.DeleteAll ();
		}

		// Spawning runs only on the server. The crystal takes the hero's position and facing, and
		// its owner id and type are broadcast with RequireReceiver, which logs an error if nothing
		// handles them. NetworkServer.Spawn then replicates it to clients.
		if (Input.GetKeyDown (KeyCode.Alpha0) && isServer) {
			GameObject gameObj = Instantiate (magicCrystal_prefab);
			// Strips the suffix Instantiate adds, so the object keeps the prefab's name.
			gameObj.name = gameObj.name.Replace ("(Clone)", string.Empty);
			gameObj.transform.position = hero.transform.position;
			gameObj.GetComponent<Entity> ().changeDir (hero.getDir());
			gameObj.BroadcastMessage ("MsgSetupOwner", hero.netId, SendMessageOptions.RequireReceiver);
			gameObj.BroadcastMessage ("MsgSetupOwnerType", Creature.CreatureType.Player, SendMessageOptions.RequireReceiver);
			NetworkServer.Spawn (gameObj);
		}

		if (Input.GetKeyDown (KeyCode.RightBracket)) {
			ddSystem.joystickCtrl.ShakeJoystick (0.3f);
		}
	}

	void addMoney()
	{
		// The coin is placed at the origin; pickCoin then credits it to the hero after half a
		// second.
		Coin coin = ddSystem.itemDropSys.coin_dropSys.GetCoin (Vector3.zero);
		StartCoroutine (pickCoin (coin));
	}

	IEnumerator pickCoin(Coin coin)
	{
		yield return new  WaitForSeconds (0.5f);
		coin.PickUpOnLocal (hero.netId);
	}

	void changeAppearance()
	{
		int rd = UnityEngine.Random.Range (0, 10000);
		// Sends the current Random.seed value as the argument through SendMessage.
		hero.GetComponent<HumanAppearance> ().SendMessage("CmdChangeAppearance",UnityEngine.Random.seed);
	}

	void changeEquipment()
	{
		changeWeapon ();
		changeArmor ();
	}

	void changeWeapon()
	{
		Equipment weapon = null;
		if (w_list.Count > 0) {
			string weaponName;
			// Random.Range with ints excludes the upper bound, so every index from 0 to Count-1
			// can be drawn. Example: with three names left, three presses use them all, and the
			// fourth draws from the full weapon list.
			weaponName = w_list [UnityEngine.Random.Range (0, w_list.Count)];
			weapon = ddSystem.itemDropSys.equip_dropSys.GetEquip (weaponName);
			w_list.Remove (weaponName);
		} else {
			string weaponName;
			weaponName = ddSystem.equipMgr.weapons [UnityEngine.Random.Range (0, ddSystem.equipMgr.weapons.Count)].itemName;
			weapon = ddSystem.itemDropSys.equip_dropSys.GetEquip (weaponName);
		}
		// Puts the dropped item at a far-off position before it is handed to the hero.
		weapon.transform.position = new Vector3 (0, 100, 0);

		hero.ChangeWeapon (weapon);
	}

	void changeArmor()
	{
		Equipment armor = null;
		if (a_list.Count > 0) {
			string aName;
			aName = a_list [UnityEngine.Random.Range (0, a_list.Count)];
			armor = ddSystem.itemDropSys.equip_dropSys.GetEquip (aName);
			// Once the armour list is empty, later presses draw from all armours, and repeats are
			// allowed.
			a_list.Remove (aName);
		} else {
			string aName;
			aName = ddSystem.equipMgr.armors [UnityEngine.Random.Range (0, ddSystem.equipMgr.armors.Count)].itemName;
			armor = ddSystem.itemDropSys.equip_dropSys.GetEquip (aName);
		}
		armor.transform.position = new Vector3 (0, 100, 0);

		hero.ChangeArmor (armor);
	}
}
