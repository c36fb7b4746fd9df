/*
 * Lazily created shared subject that notifies observers with a CharacterBeAttacked event carrying
 * the hit's AttackInfo.
 */
using UnityEngine;

namespace Solvenex
{
    public class CharacterBeAttackedSub : Subject
    {
        /////////////单例
        private CharacterBeAttackedSub() { } 

        private static CharacterBeAttackedSub m_instance = null;

        public static CharacterBeAttackedSub GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new CharacterBeAttackedSub();
            }
            return m_instance;
        }



        public void CharacterBeAttacked(AttackInfo attackInfo)
        {
            ObEvent event_ = new ObEvent();
            event_.obj = attackInfo;
            event_.type = ObEventType.CharacterBeAttacked;
            notify(event_);
        }
    }
}
