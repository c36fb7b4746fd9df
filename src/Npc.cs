/*
 * Creature that speaks a list of localized default lines, one per call to Talking, completing a
 * typing line before showing the next. When every line has been shown and the box has finished,
 * Talking rewinds the list and hands the close to the attached NpcFunction's EndTalking.
 * LateUpdate keeps an optional tip object aligned with the NPC's z scale and rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Npc : Creature
    {
        public string Name;
        public List<DictionaryOfGameLanguageAndString> m_defaultDialog = null;
        /// <summary>
        /// Index of the next default line; rewound by Talking at the end and by EndTalking.
        /// </summary>
        private int m_currentDialogIndex = 0;
        /// <summary>
        /// Taken in Start; Talking uses it for the focused hero and for ending the talk.
        /// </summary>
        private NpcFunction npcFunction;
        [System.NonSerialized]
        public GameObject tipBox = null;
        /// <summary>
        /// Post-increments, so Talking checks IsEndDialog before calling it.
        /// </summary>
        public string NextSentence()
        {
            return m_defaultDialog[m_currentDialogIndex++][GameSettingMgr.singleton.language];
        }

        public bool IsEndDialog()
        {
            if (m_currentDialogIndex >= m_defaultDialog.Count)
            {
                return true;
            }
            return false;
        }

        public bool IsHasDialog()
        {
            return m_defaultDialog.Count > 0;
        }

        protected override void Start()
        {
            base.Start();
            MoveSpeed = 1.0f;
            npcFunction = GetComponent<NpcFunction>();
        }

        protected override void Update()
        {

            base.Update();
        }

        /// <summary>
        /// Runs after Update, so the tip copies this frame's rotation and z scale while keeping its
        /// own x and y scale.
        /// </summary>
        void LateUpdate()
        {
            if (null != tipBox)
            {
                Vector3 temScale = tipBox.transform.localScale;
                temScale.z = transform.localScale.z;
                tipBox.transform.localScale = temScale;
                tipBox.transform.localRotation = transform.localRotation;
            }
        }

        public void Talking(bool isNeedTurn = false)
        {
            if (IsHasDialog())
            {
                if (IsEndDialog() && dialogBox.isTalkingEnd)
                {
                    m_currentDialogIndex = 0;
                    m_isTalking = false;
                    npcFunction.EndTalking();
                }
                else
                {
                    m_isTalking = true;
                    if (null == dialogBox)
                    {
                        base.Talking(NextSentence(), false, npcFunction.focus_hero.isUseJoystick, isNeedTurn);
                    }
                    else
                    {
                        if (dialogBox.isTalkingEnd)
                        {
                            base.Talking(NextSentence(), false, npcFunction.focus_hero.isUseJoystick, isNeedTurn);
                        }
                        else
                        {
                            dialogBox.EndTaking();
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Creates the tip only once, as a child of tip at its origin; later calls are ignored.
        /// </summary>
        public void AddTipObj(GameObject obj)
        {
            if (null == tipBox)
            {
                tipBox = Instantiate(obj) as GameObject;
                tipBox.transform.parent = tip.transform;
                tipBox.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Rewinds so the next conversation starts again at the first line.
        /// </summary>
        public override void EndTalking()
        {
            base.EndTalking();
            m_currentDialogIndex = 0;
        }

        #region Unity M_New Network Engine Generate

        private void UNetVersion()
        {
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool flag = default(bool);
            bool flag2 = base.OnSerialize(writer, forceAll);
            return flag || flag2;
        }
        #endregion
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
