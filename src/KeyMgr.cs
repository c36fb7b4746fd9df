/*
 * Keeps a list of gate key prefabs. It clones either a random one or the first one whose name
 * matches, and strips the "(Clone)" suffix from the clone's name. Both methods return null when
 * there is nothing to clone: the random one when the list is empty, and the named one when no
 * prefab name matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class KeyMgr : MonoBehaviour
    {
        public List<GateKey> key_prefab_list;

        private void Start()
        {
        }

        public GateKey getKeyColneByRandom()
        {
            if (key_prefab_list.Count > 0)
            {
                // Every prefab in the list is equally likely to be picked.
                int index = Random.Range(0, key_prefab_list.Count);
                GateKey gk = GameObject.Instantiate(key_prefab_list[index]);
                gk.transform.name = gk.transform.name.Replace("(Clone)", string.Empty);
                return gk;
            }
            return null;
        }

        public GateKey GetKeyCloneByName(string name)
        {
            GateKey gk = null;
            for (int i = 0; i < key_prefab_list.Count; i++)
            {
                // The match is an exact, case-sensitive comparison against the prefab's name. The
                // first match wins.
                if (key_prefab_list[i].name.Equals(name))
                {
                    gk = GameObject.Instantiate(key_prefab_list[i]);
                    gk.transform.name = gk.transform.name.Replace("(Clone)", string.Empty);
                    break;
                }
            }
            return gk;
        }
    }
}
