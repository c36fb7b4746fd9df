/*
 * Holds game settings in a single instance that is created on first access and loads itself from
 * GameDataPersistance at that point. Save writes music and sound volume, joystick vibration,
 * language and resolution into a gameSetting JSON object and stores it; Load reads them back. The
 * other public fields, such as gameType and the controller lists, live only in memory.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
namespace Solvenex
{
	public class GameSettingMgr {
		private static GameSettingMgr m_singleton;

		// game setting
		private GameLanguage m_language;
		public bool isTest;
		public bool isUseJoystick;
		public float bg_music_value;
		public float sound_value;
		public int gameRound = 1;
		public int resolution_index;
		public bool isShakeJoystick = true;
		public GameType gameType;
		public List<ControllerType> type_list;
		public List<int> conn_id_list;
		public int player_num;

		private GameSettingMgr()
		{

		}

		public static GameSettingMgr singleton 
		{
			get {
				if (m_singleton == null) {
					m_singleton = new GameSettingMgr ();
					m_singleton.Load ();
				}
				return m_singleton;
			}
		}

		public GameLanguage language
		{
			get {
				return m_language;
			}
			set {
				m_language = value;
				// Listeners are notified on every set, even when the value does not change.
				GameLanguageChangeSub.GetInstance ().GameLanuageChange ();		
			}
		}

		public void Save()
		{
			Dictionary<string, object> data = new Dictionary<string, object> ();
			Dictionary<string, object> temp = new Dictionary<string, object> ();

			temp ["bgmVolume"] = bg_music_value;
			temp ["soundVolume"] = sound_value;
			temp ["isShakeJoystick"] = isShakeJoystick;
			temp ["language"] = (int)m_language;
			temp ["resolution"] = resolution_index;

			data ["gameSetting"] = temp;
			string jsonStr = Json.Serialize (data);
			GameDataPersistance.SaveGameSetting (jsonStr);

		}

		public void Load()
		{
			// Both lists are recreated, so calling Load again empties them.
			type_list = new List<ControllerType>();
			conn_id_list = new List<int> ();
			string data = GameDataPersistance.GetGameSetting ();
			Dictionary<string, object> jobj = Json.Deserialize (data) as Dictionary<string, object>;
			// bgmVolume, soundVolume, isShakeJoystick and language must all be present under
			// gameSetting, since indexing a missing key throws. Only resolution is optional and
			// defaults to 0.
			Dictionary<string, object> temp = jobj ["gameSetting"] as Dictionary<string, object>;
			bg_music_value = System.Convert.ToSingle (temp ["bgmVolume"]);
			sound_value = System.Convert.ToSingle (temp ["soundVolume"]);
			isShakeJoystick = System.Convert.ToBoolean (temp ["isShakeJoystick"]);
			m_language = (GameLanguage)System.Convert.ToInt32 (temp ["language"]);
			if (temp.ContainsKey ("resolution") == false) {
				resolution_index = 0;
			} else {
				resolution_index = System.Convert.ToInt32 (temp ["resolution"]);
			}
		}
	}

}
