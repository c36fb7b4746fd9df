/*
 * Shared subject that announces a character attack: CharacterAttack wraps an AttackInfo in a
 * CharacterAttack event and notifies every registered observer.
 */
using UnityEngine;

namespace Solvenex
{ 
    public class CharacterAttackSub : Subject
    {
        /////////////单例
        private CharacterAttackSub() { } 

        private static CharacterAttackSub m_instance = null;

        public static CharacterAttackSub GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new CharacterAttackSub();
            }
            return m_instance;
        }



        public void CharacterAttack(AttackInfo attackInfo)
        {
            ObEvent event_ = new ObEvent();
            event_.obj = attackInfo;
            event_.type = ObEventType.CharacterAttack;
            notify(event_);
        }
    }






    /// <summary>
    /// Plain data holder for one hit, shared by the attack and be-attacked subjects; observers read
    /// it back from the event object.
    /// </summary>
    public class AttackInfo
    {
        public int damage;
        public bool isCritial;
        public Transform attacker;
        public Transform injurer;
        public DIR attack_dir;
    }
}
