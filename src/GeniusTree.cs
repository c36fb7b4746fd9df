/*
 * A single talent tree. Its GameObject's active state marks it as unlocked, and its children are
 * Genius components. It converts to and from a dictionary with "isUnLock" and "genius_list" keys,
 * and the loaders find each talent's child through the "index" key in its entry. It also passes
 * round changes on to every child.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Solvenex {
    public class GeniusTree:MonoBehaviour {
        /// <summary>
        /// Only active talents are written, so list position does not match child position; a
        /// locked tree writes an empty list.
        /// </summary>
        public object GetTreeInfo() {
            Dictionary<string, object> tree_info = new Dictionary<string, object>();
            tree_info.Add("isUnLock", gameObject.activeSelf);
            List<object> genius_list_info = new List<object>();
            if (this.gameObject.activeSelf) {
                for (int i = 0; i < transform.childCount; i++) {
                    GameObject genius = transform.GetChild(i).gameObject;
                    if (genius.activeSelf) {
                        genius_list_info.Add(genius.GetComponent<Genius>().GetGeniusInfo());
                    }
                }
            }
            tree_info.Add("genius_list", genius_list_info);
            return tree_info;
        }
        
        /// <summary>
        /// Sums RecoverToSoul over the listed talents, each found by its saved index; an empty list
        /// gives 0.
        /// </summary>
        public int RecoverGeniusToSoul (object tree_obj) {
            int soul = 0;
            Dictionary<string, object> tree_infos = tree_obj as Dictionary<string, object>;
            List<object> genius_list_infos = tree_infos["genius_list"] as List<object>;
            for (int i = 0; i < genius_list_infos.Count; i++) {
                Dictionary<string, object> genius_infos = genius_list_infos[i] as Dictionary<string, object>;
                int index = Convert.ToInt32(genius_infos["index"]);
                soul += transform.GetChild(index).GetComponent<Genius>().RecoverToSoul(genius_list_infos[i]);
            }
            return soul;
        }
        
        /// <summary>
        /// Activates the tree first, so loading a record unlocks it; talents not in the list keep
        /// their current state.
        /// </summary>
        public void SetTreeInfo(object tree_obj) {
            this.gameObject.SetActive(true);
            Dictionary<string, object> tree_infos = tree_obj as Dictionary<string, object>;
            List<object> genius_list_infos = tree_infos["genius_list"] as List<object>;
            for (int i = 0; i < genius_list_infos.Count; i++) {
                Dictionary<string, object> genius_infos = genius_list_infos[i] as Dictionary<string, object>;
                int index = Convert.ToInt32(genius_infos["index"]);
                this.transform.GetChild(index).GetComponent<Genius>().SetGenuisInfo(genius_list_infos[i]);
            }
        }
        
        /// <summary>
        /// Every child, active or not, must carry a Genius.
        /// </summary>
        public void GameRoundUp (int gameRound) {
            for (int i = 0; i < transform.childCount; i++) {
                transform.GetChild(i).GetComponent<Genius>().GameRoundUp(gameRound);
            }
        }
    }
}
