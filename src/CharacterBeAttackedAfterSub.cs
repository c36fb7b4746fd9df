/*
 * Shared subject for the CharacterBeAttackedAfter event, which carries an AttackInfo to observers.
 */
using UnityEngine;

namespace Solvenex
{ 
    public class CharacterBeAttackedAfterSub : Subject
    {
        /////////////单例
        private CharacterBeAttackedAfterSub() { } 

        private static CharacterBeAttackedAfterSub m_instance = null;

        /// <summary>
        /// Created on first request, so observers added through any earlier call stay registered.
        /// </summary>
        public static CharacterBeAttackedAfterSub GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new CharacterBeAttackedAfterSub();
            }
            return m_instance;
        }



        public void CharacterBeAttackedAfter(AttackInfo attackInfo) 
        {
            ObEvent event_ = new ObEvent();
            event_.obj = attackInfo;
            event_.type = ObEventType.CharacterBeAttackedAfter;
            notify(event_);
        }
    }

}
