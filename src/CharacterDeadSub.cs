/*
 * Shared subject that raises a CharacterDead event whose object is the dead character's Transform.
 */
using UnityEngine;

namespace Solvenex
{
    public class CharacterDeadSub : Subject
    {
        /////////////单例
        private CharacterDeadSub() { }

        private static CharacterDeadSub m_instance = null;

        /// <summary>
        /// One instance is created on first use and returned to every later caller.
        /// </summary>
        public static CharacterDeadSub GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new CharacterDeadSub();
            }
            return m_instance;
        }



        public void CharacterDead(Transform character)
        {
            ObEvent event_ = new ObEvent();
            event_.obj = character;
            event_.type = ObEventType.CharacterDead;
            notify(event_);
        }
    }
}
