/*
 * Runs an NPC guarding a gate. It speaks first-meeting lines, then asks a yes/no question on a
 * panel that follows the NPC's tip each frame. On no it replies with a refusal and ends the talk,
 * so the next talk returns to the question. On yes it opens the gate only if ddSystem reports that
 * every hero has a weapon; otherwise it plays the without-weapon lines and later talks return to
 * the question. Opening runs through the hero's CallCmdOpenGate. After that, isShowDefaultDialog
 * makes every later talk a plain DefaultTalk. RpcOpenDoor lets the server put clients into
 * DefaultTalk, dispatched through the id registered in the static constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    public class MisteryNpcFunction : NpcFunction
    {
        public List<DictionaryOfGameLanguageAndString> m_withoutWeaponDialog;
        /// <summary>
        /// Index of the next without-weapon line; it goes back to 0 each time those lines finish.
        /// </summary>
        private int m_withoutWeaponIndex;

        public List<DictionaryOfGameLanguageAndString> m_firstMeetDialog;
        /// <summary>
        /// Index of the next first-meeting line; InterruptTalking resets it only if the intro was
        /// cut short.
        /// </summary>
        private int m_firstMeetIndex;


        public DictionaryOfGameLanguageAndString m_openDoorDialog;
        public DictionaryOfGameLanguageAndString m_refuseDialog;
        public DictionaryOfGameLanguageAndString m_choiceDiaolog;
        public List<DictionaryOfGameLanguageAndString> m_selectionDialog;
        public GameObject choiceObj;

        /// <summary>
        /// Gate whose isOpen controls OpenDoorTalking and whose netId is passed to CallCmdOpenGate.
        /// </summary>
        public Gate gate;

        bool m_confirm = false;

        /// <summary>
        /// Once set, EndTalking puts the NPC into DefaultTalk instead of m_lastState. Nothing in
        /// this class clears it.
        /// </summary>
        bool isShowDefaultDialog = false;

        enum TalkingState
        {
            FirstMeetTalk,
            WithoutWeaponTalk,
            ChoiceTalk,
            OpenDoorTalk,
            RefuseTalk,
            DefaultTalk,
            EndTalk,
        };

        bool endChoiceDialog = false;
        bool isEndChoice = false;
        bool isHadChoiceDialog = false;
        GameObject newChoiceObj;

        /// <summary>
        /// FirstMeetTalk is the default value, so the first conversation starts with the
        /// first-meeting lines.
        /// </summary>
        TalkingState m_currentState, m_lastState;

        /// <summary>
        /// RPC id assigned in the static constructor and written into each RpcOpenDoor message.
        /// </summary>
        private static int kRpcRpcOpenDoor;

        public string NextWithoutWeaponSentence()
        {
            return m_withoutWeaponDialog[m_withoutWeaponIndex++][GameSettingMgr.singleton.language];
        }

        public bool IsEndWithoutWeaponDialog()
        {
            if (m_withoutWeaponIndex >= m_withoutWeaponDialog.Count)
                return true;
            return false;
        }

        public bool IsHadWithoutWeaponDialog()
        {
            return m_withoutWeaponDialog.Count > 0;
        }

        public string NextFirstMeetSentence()
        {
            return m_firstMeetDialog[m_firstMeetIndex++][GameSettingMgr.singleton.language];
        }

        public bool IsEndFirstMeetDialog()
        {
            if (m_firstMeetIndex >= m_firstMeetDialog.Count)
                return true;
            return false;
        }

        public bool IsHasFirstMeetDialog()
        {
            return m_firstMeetDialog.Count > 0;
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Keeps the panel pinned to the NPC's tip while an answer is awaited, using the same
        /// two-camera projection as ShowChoiceDialog.
        /// </summary>
        protected override  void Update()
        {
            base.Update();
            if (newChoiceObj != null&&isEndChoice)
            {
                Vector3 tip_screenPos = Camera.main.WorldToScreenPoint(npc.tip.position);
                Vector3 tip_UIposWorld = uiMgr.uiCamera.ScreenToWorldPoint(tip_screenPos);
                tip_UIposWorld.z = 0;
                newChoiceObj.transform.position = tip_UIposWorld;
            }
        }
        #region 对话相关

        public override bool Talking(bool isNeedTurn = false)
        {
            if (focus_hero == null && focus_hero_netId != NetworkInstanceId.Invalid)
            {
                focus_hero = ClientScene.objects[focus_hero_netId].GetComponent<Hero>();
            }

            npc.m_isTalking = true;

            // State changes happen only after the dialog box has finished its current line.
            if (npc.dialogBox != null && npc.dialogBox.isTalkingEnd)
            {
                if (m_currentState == TalkingState.ChoiceTalk && isHadChoiceDialog)
                    endChoiceDialog = true;

                if (m_currentState == TalkingState.FirstMeetTalk && IsEndFirstMeetDialog())
                    m_currentState = TalkingState.ChoiceTalk;

                if (m_currentState == TalkingState.RefuseTalk)
                {
                    m_lastState = TalkingState.ChoiceTalk;
                    m_currentState = TalkingState.EndTalk;
                }

                // Without-weapon lines finished: reset them so they replay next time, end the
                // talk, and make the next talk start at the question.
                if (IsEndWithoutWeaponDialog() && m_currentState == TalkingState.WithoutWeaponTalk)
                {
                    m_withoutWeaponIndex = 0;
                    m_lastState = TalkingState.ChoiceTalk;
                    m_currentState = TalkingState.EndTalk;
                }

                // Open-door line finished on its own: send the open command, end the talk, and
                // make later talks use DefaultTalk.
                if (m_currentState == TalkingState.OpenDoorTalk)
                {
                    focus_hero.CallCmdOpenGate(gate.GetComponent<NetworkIdentity>().netId);
                    m_currentState = TalkingState.EndTalk;
                    isShowDefaultDialog = true;
                }

                // Takes the panel's answer. Yes branches on whether every hero has a weapon, and
                // no goes to the refusal; the switch below then starts the chosen line in this
                // same call.
                if (m_currentState == TalkingState.ChoiceTalk && isEndChoice)
                {
                    HideChoiceDialog();
                    if (m_confirm)
                    {
                        if (!ddSystem.IsAllHeroHadWeapon())
                        {
                            m_currentState = TalkingState.WithoutWeaponTalk;
                        }
                        else
                        {
                            m_currentState = TalkingState.OpenDoorTalk;
                        }
                    }
                    else
                        m_currentState = TalkingState.RefuseTalk;
                }
            }



            switch (m_currentState)
            {
                case TalkingState.FirstMeetTalk:
                    FirstMeetTalking(isNeedTurn);
                    break;
                case TalkingState.ChoiceTalk:
                    ChoiceTalking(isNeedTurn);
                    break;
                case TalkingState.RefuseTalk:
                    RefuseTalking(isNeedTurn);
                    break;
                case TalkingState.OpenDoorTalk:
                    OpenDoorTalking(isNeedTurn);
                    break;
                case TalkingState.WithoutWeaponTalk:
                    WithoutWeaponTalking(isNeedTurn);
                    break;
                case TalkingState.EndTalk:
                    EndTalking();
                    break;
                // Plain NPC talk with no state changes, used after the gate has been handled.
                case TalkingState.DefaultTalk:
                    npc.Talking(isNeedTurn);
                    break;
                default:
                    break;
            }


            return true;
        }

        /// <summary>
        /// Clears the per-conversation flags and restores m_lastState, which DefaultTalk overrides
        /// once isShowDefaultDialog is set.
        /// </summary>
        public override void EndTalking()
        {
            npc.m_isTalking = false;

            base.EndTalking();

            isHadChoiceDialog   = false;
            endChoiceDialog     = false;
            isEndChoice         = false;
            m_currentState      = m_lastState;
            m_confirm = false;
            if (isShowDefaultDialog)
            {
                m_currentState = TalkingState.DefaultTalk;
            }
        }

        /// <summary>
        /// Starts the next first-meeting line when the box is missing or finished, and ends one
        /// still playing. After the last line has finished it does nothing, and Talking moves on to
        /// the question.
        /// </summary>
        void FirstMeetTalking(bool isNeedTurn = false)
        {
            if (!IsEndFirstMeetDialog() || !npc.dialogBox.isTalkingEnd)
            {
                if (null == npc.dialogBox)
                {
                    npc.Talking(NextFirstMeetSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                    return;
                }

                if (npc.dialogBox.isTalkingEnd)
                {
                    npc.Talking(NextFirstMeetSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else
                {
                    npc.dialogBox.EndTaking();
                }
            }
        }

        /// <summary>
        /// First phase speaks the question, or ends it if it is still playing. Second phase shows
        /// the panel and sets isEndChoice so input flips the answer.
        /// </summary>
        void ChoiceTalking(bool isNeedTurn = false)
        {
            if (!endChoiceDialog)
            {
                isHadChoiceDialog = true;
                if(npc.dialogBox.isTalkingEnd)
                {
                    npc.Talking(m_choiceDiaolog[GameSettingMgr.singleton.language], false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else
                {
                    npc.dialogBox.EndTaking();
                    endChoiceDialog = true;
                }
            }
            else
            {
                endChoiceDialog = true;
                ShowChoiceDialog();
                isEndChoice = true;
            }
        }

        /// <summary>
        /// Up and Down both flip between the two answers, and only while the panel awaits input.
        /// </summary>
        public override void HandleInput(InputController.KeyType key)
        {
            switch (key)
            {
                case InputController.KeyType.Up:
                case InputController.KeyType.Down:
                    {
                        if (isEndChoice)
                        {
                            m_confirm = !m_confirm;
                            SelectChange();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The first call speaks the refusal. Skipping it ends the talk and sets the next start to
        /// the question.
        /// </summary>
        void RefuseTalking(bool isNeedTurn = false)
        {
            if (npc.dialogBox.isTalkingEnd)
            {
                npc.Talking(m_refuseDialog[GameSettingMgr.singleton.language], false, focus_hero.isUseJoystick, isNeedTurn);
            }
            else
            {
                npc.dialogBox.EndTaking();
                m_lastState = TalkingState.ChoiceTalk;
                m_currentState = TalkingState.EndTalk;
            }
        } 

        /// <summary>
        /// Does nothing if the gate is already open. If the player skips the line, this destroys
        /// the panel, sends the open command and ends the talk. If the line finishes on its own,
        /// Talking's OpenDoorTalk check sends the command instead, so each yes sends it once.
        /// </summary>
        void OpenDoorTalking(bool isNeedTurn = false)
        {
            if (!gate.isOpen)
            {
                if (npc.dialogBox.isTalkingEnd)
                {
                    npc.Talking(m_openDoorDialog[GameSettingMgr.singleton.language], false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else
                {
                    npc.dialogBox.EndTaking();
                    Destroy(newChoiceObj);
                    focus_hero.CallCmdOpenGate(gate.GetComponent<NetworkIdentity>().netId);
                    m_currentState = TalkingState.EndTalk;
                    isShowDefaultDialog = true;
                }
            }

        }

        /// <summary>
        /// Starts each without-weapon line when the box is finished and ends one still playing.
        /// Talking ends the talk after the last line.
        /// </summary>
        void WithoutWeaponTalking(bool isNeedTurn = false)
        {
            if(!IsEndWithoutWeaponDialog() || !npc.dialogBox.isTalkingEnd)
            {
                if(npc.dialogBox.isTalkingEnd)
                {
                    npc.Talking(NextWithoutWeaponSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else
                {
                    npc.dialogBox.EndTaking();
                }
            }
        }

        /// <summary>
        /// Highlights the chosen answer by toggling the selectBox and selectArrow children under
        /// the yes and no labels. Does nothing before the panel exists.
        /// </summary>
        void SelectChange()
        {
            if (null != newChoiceObj)
            {
                Transform selectYesTextGameObject = newChoiceObj.transform.FindChild("select_text_0");
                Transform selectNoTextGameObject = newChoiceObj.transform.FindChild("select_text_1");

                if (m_confirm)
                {
                    selectYesTextGameObject.FindChild("selectBox").gameObject.SetActive(true);
                    selectYesTextGameObject.FindChild("selectArrow").gameObject.SetActive(true);

                    selectNoTextGameObject.FindChild("selectBox").gameObject.SetActive(false);
                    selectNoTextGameObject.FindChild("selectArrow").gameObject.SetActive(false);
                }
                else
                {
                    selectYesTextGameObject.FindChild("selectBox").gameObject.SetActive(false);
                    selectYesTextGameObject.FindChild("selectArrow").gameObject.SetActive(false);

                    selectNoTextGameObject.FindChild("selectBox").gameObject.SetActive(true);
                    selectNoTextGameObject.FindChild("selectArrow").gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Builds the panel once under the UI manager at sibling index 0, fills both labels, and
        /// styles Simplified Chinese as bold and English as normal. It then places the panel at the
        /// NPC's tip and closes the NPC's own dialog.
        /// </summary>
        void ShowChoiceDialog()
        {
            if (null == newChoiceObj)
            {
                newChoiceObj = Instantiate(choiceObj);
                newChoiceObj.transform.SetParent(uiMgr.transform);
                newChoiceObj.transform.localScale = Vector3.one;
                newChoiceObj.transform.localPosition = Vector3.zero;
                newChoiceObj.transform.SetSiblingIndex(0);
            }

            Text selectYesText = newChoiceObj.transform.FindChild("select_text_0").GetComponent<Text>();
            Text selectNoText = newChoiceObj.transform.FindChild("select_text_1").GetComponent<Text>();
            selectYesText.text = m_selectionDialog[0][GameSettingMgr.singleton.language];
            selectNoText.text = m_selectionDialog[1][GameSettingMgr.singleton.language];

            switch (GameSettingMgr.singleton.language)
            {
                case GameLanguage.SimplifiedChinese:
                    selectYesText.fontStyle = FontStyle.Bold;
                    selectNoText.fontStyle = FontStyle.Bold;
                    break;
                case GameLanguage.English:
                    selectYesText.fontStyle = FontStyle.Normal;
                    selectNoText.fontStyle = FontStyle.Normal;
                    break;
                default:
                    break;
            }

            SelectChange();

            Vector3 tip_screenPos = Camera.main.WorldToScreenPoint(npc.tip.position);
            Vector3 tip_UIposWorld = uiMgr.uiCamera.ScreenToWorldPoint(tip_screenPos);
            tip_UIposWorld.z = 0;
            newChoiceObj.transform.position = tip_UIposWorld;

            npc.EndTalking();
        }

        /// <summary>
        /// Restarts first-meeting lines from the start if they were cut short, and hides the panel.
        /// </summary>
        public override void InterruptTalking()
        {
            base.InterruptTalking();

            if (!IsEndFirstMeetDialog())
            {
                m_firstMeetIndex = 0;
            }

            HideChoiceDialog();
        }

        /// <summary>
        /// Clearing isEndChoice stops Update from moving the panel back on screen and stops
        /// HandleInput from flipping the answer. Moving it off screen keeps the instance for reuse.
        /// </summary>
        void HideChoiceDialog()
        {
            if (newChoiceObj != null)
            {
                isEndChoice = false;
                newChoiceObj.transform.localPosition = new Vector3(5000, 5000, 0);
            }
        }

        #endregion
        /// <summary>
        /// Sets only the current state. isShowDefaultDialog is left as it is, so a later EndTalking
        /// on that client still applies m_lastState unless the flag was already set there.
        /// </summary>
        [ClientRpc]
        public void RpcOpenDoor()
        {
            m_currentState = TalkingState.DefaultTalk;   
        }
        #region UNet Version
        void UNetVersion()
        { }


        /// <summary>
        /// Only the server may send. The message holds a fixed header, the registered RpcOpenDoor
        /// id and this object's netId, and is sent on channel 0.
        /// </summary>
        public void CallRpcOpenDoor()
        {


            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcOpenDoor called on client.");
                return;
            }

            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)MisteryNpcFunction.kRpcRpcOpenDoor);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcOpenDoor");
        }

        /// <summary>
        /// Runs RpcOpenDoor on the target object when a client is active; otherwise it only logs an
        /// error.
        /// </summary>
        protected static  void InvokeRpcRpcOpenDoor(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcOpenDoor called on server.");
            }
            else
            {
                ((MisteryNpcFunction)obj).RpcOpenDoor();
            }
        }

        /// <summary>
        /// Registers InvokeRpcRpcOpenDoor under kRpcRpcOpenDoor so incoming RpcOpenDoor messages
        /// reach it, and registers this behaviour's name with NetworkCRC.
        /// </summary>
        static MisteryNpcFunction()
        {
            MisteryNpcFunction.kRpcRpcOpenDoor = -1221477512;
            NetworkBehaviour.RegisterRpcDelegate(typeof(MisteryNpcFunction), MisteryNpcFunction.kRpcRpcOpenDoor, new NetworkBehaviour.CmdDelegate(MisteryNpcFunction.InvokeRpcRpcOpenDoor));
            NetworkCRC.RegisterBehaviour("MisteryNpcFunction", 0);
        }

        /// <summary>
        /// This class has no synced fields of its own, so it returns the base result.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool wroteSyncVarDirtyBits = false;

            bool _wroteSyncVarDirtyBits = base.OnSerialize(writer, forceAll);

            return wroteSyncVarDirtyBits || _wroteSyncVarDirtyBits;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);

        }
        #endregion
    }
}
