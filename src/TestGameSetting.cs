/*
 * On Awake, copies the inspector's test values into the GameSettingMgr singleton; in test mode it
 * may also wipe PlayerPrefs and picks a game type from the player count and the controller list.
 */
using UnityEngine;

namespace Solvenex
{
    /// <summary>
    /// 游戏启动测试
    /// </summary>
    public class TestGameSetting : MonoBehaviour
    {
        public System.Collections.Generic.List<ControllerType> type_list;

        /// <summary>
        /// 玩家数
        /// </summary>
        public int player_num;

        /// <summary>
        /// 是否清除本地存储
        /// </summary>
        public bool isClearData;

        /// <summary>
        /// 是否测试
        /// </summary>
        public bool isTest = true;

        private void Awake()
        {
            if (isTest)
            {
                // Stored data is cleared only when both isTest and isClearData are set.
                if (isClearData)
                {
                    PlayerPrefs.DeleteAll();
                }
            }

            GameSettingMgr.singleton.type_list = this.type_list;
            GameSettingMgr.singleton.player_num = this.player_num;
            GameSettingMgr.singleton.isTest = this.isTest;

            if (isTest)
            {
                // Checks run in order, so a player count of 1 gives single player even if
                // type_list holds several entries; for example, 2 players with one controller type
                // falls through to LAN.
                if (GameSettingMgr.singleton.player_num == 1)
                {
                    GameSettingMgr.singleton.gameType = GameType.SingelPlayer;
                }
                else if (GameSettingMgr.singleton.type_list.Count > 1)
                {
                    GameSettingMgr.singleton.gameType = GameType.LocalMutilPlayer;
                }
                else
                {
                    // Adds connection ids 0 and 1 for the LAN session.
                    GameSettingMgr.singleton.conn_id_list.Add(0);
                    GameSettingMgr.singleton.conn_id_list.Add(1);
                    GameSettingMgr.singleton.gameType = GameType.LanMutilPlayer;
                }
            }
        }
    }
}
