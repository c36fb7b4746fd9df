/*
 * Reads and writes save data in PlayerPrefs and, when Steam is initialized, in a Steam Remote
 * Storage file as well. GetRecordData merges the cloud and local copies of the record JSON slot by
 * slot, keeping whichever slot has the later time, then stores the merged text locally.
 * SaveRecordData writes both stores. The remaining methods are PlayerPrefs getters and setters:
 * each setter calls Save so the value is written out at once, and each getter supplies a default
 * when the key is absent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using MiniJSON;
using System;
using System.Text;
using System.Globalization;

namespace Solvenex
{
public class GameDataPersistance{
	/// <summary>
	/// Default save text: a record array of four slots with first-round, nothing-unlocked values,
	/// where the first three genius trees start unlocked.
	/// </summary>
	public const string default_record = "{\"record\":[{\"gameRound\":1,\"isFirstTime\":true,\"isGameRoundUp\":false,\"time\":\"1970/01/01 00:00\",\"unLockEquip\":[],\"unLockProps\":[],\"unLockEntity\":[],\"DifficultyMode\":0,\"isFirstDeath\":true,\"genius\":{\"level\":0, \"soul\":0,\"tree_list\":[{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":false,\"genius_list\":[]}]}}{\"gameRound\":1,\"isFirstTime\":true,\"isGameRoundUp\":false,\"time\":\"1970/01/01 00:00\",\"unLockEquip\":[],\"unLockProps\":[],\"unLockEntity\":[],\"DifficultyMode\":0,\"isFirstDeath\":true,\"genius\":{\"level\":0, \"soul\":0,\"tree_list\":[{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":false,\"genius_list\":[]}]}}{\"gameRound\":1,\"isFirstTime\":true,\"isGameRoundUp\":false,\"time\":\"1970/01/01 00:00\",\"unLockEquip\":[],\"unLockProps\":[],\"unLockEntity\":[],\"DifficultyMode\":0,\"isFirstDeath\":true,\"genius\":{\"level\":0, \"soul\":0,\"tree_list\":[{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":false,\"genius_list\":[]}]}}{\"gameRound\":1,\"isFirstTime\":true,\"isGameRoundUp\":false,\"time\":\"1970/01/01 00:00\",\"unLockEquip\":[],\"unLockProps\":[],\"unLockEntity\":[],\"DifficultyMode\":0,\"isFirstDeath\":true,\"genius\":{\"level\":0, \"soul\":0,\"tree_list\":[{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":false,\"genius_list\":[]}]}}]}";
	public const string dafaultGameSetting = "{\"gameSetting\":{\"bgmVolume\":0.5" +
			"\"soundVolume\":0.5" +
			"\"isShakeJoystick\":true" +
			"\"language\":0}}";

	/// <summary>
	/// The same tree list that appears inside each default record slot, held on its own.
	/// </summary>
	public static string default_genius_tree_list = "{\"tree_list\":[{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":false,\"genius_list\":[]}]}";
	public static string GetRecordData()
	{
		string recordStr;
		if (SteamManager.Initialized) {
			//get data from steam
			byte[] data = new byte[30000];
			// FileRead returns the number of bytes read. The 30000-byte buffer caps how much of
			// the cloud file is loaded, and the copy below trims the buffer to that count.
			int size = Steamworks.SteamRemoteStorage.FileRead ("lc_game_data", data, data.Length);
			byte[] resize = new byte[size];
			Array.Copy (data, resize, size);
			// Decoded with Encoding.Default, the same encoding SaveRecordData uses when writing,
			// so the two must stay in step.
			recordStr = Encoding.Default.GetString (resize);

			//default record data
			if (recordStr.Length <= 100) {
				recordStr = default_record;
			}
			//is the local data from the same player?
			Steamworks.CSteamID steamID = Steamworks.SteamApps.GetAppOwner();
			int playerID = (int)steamID.GetAccountID().m_AccountID;
			int localPlayerID = PlayerPrefs.GetInt ("playerID",0);

			string localData =string.Empty;
			Debug.Log (playerID + "," + localPlayerID);
			if (localPlayerID != playerID)
			{	
				Debug.Log("different");
				localData = default_record;
			}	  
			else
			{
				localData = PlayerPrefs.GetString ("data",default_record);
			}
			PlayerPrefs.SetInt ("playerID", playerID);


			//keep the newer record of each slot
			Dictionary<string,object> recordObj = Json.Deserialize (recordStr) as Dictionary<string,object>;
			List<object> recordList = (List<object>)recordObj["record"];

			Dictionary<string,object> localObj = Json.Deserialize (localData) as Dictionary<string,object>;
			List<object> localList = (List<object>)localObj["record"];
			DateTimeFormatInfo dtFormat = new DateTimeFormatInfo ();
			dtFormat.DateSeparator = "/";
			dtFormat.TimeSeparator = ":";
			dtFormat.ShortDatePattern = "yyyy/MM/dd";
			dtFormat.ShortTimePattern = "hh:mm";

			// Slots are paired by index, so the local list needs at least as many slots as the
			// cloud list. A local slot replaces the cloud slot only when its time is strictly
			// later; on a tie the cloud slot stays. A zeroed timestamp is first swapped for the
			// default record's time so that Convert.ToDateTime can parse it.
			for (int i =0; i < recordList.Count; i++)
			{
				Dictionary<string,object> dic_r = (Dictionary<string,object>)recordList [i];
				Dictionary<string,object> dic_l = (Dictionary<string,object>)localList [i];
				string recordTime = (string)dic_r ["time"];
				string localTime = (string)dic_l ["time"];
				if (localTime == "0000/00/00 00:00") {
					localTime = "1970/01/01 00:00";
				}
				if (recordTime == "0000/00/00 00:00") {
					recordTime = "1970/01/01 00:00";
				}

				DateTime dt_r = Convert.ToDateTime(recordTime, dtFormat);
				DateTime dt_l = Convert.ToDateTime(localTime, dtFormat);
				if (DateTime.Compare (dt_r, dt_l) < 0) {
					recordList [i] = localList [i];
				}
			}

			// serialize again and save local
			recordStr = Json.Serialize (recordObj);

			// The merged text goes only to PlayerPrefs here; it reaches the cloud only through
			// SaveRecordData.
			PlayerPrefs.SetString ("data", recordStr);
			PlayerPrefs.Save ();
		} else {
			// Without Steam, the local copy alone is used.
			recordStr = PlayerPrefs.GetString ("data", default_record);
		}


		return recordStr;
	}

	public static void SaveRecordData(string data)
	{
		// The local copy is written whether or not the cloud write succeeds, and a failed cloud
		// write produces no message.
		if (SteamManager.Initialized) {
			//set record to steam cloud
			byte[] array = Encoding.Default.GetBytes(data);
			bool result = Steamworks.SteamRemoteStorage.FileWrite ("lc_game_data", array, array.Length);
			if (result == true) {
				Debug.Log ("data push to steam successfully!");
			}
		}
		PlayerPrefs.SetString ("data", data);
		PlayerPrefs.Save ();
	}

	public static void SaveGameSetting(string gameSettingStr)
	{
		PlayerPrefs.SetString ("gameSetting", gameSettingStr);
		PlayerPrefs.Save ();
	}

	public static string GetGameSetting()
	{
		return PlayerPrefs.GetString ("gameSetting", dafaultGameSetting);
	}

	public static void SaveVersionInfo(string versionInfo)
	{
		PlayerPrefs.SetString ("version", versionInfo);
		PlayerPrefs.Save ();
	}

	public static string GetVersionInfo()
	{
		return PlayerPrefs.GetString ("version", string.Empty);
	}

	public static void SaveIsFirstGame(bool isFirst){
		int temp = isFirst ? 1 : 0;
		PlayerPrefs.SetInt ("FirstGame", temp);
		PlayerPrefs.Save ();
	}

	public static bool GetIsFirstGame(){
		// A missing key reads as 1, so a fresh install counts as a first game.
		bool result = (PlayerPrefs.GetInt("FirstGame", 1) == 1) ? true : false;

		return result;
	}

	public static void SaveServerName(string serverName){
		PlayerPrefs.SetString ("ServerName", serverName);
		PlayerPrefs.Save ();
	}

	public static string GetServerName(){
		string name;

		name = PlayerPrefs.GetString ("ServerName", "DefaultServer");

		return name;
	}

	public static void SavePlayerName(string playerName){
		PlayerPrefs.SetString ("PlayerName", playerName);
		PlayerPrefs.Save ();
	}

	public static string GetPlayerName(){
		string name;

		name = PlayerPrefs.GetString ("PlayerName", "DefaultPlayer");

		return name;
	}

	public static void SaveSteamSettingLanguage(GameLanguage language)
	{
		PlayerPrefs.SetInt ("SteamSettingLanguage", (int)language);
		PlayerPrefs.Save ();
	}

	public static GameLanguage GetSteamSettingLanguage()
	{
		// A missing key defaults to 1, which is cast straight to GameLanguage without a range
		// check.
		int language = PlayerPrefs.GetInt("SteamSettingLanguage", 1);
		return (GameLanguage)language;
	}
}
}
