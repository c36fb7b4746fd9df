/*
 * Shared subject that reports a finished action: the event object is the hero's network id and
 * value_str holds the action name.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class CharacterDoActionEndSub : Subject
    {
        /////////////单例
        private CharacterDoActionEndSub() { } 

        private static CharacterDoActionEndSub m_instance = null;

        public static CharacterDoActionEndSub GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new CharacterDoActionEndSub();
            }
            return m_instance;
        }



        public void DoActionEnd(NetworkInstanceId hero_Id, string action_name)
        {
            ObEvent event_ = new ObEvent();
            event_.type = ObEventType.CharacterDoActionEnd;
            // NetworkInstanceId is a value type, so it is boxed here and observers must unbox it
            // as NetworkInstanceId.
            event_.obj = hero_Id;
            event_.value_str = action_name; 
            notify(event_);
        }
    }
}
