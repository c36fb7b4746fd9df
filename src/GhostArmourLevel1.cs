/*
 * Level-one ghost that follows its owner by moving its own position directly, faster the farther
 * behind it is. It grants an achievement when born for the local player and never picks targets.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class GhostArmourLevel1 : GhostArmourBase
    {

		public GhostArmourLevel1()
        {
		}

		protected override void Start()
        {
			base.Start();
			transform.parent = ddSystem.stageCtrl.cur_stage.props_layer;
		}

		public override void born()
        {
			base.born();
            if(null != owner && owner.isLocalPlayer)
            {
                ddSystem.achievementMgr.GainAchievement(AchievementType.Ghost_Servant);
            }
		}

        protected override void Move()
        {
            to_pos = owner.transform.localPosition;
            Vector3 relative = to_pos - transform.localPosition;
            Vector3 set_relative = relative;
            // Vertical gaps count 2.5 times, so the stop radius is narrower vertically than
            // horizontally.
            set_relative.y *= 2.5f;
            float dist = set_relative.magnitude;
            if (dist < min_dist_to_target)
            {
                return;
            }

            // Example: speed 3, dist 2.7 → 3 × (0.1 + 1.5 / 1.5) = 3.3 units per second.
            float offset = speed * (0.1f + (dist - min_dist_to_target) / 1.5f);
            relative = relative.normalized * offset * Time.deltaTime;
            set_relative = transform.localPosition;
            set_relative.x = transform.localPosition.x + relative.x;
            set_relative.y = transform.localPosition.y + relative.y;
            transform.localPosition = set_relative;
            // Opposite signs mean the ghost faces away from its owner's facing.
            if(getDir() * owner.getDir() < 0)
            {
               moveHandler.needTurn = true;
            }
        }
    }
}
