/*
 * Holds inspector-assigned network prefabs: four characters, two monsters, a hunter trap, and
 * lists of monsters, other entities, summons and skills. It registers all of them with ClientScene
 * in Awake, so clients can instantiate matching objects when the server spawns them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex
{
	public class PrefabsInNetwork : MonoBehaviour
	{
		public GameObject character_cocoon_prefab;
		public GameObject character_dog_prefab;
		public GameObject character_frog_prefab;
		public GameObject character_werewolf_prefab;
		public GameObject monster_dog_prefab;
		public GameObject monster_frog_prefab;
		
		public GameObject hunter_trap_prefab;
		
		public List<GameObject> monster_prefab;
		public List<GameObject> other_entity_prefab;
		public List<GameObject> character_summon_prefab;
		public List<GameObject> character_skill_prefab;

		void Awake()
		{
			// The single fields are registered without a null check, so each must be assigned in
			// the inspector.
			ClientScene.RegisterPrefab(character_cocoon_prefab);
			ClientScene.RegisterPrefab(character_dog_prefab);
			ClientScene.RegisterPrefab(character_frog_prefab);
			ClientScene.RegisterPrefab(character_werewolf_prefab);
			ClientScene.RegisterPrefab(monster_dog_prefab);
			ClientScene.RegisterPrefab(monster_frog_prefab);
			
			ClientScene.RegisterPrefab(hunter_trap_prefab);

			// Null list entries are skipped, so empty slots in these inspector lists are allowed.
			for(int i = 0; i < monster_prefab.Count; ++ i)
			{
				if(null != monster_prefab[i])
				{
					ClientScene.RegisterPrefab(monster_prefab[i]);
				}
			}

			for(int i = 0; i < other_entity_prefab.Count; ++ i)
			{
				if(null != other_entity_prefab[i])
				{
					ClientScene.RegisterPrefab(other_entity_prefab[i]);
				}
			}

			for(int i = 0; i < character_summon_prefab.Count; ++ i)
			{
				if(null != character_summon_prefab[i])
				{
					ClientScene.RegisterPrefab(character_summon_prefab[i]);
				}
			}

			for(int i = 0; i < character_skill_prefab.Count; ++ i)
			{
				if(null != character_skill_prefab[i])
				{
					ClientScene.RegisterPrefab(character_skill_prefab[i]);
				}
			}
		}
	}
}
