/*
 * Runs a talk with an NPC that shows itself only when the game data reports a finished round. The
 * talk walks the player through intro lines and a yes/no question, then replies and switches the
 * hero to Nightmare or Normal difficulty. Each Talking call first advances a TalkingState machine
 * if the dialog box has finished its current line, then runs the handler for the resulting state.
 * A call made while a line is still playing therefore finishes that line, and a call made after it
 * shows the next one. The choice panel is built once under the UI manager, flipped with Up/Down in
 * HandleInput, and parked off screen rather than destroyed. EndTalking clears the per-conversation
 * flags and makes m_lastState the state the next conversation starts from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    public class EvilMageNpcFunction : NpcFunction
    {
        /// <summary>
        /// Intro lines, each holding one text per GameLanguage, handed out in order through
        /// m_introIndex.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> m_introDialog;
        /// <summary>
        /// Index of the next intro line. It equals m_introDialog.Count once every line has been
        /// shown, and InterruptTalking puts it back to 0 only if the intro was cut short.
        /// </summary>
        private int m_introIndex;

        /// <summary>
        /// Line spoken after the player answers yes. The next two fields hold the reply to no and
        /// the question spoken before the choice panel appears.
        /// </summary>
        public DictionaryOfGameLanguageAndString m_nightmareDialog;
        public DictionaryOfGameLanguageAndString m_refuseDialog;
        public DictionaryOfGameLanguageAndString m_choiceDiaolog;
        /// <summary>
        /// Labels for the choice panel. Entry 0 fills select_text_0 (yes) and entry 1 fills
        /// select_text_1 (no), so the list needs at least two entries.
        /// </summary>
        public List<DictionaryOfGameLanguageAndString> m_selectionDialog;
        /// <summary>
        /// Prefab that ShowChoiceDialog copies into newChoiceObj the first time the panel is
        /// needed.
        /// </summary>
        public GameObject choiceObj;

        /// <summary>
        /// Current answer, where true means yes is highlighted. EndTalking resets it to false, so
        /// each panel opens on no and every Up or Down press flips it.
        /// </summary>
        bool m_confirm = false;

        /// <summary>
        /// Set at the start of Init so that Update calls Init only once.
        /// </summary>
        bool isInit = false;

        /// <summary>
        /// Usual flow is IntroTalk, then ChoiceTalk, then NightmareTalk or RefuseTalk, then
        /// EndTalk. IntroTalk is the default value, so m_lastState starts there.
        /// </summary>
        enum TalkingState
        {
            IntroTalk,
            ChoiceTalk,
            NightmareTalk,
            RefuseTalk,
            EndTalk,
        };

        /// <summary>
        /// Set once the question line has been read or skipped; the next ChoiceTalking then shows
        /// the panel instead of speaking again.
        /// </summary>
        bool endChoiceDialog = false;
        /// <summary>
        /// True while the panel is up; HandleInput only flips the answer then, and the next Talking
        /// call takes the answer.
        /// </summary>
        bool isEndChoice = false;
        /// <summary>
        /// Marks that the question line was started in this conversation, so a finished dialog box
        /// in ChoiceTalk means the question has been read.
        /// </summary>
        bool isHadChoiceDialog = false;
        GameObject newChoiceObj;

        /// <summary>
        /// m_lastState is copied into m_currentState by EndTalking. Only the refusal path sets it
        /// here, to ChoiceTalk, so a refused player is asked again without replaying the intro.
        /// </summary>
        TalkingState m_currentState, m_lastState;

        /// <summary>
        /// Returns the current intro line in the active language and moves the index forward.
        /// Callers check IsEndIntroDialog first, because indexing past the end of the list throws.
        /// </summary>
        public string NextIntroSentence()
        {
            return m_introDialog[m_introIndex++][GameSettingMgr.singleton.language];
        }

        /// <summary>
        /// With an empty list this is true from the start, and Start then skips straight to the
        /// question.
        /// </summary>
        public bool IsEndIntroDialog()
        {
            if (m_introIndex >= m_introDialog.Count)
                return true;
            return false;
        }

        public bool IsHasIntroDialog()
        {
            return m_introDialog.Count > 0;
        }

        public override void Start()
        {
            base.Start();
            // With no intro lines the talk starts at the question.
            if (!IsHasIntroDialog())
                m_currentState = TalkingState.ChoiceTalk;
        }

        /// <summary>
        /// Shows the NPC only when IsHadGameRoundUp is true and deactivates it otherwise. Example:
        /// before any finished round the object goes inactive, so its Update stops running.
        /// </summary>
        void Init()
        {
            isInit = true;
            if (ddSystem.gameDataMgr.IsHadGameRoundUp()==true)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        void Update()
        {
            if (!isInit)
            {
                Init();
            }
        }

        #region 对话相关

        /// <summary>
        /// Always returns true; the talk's progress is carried by the fields, not by the return
        /// value.
        /// </summary>
        public override bool Talking(bool isNeedTurn = false)
        {
            // When only the hero's network id is known, the hero is looked up in
            // ClientScene.objects. An id missing from that table makes this lookup throw.
            if (focus_hero == null && focus_hero_netId != NetworkInstanceId.Invalid)
            {
                focus_hero = ClientScene.objects[focus_hero_netId].GetComponent<Hero>();
            }

            npc.m_isTalking = true;

            // State changes happen only once the dialog box has finished its current line. While a
            // line is still playing, the switch below just runs the current handler, which ends
            // that line.
            if (npc.dialogBox != null && npc.dialogBox.isTalkingEnd)
            {
                if (m_currentState == TalkingState.ChoiceTalk && isHadChoiceDialog)
                    endChoiceDialog = true;

                // After the last intro line has finished, the talk moves to the question within
                // the same call.
                if (m_currentState == TalkingState.IntroTalk && IsEndIntroDialog())
                    m_currentState = TalkingState.ChoiceTalk;

                // Refusal reply finished: end the talk, and make the next conversation start at
                // the question.
                if (m_currentState == TalkingState.RefuseTalk)
                {
                    m_lastState = TalkingState.ChoiceTalk;
                    m_currentState = TalkingState.EndTalk;
                }

                // Nightmare reply finished: end the talk and leave m_lastState as it was.
                if (m_currentState == TalkingState.NightmareTalk)
                    m_currentState = TalkingState.EndTalk;


                // Takes the answer once the panel is up: hide the panel, set the hero's difficulty
                // and enter the matching reply state, which the switch below starts speaking in
                // this same call. Example: one Up press makes m_confirm true, which gives
                // Nightmare mode and NightmareTalk. This check runs after the reply checks above,
                // so the new reply is not ended at once.
                if (m_currentState == TalkingState.ChoiceTalk && isEndChoice)
                {
                    HideChoiceDialog();
                    if (m_confirm)
                    {
                        focus_hero.ChangeDifficultyModeInGame(GameDifficultyMode.DifficultyMode.Nightmare);
                        m_currentState = TalkingState.NightmareTalk;
                    }
                    else
                    {
                        focus_hero.ChangeDifficultyModeInGame(GameDifficultyMode.DifficultyMode.Normal);
                        m_currentState = TalkingState.RefuseTalk;
                    }
                }
            }



            // IntroTalk is handled by NightmareTalking, which steps through the intro lines.
            switch (m_currentState)
            {
                case TalkingState.IntroTalk:
                    NightmareTalking(isNeedTurn);
                    break;
                case TalkingState.ChoiceTalk:
                    ChoiceTalking(isNeedTurn);
                    break;
                case TalkingState.RefuseTalk:
                    RefuseTalking(isNeedTurn);
                    break;
                case TalkingState.NightmareTalk:
                    NightmareTalk(isNeedTurn);
                    break;
                case TalkingState.EndTalk:
                    EndTalking();
                    break;
                default:
                    break;
            }


            return true;
        }

        /// <summary>
        /// Clears the per-conversation flags and restores m_lastState. For example, after a refusal
        /// the next talk starts at ChoiceTalk with the answer reset to no.
        /// </summary>
        public override void EndTalking()
        {
            npc.m_isTalking = false;

            base.EndTalking();

            isHadChoiceDialog = false;
            endChoiceDialog = false;
            isEndChoice = false;
            m_currentState = m_lastState;
            m_confirm = false;
        }

        /// <summary>
        /// Starts the next intro line when the box is missing or finished, and ends a line that is
        /// still playing. Once the last line has finished it does nothing, and Talking moves on to
        /// the question.
        /// </summary>
        void NightmareTalking(bool isNeedTurn = false)
        {
            if (!IsEndIntroDialog() || !npc.dialogBox.isTalkingEnd)
            {
                if (null == npc.dialogBox)
                {
                    npc.Talking(NextIntroSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                    return;
                }

                if (npc.dialogBox.isTalkingEnd)
                {
                    npc.Talking(NextIntroSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                }
                else
                {
                    npc.dialogBox.EndTaking();
                }
            }
        }

        /// <summary>
        /// The first call speaks the refusal. A call made while it is still playing ends the line
        /// and the talk, and sets the next start to the question. If the line finishes on its own,
        /// Talking's check above does the same.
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
        /// Same pattern as RefuseTalking, but it leaves m_lastState unchanged.
        /// </summary>
        void NightmareTalk(bool isNeedTurn = false)
        {
            if (npc.dialogBox.isTalkingEnd)
            {
                npc.Talking(m_nightmareDialog[GameSettingMgr.singleton.language], false, focus_hero.isUseJoystick, isNeedTurn);
            }
            else
            {
                npc.dialogBox.EndTaking();
                m_currentState = TalkingState.EndTalk;
            }
        }

        /// <summary>
        /// Highlights the chosen answer by switching the selectBox and selectArrow children on
        /// under one label and off under the other. Does nothing before the panel exists.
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
        /// First phase speaks the question; a call made while the question is still playing ends it
        /// and sets endChoiceDialog. Second phase shows the panel and sets isEndChoice, so input
        /// flips the answer and the next Talking call takes it.
        /// </summary>
        void ChoiceTalking(bool isNeedTurn = false)
        {
            if (!endChoiceDialog)
            {
                isHadChoiceDialog = true;
                if (null == npc.dialogBox || npc.dialogBox.isTalkingEnd)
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
        /// Up and Down both flip the answer because there are only two options. Keys are ignored
        /// until the panel is shown.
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
        /// Builds the panel on first use under the UI manager at sibling index 0, then fills both
        /// labels in the current language. Simplified Chinese labels are bold and English ones
        /// normal; other languages keep the prefab's style.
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

            // Applies the current m_confirm highlight, which is no after EndTalking.
            SelectChange();

            // Places the panel at the NPC's tip: project the world point to the screen through the
            // main camera, then back into UI space through the UI camera, with z forced to 0.
            Vector3 tip_screenPos = Camera.main.WorldToScreenPoint(npc.tip.position);
            Vector3 tip_UIposWorld = uiMgr.uiCamera.ScreenToWorldPoint(tip_screenPos);
            tip_UIposWorld.z = 0;
            newChoiceObj.transform.position = tip_UIposWorld;

            // Closes the NPC's own dialog so that only the panel stays visible.
            npc.EndTalking();
        }

        /// <summary>
        /// Moves the panel far off screen instead of destroying it, so ShowChoiceDialog can reuse
        /// the same instance.
        /// </summary>
        void HideChoiceDialog()
        {
            if (newChoiceObj != null)
                newChoiceObj.transform.localPosition = new Vector3(5000, 5000, 0);
        }

        /// <summary>
        /// Restarts the intro from its first line if it was cut short, while an intro that was
        /// already finished stays finished. Also hides the panel.
        /// </summary>
        public override void InterruptTalking()
        {
            base.InterruptTalking();

            if (!IsEndIntroDialog())
            {
                m_introIndex = 0;
            }

            HideChoiceDialog();
        }
        #endregion

        #region UNet Version
        void UNetVersion()
        { }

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
