using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Solvenex
{
    /// <summary>
    /// Chases the nearest hero along the grid path MyAStarPathFind finds around the marked colliders,
    /// found again each second.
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
            beginFindPath(1f);
        }

        protected override void attack()
        {
            base.attack();
        }
    }
}
