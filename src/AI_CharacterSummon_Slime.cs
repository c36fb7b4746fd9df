/*
 * A summoned slime's AI: it picks attack targets from the monster layer, wanders with short random
 * rests, and runs a dash attack. The dash steers vertically toward the current target and brakes
 * near the target that was locked when the attack started.
 */
namespace Solvenex {
public class AI_CharacterSummon_Slime : AI_CharacterSummon_Monster {
	/// <summary>
	/// Target captured when the attack fires. The dash brakes by its distance to this one, even if
	/// attack_target is changed mid-dash.
	/// </summary>
	private UnityEngine.Transform dashAtk_target;
	protected override void resetTarget() {
		base.resetTarget ();
		if (attack_target == null) {
			// With no target, take the monster-layer transform nearest in height within 8 units.
			// Otherwise a discovered one within 5 units may replace it, and a null result keeps
			// the current target.
			attack_target = MyAI.getLeastYDiffTransform (monster_layer, transform, 8.0f);
		}
		else {
			UnityEngine.Transform tmp_target = MyAI.getRandomTransformDiscovered (monster_layer, transform, 5.0f);
			if (tmp_target != null) {
				attack_target = tmp_target;
			}
		}
	}
	protected override void discoverTarget() {
		base.discoverTarget ();
		reset_target_time = 3.0f;
	}

	protected override void move() {
		base.move ();
		if (m_moveType == MonsterMoveType.None) {
			// Range(0,10) yields 0 to 9, so values 0 and 1 give a 20% chance of resting and 80% of
			// moving.
			int randV = UnityEngine.Random.Range (0,10);
			if (randV < 2) {
				// stop for other time
				beginRest (UnityEngine.Random.Range (0.5f, 1.0f));
			}
			else {
				// move
				beginMoveToTargetYPrefered(3.0f, 5, 1.2f);
			}
		}
		// Checked after the choice above, so being blocked always overrides a rest or move begun
		// this frame.
		if (monster.moveHandler.isBlock()) {
			beginBlockMove (2.0f);
		}
	}

	protected override void attack() {
		base.attack ();
		if (doAttack) {
			if (anim.isCanAtk()) {
                
				// Being blocked allows the attack at any distance.
				if (dist_2_target < monster.AttackDis || monster.moveHandler.isBlock()) {
					// do attack
					doAttack = false;
					anim.attack0 ();
					turnToTarget ();

					dashAtk_target = attack_target;
				}
			}
		}

		if (monster.isDashFont) {
			UnityEngine.Vector2 tmp = UnityEngine.Vector2.zero;
			tmp.x = monster.getDir ();
			// Horizontal dash follows facing, while vertical follows the target's height
			// difference, e.g. target 1.5 above gives y = 1.5.
			tmp.y = attack_target.position.y - transform.position.y;
			monster.dash_dir = tmp;

			float dis_2_atkTarget = MyMath.Distance (transform.position, dashAtk_target.transform.position);
			float stopDis = 0.8f;
			if (dis_2_atkTarget < stopDis) {
				monster.dashFront_speed = 0.0f;
			}
		}
	}

	#region UNET_ZONE
	void UNetVersion() {}
    #endregion
}
}
