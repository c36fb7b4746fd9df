/*
 * Shared subject that broadcasts a GameLanguageChange event with no payload, so observers refresh
 * their text.
 */
using UnityEngine;

namespace Solvenex
{
    public class GameLanguageChangeSub : Subject
    {
        /////////////单例
        private GameLanguageChangeSub() { }

        private static GameLanguageChangeSub m_instance = null;

        /// <summary>
        /// Created on first call; every later call returns that same instance and its observer
        /// list.
        /// </summary>
        public static GameLanguageChangeSub GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new GameLanguageChangeSub();
            }
            return m_instance;
        }

        public void GameLanuageChange()
        {
            ObEvent event_ = new ObEvent();
            event_.type = ObEventType.GameLanguageChange;
            notify(event_);
        }
    }
}
