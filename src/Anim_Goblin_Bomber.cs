/*
 * Drives the bomb-carrying goblin's animation states on top of the shared monster animation logic.
 * It adds the special idle/move, mortar, throw and pick states, and reports whether the goblin is
 * in a state that holds a bomb. When the goblin is hit while holding an unthrown bomb, it asks
 * AI_Goblin_Bomber to set off the held bomb.
 */
using UnityEngine;

namespace Solvenex
{
public class Anim_Goblin_Bomber : Solvenex.MonsterAnim {



	/// <summary>
	/// Reads cur_stateInfo as last refreshed and does not refresh it. From idle_sp the first call
	/// starts the cross-fade and still returns false. Calls during the blend return false. Only
	/// once move_sp is current does it return true.
	/// </summary>
	public bool move_sp()
	{
		if(animator.IsInTransition(0))
		{
			return false;
		}
		
		if(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle_sp"))
		{
			animator.CrossFade("move_sp", 0.1f);
		}
		if(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move_sp"))
		{
			return true;
		}
		return false;

	}

	public void mortar()
	{
			animator.CrossFade("mortar", 0.1f);
	}

	public void throw_()
	{
		animator.CrossFade("throw", 0.1f);
	}

	public void pick()
	{
		animator.CrossFade("pick", 0.1f);
	}

	/// <summary>
	/// Idle_sp, move_sp, mortar and throw count as holding a bomb.
	/// </summary>
	public bool isHoldBomb()
	{

		if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle_sp"))
			||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move_sp"))
			||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.mortar"))
			||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.throw")))
		{
			return true;
		}
			
		return false;
	}
	/// <summary>
	/// After the base call, cur_stateInfo still holds the state at the moment of the hit, because
	/// the base cross-fade does not take effect until the animator next updates.
	/// </summary>
	public override void beAttackedA(int times)
	{
		base.beAttackedA(times);
		if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move_sp"))||
		    (cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle_sp")))
		{
			GetComponent<AI_Goblin_Bomber>().holdBombAndExplode();
		}else if(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.throw"))
		{
			// Only early in the throw counts as still holding the bomb; at normalizedTime 0.2 the
			// bomb explodes, at 0.5 it does not.
			if(cur_stateInfo.normalizedTime<0.35f)
			{
				GetComponent<AI_Goblin_Bomber>().holdBombAndExplode();
			}
		}
	

	}

}
}
