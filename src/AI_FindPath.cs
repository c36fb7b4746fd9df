using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    /// <summary>
    /// Chases the nearest hero using only the base movement and attack.
    /// </summary>
    public class AI_FindPath : MonsterAI
    {
        public AI_FindPath()
            :base()
        {

        }

        protected override void resetTarget()
        {
            base.resetTarget();

            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 10);
            }
            else
            {
                // Always re-picks the nearest hero, 10 units to acquire and 12 to keep.
                attack_target = MyAI.getNearestTransform(hero_layer.transform, this.transform, 12);
            }
        }

        protected override void move()
        {
            base.move();
        }

        protected override void attack()
        {
            base.attack();
        }
    }
}
