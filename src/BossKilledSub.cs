/*
 * Lazily created shared subject that sends a BossKilled event to its observers, carrying the
 * killed Monster as the event object.
 */
using UnityEngine;

namespace Solvenex
{
    public class BossKilledSub : Subject
    {
        /////////////单例
        private BossKilledSub() { } 

        private static BossKilledSub m_instance = null;

        /// <summary>
        /// The instance is created on the first call and reused afterwards, so observers added
        /// through it persist for the whole session.
        /// </summary>
        public static BossKilledSub GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new BossKilledSub();
            }
            return m_instance;
        }



        public void BossKilled(Monster m) 
        {
            ObEvent event_ = new ObEvent();
            event_.obj = m;
            event_.type = ObEventType.BossKilled;
            notify(event_);
        }
    }
}
