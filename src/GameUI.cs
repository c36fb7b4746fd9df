/*
 * Keeps one status panel per hero, keyed by hero name, created from a Resources prefab under this
 * object and laid out in a row 450 units apart. RestartGame destroys all panels and resets the
 * numbering. Hide and Show move the whole UI off-screen or back to the origin instead of
 * deactivating it, and record which state it is in.
 */
using Solvenex;
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
    public class GameUI : MonoBehaviour
    {
        private Dictionary<string, UICharacterStatus> chara_status_list;
        private Vector3 farPos = new Vector3(5000, 5000, 0);
        /// <summary>
        /// Next slot for a non-local hero when slots are assigned here; slot 0 belongs to the local
        /// player.
        /// </summary>
        private int player_num = 1;
        private float chara_status_size = 450;
        private bool isShowGameUI;
        
        void Start()
        {
            // Panels can only be added after this runs.
            chara_status_list = new Dictionary<string, UICharacterStatus>();
        }


        public void AddCharacterStatus(Hero h)
        {
            // Names are the keys, so a second hero with a name already in use gets no panel.
            if (chara_status_list.ContainsKey(h.name))
            {
                return;
            }
            GameObject prefab = (GameObject)Resources.Load("UI/Game/character_info");
            GameObject obj = GameObject.Instantiate(prefab);
            obj.transform.SetParent(this.transform);
            obj.transform.localScale = Vector3.one;
            if (GameSettingMgr.singleton.type_list.Count > 1)
            {
                // With more than one entry in type_list, the slot is the hero's PlayerIndex: index
                // 2 sits at x 900.
                obj.transform.localPosition = new Vector3(h.PlayerIndex * chara_status_size, 0, 0);
            }
            else
            {
                if (h.isLocalPlayer)
                {
                    obj.transform.localPosition = new Vector3(0 * chara_status_size, 0, 0);
                }
                else
                {
                    // Post-increment: the first remote hero gets x 450, the next 900.
                    obj.transform.localPosition = new Vector3(player_num++ * chara_status_size, 0, 0);
                }
            }
            UICharacterStatus uiStatus = obj.GetComponent<UICharacterStatus>();
            uiStatus.owner = h;
            chara_status_list.Add(h.name, uiStatus);
        }

        public UICharacterStatus GetCharacterStatus(string player_name)
        {
            // An unknown name throws KeyNotFoundException.
            return chara_status_list[player_name];
        }

        public void RestartGame()
        {
            foreach (UICharacterStatus uc in chara_status_list.Values)
            {
                GameObject.Destroy(uc.gameObject);
            }
            chara_status_list.Clear();
            player_num = 1;
        }

        public bool IsShowGameUI()
        {
            return isShowGameUI;
        }

        public void Hide()
        {
            transform.localPosition = farPos;
            isShowGameUI = false;
        }
        public void Show()
        {
            transform.localPosition = Vector3.zero;
            isShowGameUI = true;
        }
    }
}
