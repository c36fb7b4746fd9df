/*
 * Lazily created shared subject that raises a MonsterKilled event carrying the MonsterValue of the
 * killed enemy.
 */
using UnityEngine;
namespace Solvenex
{
    public class EnemyKilledSub : Subject
    {
        private static EnemyKilledSub enemyKilledSub;
        /////////////单例
        private EnemyKilledSub() { } //将构造函数设置为私有，这样才会只有一个实例

        /// <summary>
        /// Named differently from the other subjects' GetInstance, but it works the same way:
        /// created on first call, then reused.
        /// </summary>
        public static EnemyKilledSub getSingleton()
        {
            if (enemyKilledSub == null)
            {
                enemyKilledSub = new EnemyKilledSub();
            }

            return enemyKilledSub;
        }

        public void monsterKilled(MonsterValue mv)
        { 
            ObEvent event_ = new ObEvent();
            event_.obj = mv;
            event_.type = ObEventType.MonsterKilled;
            notify(event_);
        }
    }
}
