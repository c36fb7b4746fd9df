using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    /// <summary>
    /// The LAN lobby ("GameLobby", the online scene that MyMasterServer hosts and joins with). The
    /// server lists the connected players; once the second one is in, it sets the game up for those
    /// connections, ends the discovery and moves everyone on to the records.
    /// </summary>
    public class GameLobbyCtrl : MonoBehaviour
    {
        /// <summary>A LAN server holds two players, as the server rows show ("n / 2").</summary>
        public const int max_player_num = 2;
        public Text players_text;
        /// <summary>A joined player's row; {0} is the player's number.</summary>
        public DictionaryOfGameLanguageAndString player_str;
        UIMgr uiMgr;
        MyMasterServer masterServer;
        bool isStarting;

        void Start()
        {
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            GameObject master = GameObject.Find("MasterServer");
            if (master != null)
            {
                masterServer = master.GetComponent<MyMasterServer>();
            }
        }

        void Update()
        {
            if (!NetworkServer.active || isStarting)
            {
                return;
            }
            List<int> conn_ids = new List<int>();
            string players = string.Empty;
            foreach (NetworkConnection conn in NetworkServer.connections)
            {
                if (conn == null)
                {
                    continue;
                }
                conn_ids.Add(conn.connectionId);
                // The host's row shows the name it hosted with; the others' names are not sent.
                string name = conn_ids.Count == 1 && masterServer != null ? masterServer.player_name : string.Format(player_str[GameSettingMgr.singleton.language], conn_ids.Count);
                players += (players == string.Empty ? string.Empty : "\n") + name;
            }
            players_text.text = players;
            if (conn_ids.Count >= max_player_num)
            {
                isStarting = true;
                GameSettingMgr.singleton.player_num = conn_ids.Count;
                GameSettingMgr.singleton.conn_id_list = conn_ids;
                GameSettingMgr.singleton.gameType = GameType.LanMutilPlayer;
                if (masterServer != null)
                {
                    // The game is full: the server stops announcing itself.
                    masterServer.StartGame();
                    Destroy(masterServer.gameObject);
                }
                uiMgr.sceneChange.transform.localPosition = Vector3.zero;
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.LoadDataOnServer;
                uiMgr.sceneChange.Cover();
            }
        }
    }
}
