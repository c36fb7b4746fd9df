/*
 * Lazily created shared subject that notifies observers with a payload-free GameRoundUp event.
 */
using UnityEngine;

namespace Solvenex
{
    public class GameRoundUpSub : Subject
    {
        /////////////单例
        private GameRoundUpSub() { } 

        private static GameRoundUpSub m_instance = null;

        /// <summary>
        /// One instance is created on demand and then returned every time.
        /// </summary>
        public static GameRoundUpSub GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new GameRoundUpSub();
            }
            return m_instance;
        }
        public void GameRoundUp()
        {
            ObEvent event_ = new ObEvent();
            event_.obj = null;
            event_.type = ObEventType.GameRoundUp;
            notify(event_);
        }
    }
}
