/*
 * NatureObjMgr maps names to its prefab array. It lists the prefab names in array order, and it
 * instantiates the first prefab whose name matches, stripping Unity's "(Clone)" suffix, or returns
 * null if none does. Object_TwoPlayer removes its object at start in Coop mode when fewer than two
 * heroes exist, through Entity.DestorySelf if present and Destroy otherwise.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex{
	public class NatureObjMgr : MonoBehaviour {

		public GameObject[] NatureObjPrefabs;

		public string[] getNatureObjPrefabNames() {
			string[] names = new string[NatureObjPrefabs.Length];
			for (int i = 0; i < names.Length; i++) {
				names [i] = NatureObjPrefabs [i].name;
			}
			return names;
		}

		public GameObject instantiateNatureObj(string prefab_name) {
			for(int i = 0; i < NatureObjPrefabs.Length; i ++) {
				if (NatureObjPrefabs [i].name.Equals (prefab_name)) {
					GameObject obj = GameObject.Instantiate (NatureObjPrefabs [i]);
					obj.name = obj.name.Replace ("(Clone)", string.Empty);
					return obj;
				}
			}
			return null;
		}
	}

	public class Object_TwoPlayer : NetworkBehaviour {

		DDSystem ddSystem;

		// Use this for initialization
		void Start () {
			this.ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();

			if(GameDifficultyMode.getSingleton().Mode == GameDifficultyMode.DifficultyMode.Coop) {
				if(ddSystem.heros.Count < 2) {
					Entity  e = GetComponent<Entity>();
					if(e != null) {
						e.DestorySelf();
					} else {
						Destroy (this.gameObject);
					}
				}
			}

		}
	}
}
