/*
 * Keeps a list of NPC prefabs and instantiates one by exact name, stripping "(Clone)" so the
 * instance's name matches its prefab's; it returns null when no prefab matches.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
    public class NpcDataMgr : MonoBehaviour
    {
        public List<GameObject> npc_prefabs = null;

        public GameObject instantiateNpcByName(string name)
        {
            foreach (GameObject obj in npc_prefabs)
            {
                if (obj.name.Equals(name))
                {
                    GameObject npc_obj = Instantiate(obj) as GameObject;
                    npc_obj.name = npc_obj.name.Replace("(Clone)", string.Empty);
                    return npc_obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Names come back in the same order as npc_prefabs.
        /// </summary>
        public string[] getNpcPrefabNames()
        {
            string[] names = new string[npc_prefabs.Count];
            for (int i = 0; i < names.Length; ++i)
            {
                names[i] = npc_prefabs[i].name;
            }
            return names;
        }

    }
}
