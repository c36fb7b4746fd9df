/*
 * Each frame, moves this object to a gold-chest spot chosen relative to a moving boss. It walks
 * the candidate spots from nearest to farthest and takes the first whose height-weighted distance
 * from the boss exceeds chest_min_away_boss_dist. If none qualifies, the last spot examined, the
 * farthest, is used; with no boss set, nothing moves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex
{
    public class Boss_GoldChestPosition : MonoBehaviour
    {
        public Transform boss;
        public List<Transform> goldChestPos_list;
        public float chest_min_away_boss_dist;

        private List<Transform> temp_goldChestPos_list;

        // Use this for initialization
        void Start()
        {
            temp_goldChestPos_list = new List<Transform>();
        }

        // Update is called once per frame
        void Update()
        {
            if (boss == null)
            {
                return;
            }

            // The copy is rebuilt every frame, so removals never touch goldChestPos_list.
            temp_goldChestPos_list.Clear();
            for (int i = 0; i < goldChestPos_list.Count; ++i)
            {
                temp_goldChestPos_list.Add(goldChestPos_list[i]);
            }

            Transform target_pos = null;
            while (temp_goldChestPos_list.Count > 0)
            {
                float min_dist = float.MaxValue;
                for (int i = 0; i < temp_goldChestPos_list.Count; ++i)
                {
                    float dist = MyMath.Distance(temp_goldChestPos_list[i].position, this.boss.position);

                    if (dist < min_dist)
                    {
                        min_dist = dist;
                        target_pos = temp_goldChestPos_list[i];
                    }
                }

                // Weighted distance is sqrt(dx² + 0.4·dy²), so vertical gaps count less than
                // horizontal ones: dx 3 and dy 2 give sqrt(10.6) ≈ 3.26.
                float cur_dist = Mathf.Pow((target_pos.position.x - boss.position.x) * (target_pos.position.x - boss.position.x) + (target_pos.position.y - boss.position.y) * (target_pos.position.y - boss.position.y) * 0.4f, 0.5f);
                if (cur_dist > this.chest_min_away_boss_dist)
                {
                    break;
                }

                // target_pos is not cleared on removal, so when the list empties it still holds
                // the farthest spot.
                temp_goldChestPos_list.Remove(target_pos);
            }

            // target_pos is null only when goldChestPos_list is empty, and the position is then
            // left unchanged.
            if (target_pos != null)
            {
                transform.position = target_pos.transform.position;
            }
        }
    }
}
