/*
 * Scripts a networked cutscene: each client walks its local hero to a spot near (1.5, 0.5) and, on
 * arrival, sends a SetPrepare message; GetPrepareData on the server counts arrivals and, once the
 * count reaches the hero count, sends RpcBornDagger to clients and moves the masked NPC. On each
 * client, one dagger flies at each hero and marks that hero dead. The server then sends
 * RpcShowEarl, which puts the Earl where the masked NPC stands. The Earl speaks each dialog line
 * for five seconds, and the round then closes with saving, the clear animation and an achievement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;
using InControl;

namespace Solvenex {
	public class ChapterFinal_DukeSecretRoom_FirstRound : NetworkBehaviour {
		/// <summary>
		/// Added to a dagger's x per second; from its 12-unit start offset, a dagger reaches a
		/// still hero in about one second.
		/// </summary>
		private float dagger_speed = 12f;
		public GameObject npcMysterious;
		public GameObject npcEarl;
		public GameObject flying_dagger;
		DDSystem ddSystem;
		/// <summary>
		/// Parallel to ddSystem.heros by index: UpdateDagger pairs dagger_list[i] with heros[i], so
		/// the count and order must match.
		/// </summary>
		List<GameObject> dagger_list;

		UIMgr uiMgr;
        public List<DictionaryOfGameLanguageAndString> earl_dialog; //Earl说的话（对玩家的挑衅）
        /// <summary>
        /// Advanced only by NextEarlSentence and never reset here.
        /// </summary>
        private int m_currentEarlDialogIndex;//当前Earl说话的文本directory下标
        public string NextEarlSentence()
        {
            // Post-increment returns the current line and then advances; the list indexer throws
            // once the index passes the end, so callers check IsEndEarlDialog first.
            return earl_dialog[m_currentEarlDialogIndex++][GameSettingMgr.singleton.language];
        }
        public bool IsEndEarlDialog()
        {
            if (m_currentEarlDialogIndex >= earl_dialog.Count)
                return true;
            return false;
        }
        public bool IsHasEarlDialog()
        {
            if (earl_dialog.Count > 0)
                return true;
            return false;
        }
        void Start() {
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			uiMgr = GameObject.Find ("UI_Root").GetComponent<UIMgr> ();
			// Input stays ignored for the whole scene; herosToPotar also reapplies this every
			// frame.
			ddSystem.inputCtrl.IgnoreInput(true);
			dagger_list = new List<GameObject>();
			// Only this client's local hero is walked from here, so each client drives its own
			// hero.
			for(int i=0; i<ddSystem.heros.Count; i++){
				if(ddSystem.heros[i].isLocalPlayer){
					// The random jitter gives a target with x in [0.5, 2.5] and y in [0, 1].
					Vector3 to_pos = new Vector3(1.5f, 0.5f, 0);
					to_pos.x += UnityEngine.Random.Range(-1f, 1f);
					to_pos.y += UnityEngine.Random.Range(-0.5f, 0.5f);
					StartCoroutine( herosToPotar(ddSystem.heros[i].netId, to_pos) );
				}
			}
			uiMgr.gameUI.Hide();
			uiMgr.bloodEdg.Hide();
			uiMgr.tipBoxMgr.HideAll();
			ddSystem.bagMgr.ClearAllBag(false);
		}

		IEnumerator herosToPotar(NetworkInstanceId h_netId, Vector3 h_to_pos){
			Hero h = ClientScene.objects[h_netId].GetComponent<Hero>();
			HeroAnim h_anim = ClientScene.objects[h_netId].GetComponent<HeroAnim>();
			h.BroadcastMessage("ToNextStageOver");
			
			float timer = 0;
			// Runs for at most 10 seconds of frame time; if the hero is still farther than 0.1
			// after that, no arrival message is sent, and the server's count never reaches the
			// hero total.
			while(timer < 10){
				// For the first 3 seconds, the move animation plays for every hero on this client,
				// not only the local one.
				if(timer < 3){
					for(int i=0; i<ddSystem.heros.Count; i++){
						HeroAnim temp_a = ddSystem.heros[i].GetComponent<HeroAnim>();
						temp_a.move();
					}
				}
				ddSystem.inputCtrl.IgnoreInput(true);
				h_anim.move();
				h.changeDir(1);
				Vector3 move_diff = h_to_pos - h.transform.position;
				// Doubling y before normalising tilts the heading toward vertical: a difference of
				// (1, 0.5) becomes (1, 1), and after normalising and scaling it gives offsets of
				// about (2.83, 2.83).
				move_diff.y *= 2;
				move_diff.z = 0;
				move_diff = move_diff.normalized*4;
				h.moveHandler.offset_x = move_diff.x;
				h.moveHandler.offset_y = move_diff.y;
				float dist = MyMath.Distance(h_to_pos, h.transform.position);
				// The hero idles for 0.5 s before reporting, and the message carries this
				// behaviour's netId rather than the hero's.
				if(dist<0.1f){
					h_anim.idle();
					yield return new WaitForSeconds(0.5f);
					string data = "hero arrive";
					SetPrepareMessage msg = new SetPrepareMessage(netId, data);
					NetworkManager.singleton.client.Send(MyNetworkMessage.SetPrepare, msg);
					yield break;
				}
				timer+=Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}
//检查所有玩家是否走到指定位置，如果是，则发射匕首！
		private int arrive_num;
		[Server]
		public void GetPrepareData(SetPrepareMessage data)
		{
			if (!NetworkServer.active) { Debug.LogWarning("[Server] function 'System.Void Solvenex.ChapterFinal_DukeSecretRoom_FirstRound::GetPrepareData(Solvenex.SetPrepareMessage)' called on client"); return; }
			// Every call counts, with no check per hero. With 2 heroes, the first call gives 1 < 2
			// and returns, and the second fires. Any later call (3 >= 2) fires the daggers and the
			// NPC again.
			arrive_num++;
		    Debug.Log("hero arrive "+arrive_num);
			if(arrive_num < ddSystem.heros.Count){
				return;
			}else{
				//说明所有玩家都移动到指定位置了
				//发射匕首开始播放动画
				CallRpcBornDagger();
				StartCoroutine( MysteriousNpcMoveOnServer() );
			}
		}

		[ClientRpc]
		private void RpcBornDagger(){
			uiMgr.gameOverMenu.isGameOver = false;
            for (int i=0; i<ddSystem.heros.Count; i++){
				GameObject g = Instantiate(flying_dagger);
				Vector3 pos = ddSystem.heros[i].transform.position;
				pos.x -= 12;
				g.transform.position = pos;
				dagger_list.Add(g);
			}
			StartCoroutine( UpdateDagger() );
		}

		IEnumerator UpdateDagger(){
			// Indices of heroes already struck, so each dagger stops and each hit effect plays
			// only once.
			List<int> hit_id_list = new List<int>();
			float timer = 0;
			// After 5 seconds, any dagger that has not hit stops moving.
			while(timer < 5){
				for(int i=0; i<ddSystem.heros.Count; i++){
					if(hit_id_list.Contains(i))continue;
					Hero h = ddSystem.heros[i];
					GameObject dagger = dagger_list[i];
					Vector3 pos = dagger.transform.position;
					pos.x += dagger_speed*Time.deltaTime;
					dagger.transform.position = pos;

					float dist = MyMath.Distance(pos, h.transform.position);
					// At 12 units per second and 60 frames per second, each step is 0.2, which is
					// less than the 0.6-wide hit window, so a dagger cannot step past a still
					// hero.
					if(dist<0.3f){
						hit_id_list.Add(i);
						Animator anim = dagger.GetComponent<Animator>();
						anim.Play("hit", 0, 0);

						GameObject effect = ddSystem.effectsMgr.getEffectByName("blood_spread_effect");
						effect.transform.position = h.transform.position;
						// Each client that runs this RPC sets the flag on every hero.
						h.NetworkisAlive = false;
						h.HardValueHandle(1, 0.1f, new Vector3(1, 0, 0), 1, 10);
					}
				}
				// Ends early once every hero has been hit.
				if(hit_id_list.Count >= ddSystem.heros.Count){//如果是，则停止
					break;
				}else{
					timer+=Time.deltaTime;
				}
				yield return new WaitForEndOfFrame();
			}
		}
//只需要在服务端执行一次即可！
        IEnumerator MysteriousNpcMoveOnServer()
        {
			yield return new WaitForSeconds(1);
			Vector3 earl_born_pos = new Vector3(-11, 0.2f, 0);
			npcMysterious.transform.position = earl_born_pos;

			Animator npcMysterious_animator = npcMysterious.GetComponent<Animator>();
			npcMysterious_animator.Play("move", 0, 0);//蒙着头的特效速速逃离
			float timer = 0;
			while(timer<5){
				Vector3 npcMysterious_pos = npcMysterious.transform.position;
				npcMysterious_pos.x += 2 * Time.deltaTime;
				npcMysterious.transform.position = npcMysterious_pos;
				timer += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			npcMysterious_animator.Play("idle", 0, 0);
			yield return new WaitForSeconds(1);
            CallRpcShowEarl();//阿尔的突然出现
        }
        [ClientRpc]
		private void RpcShowEarl(){//这里是阿尔的突然出现
			GameObject effect = ddSystem.effectsMgr.getEffectByName("summon_effect");
			Vector3 earl_born_pos = npcMysterious.transform.position;//蒙面人的位置（生成阿尔的位置）
            earl_born_pos.y -= 0.02f;
			effect.transform.position = earl_born_pos;

			npcEarl.transform.position = npcMysterious.transform.position;
			npcMysterious.transform.position = new Vector3(50, 30, 0);//蒙面人走了
            
            StartCoroutine( EarlTalkingTimer() );
        }
        IEnumerator EarlTalkingTimer()
        {
            Creature earl = npcEarl.GetComponent<Creature>();//阿尔挑衅
            Animator animator = npcEarl.GetComponent<Animator>();
            // Each line is shown for 5 s. An empty dialog list goes straight to the laugh and the
            // ending.
            while ( ! IsEndEarlDialog())
            {
                animator.CrossFade("talking",0.1f);
                earl.Talking(NextEarlSentence(), true, false,false);
                yield return new WaitForSeconds(5f);//给点时间读文字
            }
            //这两行代码得到boss结束的回馈（BOSS是笑着说出来的！）
            ddSystem.audioMgr.playSoundEffect(AudioCategory.evil_laugh.ToString(), false, false, true);
            earl.EndTalking();
            yield return new WaitForSeconds(1.5f);
            GameRoundUpSub.GetInstance().GameRoundUp();
            //存储游戏数据
            ddSystem.gameDataMgr.SaveData();
            //这里需要调用节目动画
            uiMgr.clearOverMenu.ShowClearOverAnim();
            ddSystem.audioMgr.StopBkgMusic();
            ddSystem.audioMgr.playSoundEffect(AudioCategory.opening_bgm.ToString(), false, false, true);
            //获取成就
            ddSystem.achievementMgr.GainAchievement(AchievementType.The_Secret_Chamber);
        }

        #region UNetWeaver

        /// <summary>
        /// Registers each RPC hash with its invoke delegate so incoming RPC messages are routed to
        /// RpcBornDagger or RpcShowEarl. The static constructor makes this run before any instance
        /// exists.
        /// </summary>
        static ChapterFinal_DukeSecretRoom_FirstRound()
        {
            kRpcRpcBornDagger = -319480550;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ChapterFinal_DukeSecretRoom_FirstRound), kRpcRpcBornDagger, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcBornDagger));
            kRpcRpcShowEarl = 888234778;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ChapterFinal_DukeSecretRoom_FirstRound), kRpcRpcShowEarl, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcShowEarl));
            NetworkCRC.RegisterBehaviour("ChapterFinal_DukeSecretRoom_FirstRound", 0);
        }

        /// <summary>
        /// There is no synced state: nothing is written and false is returned, and OnDeserialize
        /// reads nothing.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool flag = false;
            return flag;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {

        }
        private static int kRpcRpcBornDagger;
        protected static void InvokeRpcRpcBornDagger(NetworkBehaviour obj, NetworkReader reader)
        {
            // Drops the call when no client is active, since the RPC body only runs on clients.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBornDagger called on server.");
                return;
            }
            ((ChapterFinal_DukeSecretRoom_FirstRound)obj).RpcBornDagger();
        }

        public void CallRpcBornDagger()
        {
            // Only the server may send. The message is a zero short, the short 2, the packed RPC
            // hash and this object's netId, sent on channel 0.
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcBornDagger called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)((ushort)2));
            networkWriter.WritePackedUInt32((uint)kRpcRpcBornDagger);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcBornDagger");
        }

        private static int kRpcRpcShowEarl;
        protected static void InvokeRpcRpcShowEarl(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcShowEarl called on server.");
                return;
            }
            ((ChapterFinal_DukeSecretRoom_FirstRound)obj).RpcShowEarl();
        }

        public void CallRpcShowEarl()
        {
            // Same server-only check and message layout as CallRpcBornDagger, using the ShowEarl
            // hash.
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcShowEarl called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)((ushort)2));
            networkWriter.WritePackedUInt32((uint)kRpcRpcShowEarl);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcShowEarl");
        }

        private void UNetVersion()
        {
        }

#endregion
    }
}
