/*
 * Loads, syncs and saves each player's save record, then starts the game once every record is in.
 * Start sizes one empty data slot per connection id. In a networked game each client sends a
 * prepare message, and the server counts these in GetPrepareData. Once all have arrived, the
 * server broadcasts RpcSetDateToServer: every client reads its own save, migrates it if needed and
 * sends it back. The server relays each one through RpcGetDataFormServer, which stores it by
 * connection id and hands the set to the record UI. AddRecord then builds a RecordMgr per record;
 * reaching player_num triggers StartGame, and SaveData writes each record back to its own slot.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

using MiniJSON;

namespace Solvenex
{
	/// <summary>
	/// Implements Observer so that GameRoundUpSub can deliver events to onNotify. It subscribes in
	/// Start and unsubscribes in OnDestroy.
	/// </summary>
	public class GameDataMgr : NetworkBehaviour, Observer
	{
        // core data part
        #region core data part
        public GameObject recordMgr_prefab;

        /// <summary>
        /// Holds one RecordMgr per loaded record, in the order AddRecord was called. When its count
        /// reaches player_num, StartGame runs.
        /// </summary>
        [System.NonSerialized]
        public List<RecordMgr> recordMgr_list; 

        /// <summary>
        /// Set only by the three-argument AddRecord when the given connection id is this client's
        /// own. The networked SaveData writes back only this record, and saves nothing while it is
        /// null.
        /// </summary>
        RecordMgr local_recordMgr;

        /// <summary>
        /// Runs parallel to data_list_str: index i of both lists refers to the same player, and
        /// that index becomes Hero.PlayerIndex.
        /// </summary>
        [System.NonSerialized]
        public List<int> connId_list;
        /// <summary>
        /// Raw JSON save text per connection. Start fills it with empty strings first so that
        /// RpcGetDataFormServer can assign by index.
        /// </summary>
        List<string> data_list_str;

        /// <summary>
        /// True for LocalSingle and LocalMutilPlayer. It chooses between position-based and
        /// connection-id-based matching of records to heroes.
        /// </summary>
        bool isLocalGame;

        // single genius part, for stop use
        List<Genius> sync_genius_list;

        [System.NonSerialized]
        public List<string> unLockEquipList;

        [System.NonSerialized]
        public List<string> unLockPropsList;
		#endregion
		
        // ui system part
        #region ui system part
        UIMgr uiMgr;
        /// <summary>
        /// Looked up by name in Start; its heros list and inputCtrl are used later.
        /// </summary>
        DDSystem ddSystem;

        // setPrepare number
        int preapareEnd_num = 0;

        /// <summary>
        /// Counts the records accepted in RpcGetDataFormServer. A networked game initialises the
        /// record UI when this equals player_num.
        /// </summary>
        int preparePlayer_num = 0;

        /// <summary>
        /// Compared with the stored version in RpcSetDateToServer to decide whether saved genius
        /// progress must be refunded as soul.
        /// </summary>
        public VersionData versionData;

        // Genius control part
        bool isCanTriggerGenius = false;

        #endregion

        /// <summary>
        /// Identifies the RpcGeniusTakeEffect message. It is written by the Call method and
        /// registered with the matching Invoke handler in the static constructor, so both sides
        /// must use the same value.
        /// </summary>
        static int kRpcRpcGeniusTakeEffect = 674455201;
        /// <summary>
        /// Same role as the constant above, for RpcSetDateToServer.
        /// </summary>
        static int kRpcRpcSetDateToServer = 601999324;
        /// <summary>
        /// Same role again, for RpcGetDataFormServer.
        /// </summary>
        static int kRpcRpcGetDataFormServer = 1084776661;

        /// <summary>
        /// Order matters here: the lists and the UI and system references must exist before the
        /// Test, prepare or data-request branch runs, because those paths end up writing into them.
        /// </summary>
        private void Start()
        {
            // init data part
            #region core data part

            // core data part
            data_list_str = new List<string>();
            recordMgr_list = new List<RecordMgr>();

            // contenId_list init
            connId_list = new List<int>();
            // Both local game types share one path below: only this client's own connection id is
            // used, instead of the id list collected by GameSettingMgr.
            if (GameSettingMgr.singleton.gameType == GameType.LocalSingle || GameSettingMgr.singleton.gameType == GameType.LocalMutilPlayer)
            {
                isLocalGame = true;
            }
            else
            {
                isLocalGame = false;
            }

            // 是否为本地游戏模式
            if (isLocalGame)
            {
                // 单机游戏模式
                connId_list.Add(NetworkManager.singleton.client.connection.connectionId);
            }
            else
            {
                // 联网游戏模式
                connId_list = new List<int>(GameSettingMgr.singleton.conn_id_list);
            }

            // Gives one empty slot per connection, so data_list_str and connId_list always have
            // equal length.
            for (int i = 0; i < connId_list.Count; i++)
            {
                data_list_str.Add(string.Empty);
            }

			// single genius part, for stop use
            sync_genius_list = new List<Genius>();

            #endregion
			
			// init data part
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            // Both "UI_Root" and "system" must exist in the scene when Start runs, or the
            // GetComponent call fails.
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			
            // Game loading part
            #region core settingMgr part

            if (GameSettingMgr.singleton.isTest)
            {
                // The test path skips the network handshake and builds records straight from the
                // local save.
                Test();
            }
            else if(!isLocalGame)
            {
                // A networked client only announces readiness here; data is requested later, once
                // the server has heard from every player.
                SendPrepare();
            }
            else
            {
                // A local game needs no prepare round. The request is only sent when a server is
                // active on this instance.
                CallRpcSetDateToServer();
            }

            #endregion 

            // sub observer
            GameRoundUpSub.GetInstance().addObserver(this);
        }

        #region test part

        /// <summary>
        /// Builds records straight from the local save. The first record goes to connection id 0 at
        /// index 0. A second record is added when there are several controller types or more than
        /// one player.
        /// </summary>
        private void Test()
        {
            string data = GameDataPersistance.GetRecordData();
            // Slot 0 exists because Start added one slot per connection.
            data_list_str[0] = data;
            Dictionary<string, object> rMap = Json.Deserialize(data) as Dictionary<string, object>;
            List<object> record_daList = (List<object>)rMap["record"];
            // The three-argument overload makes this the local record only if this client's
            // connection id is 0.
            AddRecord(record_daList[0], 0, 0);
            // Replaces the ids that Start collected, so that player indices match the test
            // records.
            connId_list.Clear();
			
			// genius 的同步有BUG，需要单人模式进行true的同步
			isCanTriggerGenius = false;
			// 禁用同步，方便从存档进行读取
            connId_list.Add(0);

            if (GameSettingMgr.singleton.type_list.Count > 1)
            {
                // With several controller types, the second record is bound to this client's own
                // connection, which makes it local_recordMgr.
                AddRecord(record_daList[1], NetworkManager.singleton.client.connection.connectionId, 1);
            }
            else if(GameSettingMgr.singleton.player_num > 1)
            {
                // Otherwise the second record gets connection id 1, and that id is added so that
                // index 1 maps to it.
                AddRecord(record_daList[1], 1, 1);
                connId_list.Add(1);
            }
        }

        #endregion

        #region pre game loading part

        /// <summary>
        /// Carries this object's netId, so the prepare message can be tied to this GameDataMgr.
        /// </summary>
        void SendPrepare()
        {
            string msg = "true";
            SetPrepareMessage msgObj = new SetPrepareMessage(netId, msg);
            NetworkManager.singleton.client.Send((short)DataMsgType.SetPrepare, msgObj);
        }

        /// <summary>
        /// Counts prepare messages and broadcasts the data request once the count reaches
        /// player_num. For example, with player_num 2, the first message makes the count 1 and
        /// nothing happens; the second makes it 2 and the broadcast goes out. Because the test is
        /// &gt;=, every later message broadcasts again.
        /// </summary>
        [Server]
        public void GetPrepareData(SetPrepareMessage data)
        {
            // Runtime guard that backs the [Server] attribute: on a non-server instance it only
            // logs a warning.
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] function 'System.Void Solvenex.GameDataMgr::GetPrepareData(Solvenex.SetPrepareMessage)' called on client");
                return;
            }

            // The counter is never reset in the code shown.
            this.preapareEnd_num++;
            if (this.preapareEnd_num >= GameSettingMgr.singleton.player_num)
            {
                this.CallRpcSetDateToServer();
            }
        }

        #endregion

        /// <summary>
        /// Server-only. It applies the chosen geniuses once per RestartGame, after every player's
        /// hero has been spawned.
        /// </summary>
        [ServerCallback]
        private void Update()
        {
            if (!NetworkServer.active)
            {
                return;
            }

            // 所有load场景中的hero都实例化后再同步
            if (isCanTriggerGenius && ddSystem.heros.Count == GameSettingMgr.singleton.player_num)
            {
                // The flag is cleared before applying, so the effects run only once per
                // RestartGame.
                isCanTriggerGenius = false;
                foreach (Genius g in sync_genius_list)
                {
                    // This uses the parameterless TakeEffect; the base Genius version does nothing
                    // when the level is 0.
                    g.TakeEffect();
                }
                // After the server-side effects, every client applies the per-hero effects.
                CallRpcGeniusTakeEffect();
            }
        }

        /// <summary>
        /// A networked game matches each hero to its record by conn_id and also sets PlayerIndex. A
        /// local game pairs records and heroes by position, so ddSystem.heros must have at least as
        /// many entries as recordMgr_list, in the same order.
        /// </summary>
        [ClientRpc]
        void RpcGeniusTakeEffect()
        {
            if (!isLocalGame)
            {
                for (int i = 0; i < connId_list.Count; i++)
                {
                    // This assumes recordMgr_list is indexed the same way as connId_list.
                    RecordMgr r = recordMgr_list[i];
                    {
                        foreach (Hero h in ddSystem.heros)
                        {
                            if (connId_list[i] == h.conn_id)
                            {
                                h.PlayerIndex = i;
                                r.geniusMgr.TakeEffect(h);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < recordMgr_list.Count; i++)
                {
                    GeniusMgr g = recordMgr_list[i].geniusMgr;
                    g.TakeEffect(ddSystem.heros[i]);
                }
            }
        }

        #region net data load part

        /// <summary>
        /// Runs on every client. It reads this client's save, migrates it if needed, then sends it
        /// to the server as a SetData message tagged with its own connection id.
        /// </summary>
        [ClientRpc]
        void RpcSetDateToServer()
        {
            string jsonData_64 = GameDataPersistance.GetRecordData();
            string version_64 = GameDataPersistance.GetVersionInfo();
            // A save with no stored version is treated as already current, so no migration
            // happens.
            if (version_64.Equals(string.Empty))
            {
                version_64 = versionData.version;
            }

            // for version upgrade
            if (versionData.isNeedClearData)
            {
                // Migration only runs when a clear is required and the versions differ. Saving the
                // new version right after makes it run once.
                if (versionData.version != version_64)
                {
                    // The migrated data is saved locally and is also what gets sent below.
                    jsonData_64 = RecoverGeniusToSoul(jsonData_64);
                    GameDataPersistance.SaveVersionInfo(versionData.version);
                    GameDataPersistance.SaveRecordData(jsonData_64);
                }
            }

            DataMessage msgObj = new DataMessage(NetworkManager.singleton.client.connection.connectionId, jsonData_64);

            NetworkManager.singleton.client.Send((short)DataMsgType.SetData, msgObj);
        }

        /// <summary>
        /// For each of the first four records, this refunds genius levels as soul, resets the
        /// genius tree to the default tree_list and sets level to 0. The soul value becomes
        /// whatever RecordMgr.RecoverGeniusToSoul returns, replacing the stored value. The save
        /// must hold at least four records, or the indexing fails.
        /// </summary>
        string RecoverGeniusToSoul(string data)
        {
            Dictionary<string, object> rMap = Json.Deserialize(data) as Dictionary<string, object>;
            List<object> record_daList = (List<object>)rMap["record"];

            // A temporary RecordMgr is created only to compute the refunds.
            GameObject go = Instantiate(recordMgr_prefab);
            RecordMgr r = go.GetComponent<RecordMgr>();

            for (int i = 0; i < 4; i++)
            {
                Dictionary<string, object> infoMap = record_daList[i] as Dictionary<string, object>;
                int soulNum = r.RecoverGeniusToSoul(infoMap);

                // 获取初始化的天赋树
                Dictionary<string, object> gtMap = Json.Deserialize(GameDataPersistance.default_genius_tree_list) as Dictionary<string, object>;

                // 重置天赋树
                Dictionary<string, object> geniusMap = infoMap["genius"] as Dictionary<string, object>;
                // The default tree is parsed again on every pass, so each record gets its own tree
                // object rather than a shared one.
                geniusMap["tree_list"] = gtMap["tree_list"];
                geniusMap["soul"] = soulNum;
                geniusMap["level"] = 0;
            }

            // 保存返回结果
            string dataStr = Json.Serialize(rMap);
            return dataStr;
        }

        /// <summary>
        /// Server-side relay: it rebroadcasts one client's save data, with its connection id, to
        /// every client.
        /// </summary>
        [Server]
        public void GetDataFormClient(DataMessage dataMsg)
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] function 'System.Void Solvenex.GameDataMgr::GetDataFormClient(Solvenex.DataMessage)' called on client");
                return;
            }

            if (isServer)
            {
                // The isServer check repeats the NetworkServer.active guard above as a second
                // condition.
                this.CallRpcGetDataFormServer(dataMsg.connection_id, dataMsg.data);
            }
        }

        /// <summary>
        /// Stores the data in the slot whose connection id matches; an unknown id is ignored and
        /// not counted. A local game passes its single slot to the UI together with type_list. A
        /// networked game waits until the count equals player_num. Because the count is not tied to
        /// the slot, repeated deliveries for the same id also add to it.
        /// </summary>
        [ClientRpc]
        public void RpcGetDataFormServer(int conn_id, string data)
        {
            Debug.Log("RpcGetDataFormServer");
            for (int i = 0; i < connId_list.Count; i++)
            {
                if (conn_id == connId_list[i])
                {
                    data_list_str[i] = data;
                    preparePlayer_num++;
                    break;
                }
            }

            if (isLocalGame)
            {
                if (data_list_str.Count == 1)
                {
                    uiMgr.recordUI.InitRecord(GameSettingMgr.singleton.type_list, data_list_str[0]);
                }
            }
            else
            {
                if (preparePlayer_num == GameSettingMgr.singleton.player_num)
                {
                    uiMgr.recordUI.InitRecord(connId_list, data_list_str);
                }
            }
        }

        #endregion
        /// <summary>
        /// Unlike the three-argument overload, this one never sets local_recordMgr. The game starts
        /// exactly when the count reaches player_num.
        /// </summary>
        public void AddRecord(object record, int index)
        {
            this.LoadRecord(record, index);
            if (recordMgr_list.Count == GameSettingMgr.singleton.player_num)
            {
                this.StartGame();
            }
        }

        public void AddRecord(object record, int conn_id, int index)
        {
            this.LoadRecord(record, index);
            if (NetworkManager.singleton.client.connection.connectionId == conn_id)
            {
                // The record just appended is the last element, so this is the one loaded by this
                // call.
                local_recordMgr = recordMgr_list[recordMgr_list.Count - 1];
            }

            if (recordMgr_list.Count == GameSettingMgr.singleton.player_num)
            {
                this.StartGame();
            }
        }

        /// <summary>
        /// Hands back the first entry parsed from the template string as the reset record. Only the
        /// client that owns conn_id overwrites save slot index with it and persists the change;
        /// other clients only receive the record through the out parameter.
        /// </summary>
        public void DeleteRecord(out object record, int conn_id, int index)
        {
            string dataDefault = "{\"record\":[{\"gameRound\":1,\"isFirstTime\":true,\"isGameRoundUp\":false,\"time\":\"1970/01/01 00:00\",\"unLockEquip\":[],\"unLockProps\":[],\"unLockEntity\":[],\"DifficultyMode\":0,\"isFirstDeath\":true,\"genius\":{\"level\":0, \"soul\":0,\"tree_list\":[{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":false,\"genius_list\":[]}]}}{\"gameRound\":1,\"isFirstTime\":true,\"isGameRoundUp\":false,\"time\":\"1970/01/01 00:00\",\"unLockEquip\":[],\"unLockProps\":[],\"unLockEntity\":[],\"DifficultyMode\":0,\"isFirstDeath\":true,\"genius\":{\"level\":0, \"soul\":0,\"tree_list\":[{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":false,\"genius_list\":[]}]}}{\"gameRound\":1,\"isFirstTime\":true,\"isGameRoundUp\":false,\"time\":\"1970/01/01 00:00\",\"unLockEquip\":[],\"unLockProps\":[],\"unLockEntity\":[],\"DifficultyMode\":0,\"isFirstDeath\":true,\"genius\":{\"level\":0, \"soul\":0,\"tree_list\":[{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":false,\"genius_list\":[]}]}}{\"gameRound\":1,\"isFirstTime\":true,\"isGameRoundUp\":false,\"time\":\"1970/01/01 00:00\",\"unLockEquip\":[],\"unLockProps\":[],\"unLockEntity\":[],\"DifficultyMode\":0,\"isFirstDeath\":true,\"genius\":{\"level\":0, \"soul\":0,\"tree_list\":[{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":true,\"genius_list\":[]},{\"isUnLock\":false,\"genius_list\":[]}]}}]}";
            Dictionary<string, object> r_map = Json.Deserialize(dataDefault) as Dictionary<string, object>;
            List<object> record_daList = (List<object>)r_map["record"];
            record = record_daList[0];

            // 读取原数据
            if (NetworkManager.singleton.client.connection.connectionId == conn_id)
            {
                string data = GameDataPersistance.GetRecordData();
                Dictionary<string, object> rm_Map = Json.Deserialize(data) as Dictionary<string, object>;
                List<object> de_recordList = (List<object>)rm_Map["record"];
                de_recordList[index] = record;
                data = Json.Serialize(rm_Map);
                GameDataPersistance.SaveRecordData(data);
            }
        }

        /// <summary>
        /// The new RecordMgr is parented under this object. record_index is set before loading so
        /// that SaveData later writes back to the same slot.
        /// </summary>
        public void LoadRecord(object record, int index)
        {
            GameObject go = Instantiate(recordMgr_prefab);
            go.transform.parent = this.transform;

            RecordMgr r = go.GetComponent<RecordMgr>();

            r.record_index = index;
            r.LoadRecord(record);
            recordMgr_list.Add(r);
        }

        /// <summary>
        /// Assigns a hero's index from connId_list in networked and LocalSingle games. In
        /// LocalMutilPlayer it leaves PlayerIndex unchanged. If an id appears twice, its last match
        /// wins.
        /// </summary>
        public void InitPlayerIndex(Hero h)
        {
            if (!isLocalGame || GameSettingMgr.singleton.gameType == GameType.LocalSingle)
            {
                for (int i = 0; i < connId_list.Count; i++)
                {
                    if (connId_list[i] == h.conn_id)
                    {
                        h.PlayerIndex = i;
                    }
                }
            }
        }
        
        // 当所有数据更新完毕后，进行
        public void StartGame()
        {
            // 停用触发genius
            isCanTriggerGenius = false;

            // 判定是否为第一次游戏
            bool isFirst = false;
            // Becomes true if any record is on its first play, which sends the server to Story_1
            // rather than GeniusUI.
            for (int i = 0; i < recordMgr_list.Count; i++)
            {
                bool b = recordMgr_list[i].isFirstTime;
                if (b)
                {
                    isFirst = true;
                }
            }

            #region device input set part
            // Rebinds input devices. Each device's flag is true only when exactly one controller
            // type is configured.
            if (!GameSettingMgr.singleton.isTest)
            {
                List<ControllerType> typeList = GameSettingMgr.singleton.type_list;
                ddSystem.inputCtrl.ClearBind();
                
                for (int i = 0; i < typeList.Count; i++)
                {
                    if (typeList.Count > 1)
                    {
                        ddSystem.inputCtrl.SetInputDevice(typeList[i], false);
                    }
                    else
                    {
                        ddSystem.inputCtrl.SetInputDevice(typeList[i], true);
                    }
                }
            }
            #endregion
            
            // For each genius slot, keeps the instance with the highest level across all records;
            // on a tie, the earlier record wins because the test is strict >. For example, if slot
            // 0 has levels 2 and 3, record 1's genius is chosen. Every record's list must be at
            // least as long as record 0's.
            if (isServer)
            {
                // 数据同步，取较高一方的genius数据进行同步
                int len = recordMgr_list[0].geniusMgr.sync_genius_list.Count;
                sync_genius_list.Clear();
                for (int i = 0; i < len; i++)
                {
                    int maxLevel = -1;
                    int maxLevel_index = -1;
                    for (int j = 0; j < recordMgr_list.Count; j++)
                    {
                        Genius g = recordMgr_list[j].geniusMgr.sync_genius_list[i];
                        if (g.Level > maxLevel)
                        {
                            maxLevel = g.Level;
                            maxLevel_index = j;
                        }
                    }
                    // The index stays -1 only if recordMgr_list is empty.
                    if (maxLevel_index != -1)
                    {
                        this.sync_genius_list.Add(recordMgr_list[maxLevel_index].geniusMgr.sync_genius_list[i]);
                    }
                }

                // The scene-change cover is moved to the origin before Cover runs.
                uiMgr.sceneChange.transform.localPosition = new Vector3(0, 0, 0);

                if (GameSettingMgr.singleton.isTest)
                {
                    
                }
                else
                {
                    if (isFirst)
                    {
                        uiMgr.sceneChange.loadScene = SceneChange.LoadScene.Story_1;
                    }
                    else
                    {
                        uiMgr.sceneChange.loadScene = SceneChange.LoadScene.GeniusUI;
                    }
                    uiMgr.sceneChange.Cover();
                }
            }
            else
            {
                // Clients cover the screen without choosing a scene (NUll); scene selection is
                // left to the server.
                uiMgr.sceneChange.transform.localPosition = new Vector3(0, 0, 0);
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.NUll;
                uiMgr.sceneChange.Cover();
            }
        }

        // 设置首次游戏
        public void SetFirstTime()
        {
            // Clears the first-play flag on every record, so the next StartGame goes to GeniusUI.
            for (int i = 0; i < recordMgr_list.Count; i++)
            {
                recordMgr_list[i].isFirstTime = false;
            }
        }

        // 重开游戏
        public void RestartGame()
        {
            // 防止被重复调用
            if (isCanTriggerGenius)
            {
                // While the flag is set, a restart is already waiting for Update to apply its
                // geniuses.
                return;
            }

            // Update on the server picks this flag up once all heroes exist.
            isCanTriggerGenius = true;
            Debug.Log("RestartGame");
            if (isServer)
            {
                // Ends the geniuses chosen earlier, then reselects them. This relies on
                // sync_genius_list still holding len entries from StartGame.
                int len = recordMgr_list[0].geniusMgr.sync_genius_list.Count;
                for (int j = 0; j < len; j++)
                {
                    sync_genius_list[j].GeniusEnd();
                }

                sync_genius_list.Clear();
                for (int i = 0; i < len; i++)
                {
                    int maxLevel = -1;
                    int maxLevel_index = -1;
                    for (int j = 0; j < recordMgr_list.Count; j++)
                    {
                        Genius g = recordMgr_list[j].geniusMgr.sync_genius_list[i];
                        if (g.Level > maxLevel)
                        {
                            maxLevel = g.Level;
                            maxLevel_index = j;
                        }
                    }
                    if (maxLevel_index != -1)
                    {
                        this.sync_genius_list.Add(recordMgr_list[maxLevel_index].geniusMgr.sync_genius_list[i]);
                    }
                }
            }
        }

        public void EndGame()
        {
            // Only the server fills sync_genius_list in the code shown, so on a client this loop
            // normally does nothing.
            int len = sync_genius_list.Count;
            for (int i = 0; i < len; i++)
            {
                sync_genius_list[i].GeniusEnd();
            }
        }

        // 数据存储
        public void SaveData()
        {
            // Reads the whole stored save and replaces only the slots owned by loaded records, so
            // the other slots keep their stored content.
            if (isLocalGame)
            {
                if (recordMgr_list == null)
                {
                    return;
                }
                string data = GameDataPersistance.GetRecordData();
                Dictionary<string, object> rm_Map = Json.Deserialize(data) as Dictionary<string, object>;
                List<object> recordList = (List<object>)rm_Map["record"];
                for (int i = 0; i < recordMgr_list.Count; i++)
                {
                    RecordMgr r = recordMgr_list[i];
                    recordList[r.record_index] = r.GetRecord();
                }
                data = Json.Serialize(rm_Map);
                GameDataPersistance.SaveRecordData(data);
            }
            else
            {
                // A networked client writes back only its own record; it does nothing until
                // AddRecord has marked one as local.
                if (local_recordMgr == null)
                {
                    return;
                }
                string data = GameDataPersistance.GetRecordData();
                Dictionary<string, object> rm_Map = Json.Deserialize(data) as Dictionary<string, object>;
                List<object> recordList = (List<object>)rm_Map["record"];
                recordList[local_recordMgr.record_index] = local_recordMgr.GetRecord();
                data = Json.Serialize(rm_Map);
                GameDataPersistance.SaveRecordData(data);
            }
        }

        #region observer part

        /// <summary>
        /// Only GameRoundUp events are handled; all other event types are ignored.
        /// </summary>
        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.GameRoundUp:
                    GameRoundUp();
                    break;
            }
        }

        private void OnDestroy()
        {
            // Unsubscribes so that GameRoundUpSub no longer notifies a destroyed object.
            ClearSelfFromSub();
        }

        public void ClearSelfFromSub()
        {
            GameRoundUpSub.GetInstance().removeObserver(this);
        }

        #endregion

        #region isFirst death

        /// <summary>
        /// Returns true if any record is still on its first death; returns false for an empty list.
        /// </summary>
        public bool IsFirstDeath()
        {
            bool isFirstDeath = false;
            foreach (RecordMgr r in recordMgr_list)
            {
                if (r.isFirstDeath)
                {
                    isFirstDeath = true;
                    break;
                }
            }
            return isFirstDeath;
        }

        public void SetFirstDeath()
        {
            foreach (RecordMgr r in recordMgr_list)
            {
                r.isFirstDeath = false;
            }
        }

        #endregion

        #region game Mode nightmar

        /// <summary>
        /// Returns Nightmare unless at least one record is in Normal mode, so one Normal record
        /// makes the whole session Normal. An empty list gives Nightmare.
        /// </summary>
        public GameDifficultyMode.DifficultyMode GetGameMode()
        {
            GameDifficultyMode.DifficultyMode difMode = GameDifficultyMode.DifficultyMode.Nightmare;

            foreach (RecordMgr r in recordMgr_list)
            {
                if (r.gamemode == GameDifficultyMode.DifficultyMode.Normal)
                {
                    difMode = GameDifficultyMode.DifficultyMode.Normal;
                }
            }
            return difMode;
        }

        public void SetGameMode(GameDifficultyMode.DifficultyMode mode)
        {
            foreach (RecordMgr r in recordMgr_list)
            {
                r.gamemode = mode;
            }
        }

        #endregion

        #region other part
        public void GameRoundUp()
        {
            foreach (RecordMgr r in recordMgr_list)
            {
                r.isGameRoundUp = true;
            }
        }

        /// <summary>
        /// Returns true if any record has had a round-up; returns false for an empty list.
        /// </summary>
        public bool IsHadGameRoundUp()
        {
            bool isGameRoundUp = false;
            foreach (RecordMgr r in recordMgr_list)
            {
                if (r.isGameRoundUp)
                {
                    isGameRoundUp = true;
                    break;
                }
            }
            return isGameRoundUp;
        }

        /// <summary>
        /// Returns the live list, so callers see later reselection by StartGame or RestartGame.
        /// </summary>
        public List<Genius> GetSyncGeniuList()
        {
            return sync_genius_list;
        }

        public void UnLockEquip(List<Equipment> equip_list)
        {
            for (int i = 0; i < recordMgr_list.Count; i++)
            {
                recordMgr_list[i].UnLockEquip(equip_list);
            }
        }

        public void UnLockProps(List<Props> props_list)
        {
            for (int i = 0; i < recordMgr_list.Count; i++)
            {
                recordMgr_list[i].UnLockProps(props_list);
            }
        }

        public void UnLockEntity(string entity_name)
        {
            for (int i = 0; i < recordMgr_list.Count; i++)
            {
                recordMgr_list[i].UnLockEntityByName(entity_name);
            }
        }

        /// <summary>
        /// Returns true only if every record has the entity unlocked; an empty list gives true.
        /// </summary>
        public bool GetIsHadUnLockEntity(string entity_name)
        {
            for (int i = 0; i < recordMgr_list.Count; i++)
            {
                if (!recordMgr_list[i].GetIsHadUnLock(entity_name))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Application desposed part
        /// <summary>
        /// Saves before ending the geniuses.
        /// </summary>
        private void OnApplicationQuit()
        {
            SaveData();
            EndGame();
        }

        #endregion

        /// <summary>
        /// Client-side handler for this RPC: it runs the method on the target object and refuses,
        /// with an error log, when no client is active.
        /// </summary>
        protected static void InvokeRpcRpcGeniusTakeEffect(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcGeniusTakeEffect called on server.");
                return;
            }
            ((GameDataMgr)obj).RpcGeniusTakeEffect();
        }

        protected static void InvokeRpcRpcSetDateToServer(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetDateToServer called on server.");
                return;
            }
            ((GameDataMgr)obj).RpcSetDateToServer();
        }

        /// <summary>
        /// Reads the connection id as a packed uint and then the string, in the same order
        /// CallRpcGetDataFormServer writes them.
        /// </summary>
        protected static void InvokeRpcRpcGetDataFormServer(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcGetDataFormServer called on server.");
                return;
            }
            ((GameDataMgr)obj).RpcGetDataFormServer((int)reader.ReadPackedUInt32(), reader.ReadString());
        }

        /// <summary>
        /// Server-only sender: it writes the fixed header values, this RPC's hash and this object's
        /// netId, then sends on channel 0.
        /// </summary>
        public void CallRpcGeniusTakeEffect()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcGeniusTakeEffect called on client.");
                return;
            }

            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)GameDataMgr.kRpcRpcGeniusTakeEffect);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcGeniusTakeEffect");
        }

        public void CallRpcSetDateToServer()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSetDateToServer called on client.");
                return;
            }

            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)GameDataMgr.kRpcRpcSetDateToServer);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcSetDateToServer");
        }

        /// <summary>
        /// After the common header, conn_id and then data are appended; the Invoke handler reads
        /// them back in that order.
        /// </summary>
        public void CallRpcGetDataFormServer(int conn_id, string data)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcGetDataFormServer called on client.");
                return;
            }

            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)GameDataMgr.kRpcRpcGetDataFormServer);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)conn_id);
            networkWriter.Write(data);
            SendRPCInternal(networkWriter, 0, "RpcGetDataFormServer");
        }

        /// <summary>
        /// Registers the three Invoke handlers against their hashes, so incoming RPC messages reach
        /// the right method.
        /// </summary>
        static GameDataMgr()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(GameDataMgr), GameDataMgr.kRpcRpcGeniusTakeEffect, new NetworkBehaviour.CmdDelegate(GameDataMgr.InvokeRpcRpcGeniusTakeEffect));
            NetworkBehaviour.RegisterRpcDelegate(typeof(GameDataMgr), GameDataMgr.kRpcRpcSetDateToServer, new NetworkBehaviour.CmdDelegate(GameDataMgr.InvokeRpcRpcSetDateToServer));
            NetworkBehaviour.RegisterRpcDelegate(typeof(GameDataMgr), GameDataMgr.kRpcRpcGetDataFormServer, new NetworkBehaviour.CmdDelegate(GameDataMgr.InvokeRpcRpcGetDataFormServer));
            NetworkCRC.RegisterBehaviour("GameDataMgr", 0);
        }
    }
}
