/*
 * Gives an NPC its shared interaction behaviour over UNet: detecting a hero switches the wander AI
 * and the tip bubble, talking drives the animation and Npc scripts, and the netId of the hero
 * being talked to is the only networked field. Awake caches sibling components and Start looks up
 * the scene-wide DDSystem and UIMgr, so Talking needs Awake to have run and EndTalking needs
 * Start. While focus_hero_netId holds a valid id, detectPlayer and recoverNormal do nothing, so
 * heroes coming and going cannot disturb a conversation. The id is written through
 * Networkfocus_hero_netId, whose dirty bit 1 is the bit that OnSerialize and OnDeserialize test.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Runtime.InteropServices;

namespace Solvenex
{
    /**
     * 单个NPC的脚本
     */
     public class NpcFunction : NetworkBehaviour
     {
        
        protected NpcAnim npcAnim;                      //npc动画脚本
        protected NpcMoveAI moveAI;                     //npc移动脚本
        protected Npc npc;                              //npc基础脚本
        protected DDSystem ddSystem;                    //dd系统
        protected UIMgr uiMgr;                          //ui管理脚本
        [System.NonSerialized]
        public bool isDetectPlayer = false;             //是否发现玩家

        [System.NonSerialized]
        public Hero focus_hero;                         //正在交互的hero

        [SyncVar]
        [System.NonSerialized]
        public NetworkInstanceId focus_hero_netId = NetworkInstanceId.Invalid;  //正在交互的hero的netId

        public GameObject tipObj;                       //交互提示气泡


        /**
         * 对象间的初始化，和start不同，awake永远在start前执行
         */
        public virtual void Awake()
        {
            npcAnim = GetComponent<NpcAnim>();
            moveAI = GetComponent<NpcMoveAI>();
            npc = GetComponent<Npc>();
        }

        /**
         * 初始化
         */
        public virtual void Start()
        {
            // GameObject.Find looks objects up by name at runtime, and both results are
            // dereferenced at once, so objects named "system" and "UI_Root" must exist when Start
            // runs.
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();

        }

        /**
         * 判断脚本控制权、改变moveAI和npcAnim状态 
         */
        protected virtual void Update()
        {

        }

        /**
         * 发现hero接近 
         */
        public virtual void detectPlayer()
        {
			// A valid id means a conversation is in progress, so the detection flag, the AI and
			// the tip are left as they are and the NPC stays in its talking state.
			if(focus_hero_netId != NetworkInstanceId.Invalid){
				return;
			}
            isDetectPlayer = true;
            if (null != moveAI)
            {
                moveAI.setDetectPlayer(true);
            }

			this.ShowTip();

        }

        /**
         * 恢复正常状态（hero远离）
         */
        public virtual void recoverNormal()
        {
			// Same guard as detectPlayer: while a conversation holds the id, a hero moving away
			// does not reset the NPC to wandering.
			if(focus_hero_netId != NetworkInstanceId.Invalid){
				return;
			}
            isDetectPlayer = false;
            if (null != moveAI)
            {
                moveAI.setDetectPlayer(false);
            }

			this.HideTips();

        }

		IEnumerator DeleteTip()
		{
			// WaitForSeconds counts scaled game time, so the hide happens half a second of game
			// time after the coroutine starts.
			yield return new WaitForSeconds(0.5f);
			this.HideTips();
		}

		/**
		 * 设置为交谈状态
		 * 停在原地，播放talking动画
		 */
		virtual public bool Talking(bool isNeedTurn=false)
		{
			// A client may only know the synced netId; ClientScene.objects maps it to the local
			// spawned object, so focus_hero is filled in before the animation and Npc scripts are
			// told to talk.
			if(focus_hero == null && focus_hero_netId != NetworkInstanceId.Invalid)
			{
				focus_hero = ClientScene.objects[focus_hero_netId].GetComponent<Hero>();
			}
			this.npcAnim.talking();
			this.npc.Talking(isNeedTurn);
			return true;
		}

        /**
         * 显示交互提示气泡
         */
        public void ShowTip()
        {
            if (null != tipObj)
            {
                npc.AddTipObj(tipObj);
                npc.tipBox.GetComponent<Animator>().Play("dialogBox_appear");
            }
        }

        /**
         * 不显示交互提示
         */
        public void HideTips()
        {
            if (null != tipObj)
            {
                // Layer 0 with normalized time 0 restarts the disappear clip from its first frame,
                // even if that clip is already playing.
                npc.tipBox.GetComponent<Animator>().Play("dialogBox_disappear", 0, 0);
            }
        }
	
		/**
		 * 处理按键输入，回合剧情专用
		 */
		virtual public void HandleInput(InputController.KeyType key)
		{
		
		}

		/**
		 * 结束交谈
		 */
		virtual public void EndTalking()
		{
			this.npc.EndTalking();
			// Returns the shared input controller to the GAME layer once the conversation is over.
			this.ddSystem.inputCtrl.inputLayer = InputController.InputLayer.GAME;
			// Clearing through the property rather than the field calls SetSyncVar, which sets
			// dirty bit 1 so that clients receive the cleared id; detectPlayer and recoverNormal
			// then respond again.
			Networkfocus_hero_netId = NetworkInstanceId.Invalid;
			focus_hero = null;
		}

		/**
		 * 被打断交谈
		 */
		virtual public void InterruptTalking()
		{
			this.EndTalking();
		}

        /**
         * 交互动作
         */
        [Server]
        public virtual void Interaction(NetworkInstanceId hero_id)
        {
        }

        /**
         * 序列化方法,类似DataStream
         */
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            // A full snapshot writes only the id, with no dirty mask, and the initialState branch
            // of OnDeserialize reads it back the same way.
            if (forceAll) {
                writer.Write(focus_hero_netId);
                return true;
            }
            bool wroteSyncVar = false;
            // Bit 1 is the bit that the Networkfocus_hero_netId setter sets. Example: with mask 1,
            // packed 1 is written, then the id, and the method returns true; the reader sees bit 1
            // and reads the id.
            if ((base.syncVarDirtyBits & 1u) != 0u)
            {
                if (!wroteSyncVar)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    wroteSyncVar = true;
                }
                writer.Write(focus_hero_netId);
            }
            // When nothing is dirty the mask is still written, so the reader can always read one
            // packed uint first; returning false reports that no field changed.
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
            }
            return wroteSyncVar;
        }

        /**
         * 反序列化方法
         */
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (initialState) {
                focus_hero_netId = reader.ReadNetworkId();
                return;
            }
            // Reads in the same order OnSerialize writes: the mask first, then the id only when
            // bit 1 is set.
            int num = (int)reader.ReadPackedUInt32();
            if ((num & 1) != 0)
            {
                focus_hero_netId = reader.ReadNetworkId();
                return;
            }
        }

        /**
         * 使NetworkBehaviour可以被继承实现
         */
        void UNetVersion ()
        {
        }
		#region Value

        /**
         * 动态更新focus_hero_netId
         */
		public NetworkInstanceId Networkfocus_hero_netId {
			get {
				return focus_hero_netId;
			}
			[param: In]
			set {
				// The 1u passed here is the dirty bit that OnSerialize checks; SetSyncVar stores
				// the value in the field and sets that bit.
				base.SetSyncVar<NetworkInstanceId>(value, ref focus_hero_netId, 1u);
			}
		}
		#endregion
 
    }
}
