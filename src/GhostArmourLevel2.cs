/*
 * Level-two ghost with stats derived from its owner. It chases the nearest monster within 8 units
 * of the owner, or the owner when there is none, by feeding offsets to moveHandler. Each effective
 * stage change recomputes its max HP and defence. It then heals the ghost if alive, or revives it
 * with hp_add_percent of max HP.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class GhostArmourLevel2 : GhostArmourBase
    {
		public int hp_percent_of_character = 50;
		public int defence_percent_of_owner = 50;
		public int hp_add_percent = 30;

		public GhostArmourLevel2()
        {
		}

		protected override void Start()
        {
			base.Start();
			transform.parent = ddSystem.stageCtrl.cur_stage.hero_layer;
		}

		public override void born()
        {
			base.born();
			// Integer percentages: an owner maxHp of 250 at 50 gives 125.
			propertiesInspector.maxHp = hp_percent_of_character * owner.propertiesInspector.maxHp / 100;
			propertiesInspector.defence = defence_percent_of_owner * owner.propertiesInspector.defence / 100;
			propertiesInspector.CurrentHp = propertiesInspector.maxHp;
		}

		protected override void Move()
        {
			if(null == target)
            {
				to_pos = owner.transform.localPosition;
			}
            else
            {
				to_pos = target.transform.localPosition;
			}
			MoveAroundToTarget();
		}

		void MoveAroundToTarget()
        {
            Vector3 relative = to_pos - transform.localPosition;
            Vector3 set_relative = relative;
            set_relative.y *= 2.5f;
            float dist = set_relative.magnitude;
            if (dist < min_dist_to_target)
            {
                return;
            }

            // Example: speed 3, dist 6.2 → 0.1 + 5 / 2.5 = 2.1, capped to 1.7 → 5.1.
            float offset = speed * Mathf.Min(0.1f + (dist - min_dist_to_target) / 2.5f, 1.7f);
            relative = relative.normalized * offset;
            moveHandler.offset_x = relative.x;
            moveHandler.offset_y = relative.y;

            // Turns when the ghost is about to move against its current facing.
            if (getDir() * relative.x < 0)
            {
                moveHandler.needTurn = true;
            }
        }

		protected override void ResetTarget()
        {
			// Searches within 8 units of the owner, not of the ghost.
			target = MyAI.getNearestTransform(monster_layer, owner.transform, 8f);
		}

		protected override void NewStage()
        {
			base.NewStage();
			propertiesInspector.maxHp = hp_percent_of_character * owner.propertiesInspector.maxHp / 100;
			propertiesInspector.defence = defence_percent_of_owner * owner.propertiesInspector.defence / 100;
			if (isAlive)
            {
				// Heal is added on top of current HP.
				propertiesInspector.CurrentHp += Mathf.CeilToInt(propertiesInspector.maxHp * hp_add_percent / 100);
			}
            else
            { //重生
				// base.NewStage already replayed born while this flag was still false.
				NetworkisAlive = true;
				propertiesInspector.CurrentHp = Mathf.CeilToInt(propertiesInspector.maxHp * hp_add_percent / 100);
			}
		}
    }
}
