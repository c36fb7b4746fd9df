/*
 * Declares the named actions of an InControl PlayerActionSet: fifteen general actions plus fifteen
 * matching ones prefixed KeyBoard_, each registered by CreatePlayerAction in the constructor. No
 * bindings are added here, so every action stays unbound until other code binds it. Any lookup by
 * name must match these strings exactly.
 */
using InControl;
using UnityEngine;
namespace Solvenex
{
	public class PlayerActions : PlayerActionSet  
	{
		public PlayerActions()
		{
			CreatePlayerAction("Up");
			CreatePlayerAction("Down");
			CreatePlayerAction("Left");
			CreatePlayerAction("Right");
			CreatePlayerAction("Attack");
			CreatePlayerAction("SP_ATK");
			CreatePlayerAction("Jump");
			CreatePlayerAction("Skill");
			CreatePlayerAction("UseItem");
			CreatePlayerAction("DiscardItem");
			CreatePlayerAction("NextItem");
			CreatePlayerAction("PreItem");
			CreatePlayerAction("PickUp");
			CreatePlayerAction("TAB");
			CreatePlayerAction("EXIT");

			// This group mirrors the first one to one, giving keyboard input its own action of
			// each kind.
			CreatePlayerAction("KeyBoard_Up");
			CreatePlayerAction("KeyBoard_Down");
			CreatePlayerAction("KeyBoard_Left");
			CreatePlayerAction("KeyBoard_Right");
			CreatePlayerAction("KeyBoard_Attack");
			CreatePlayerAction("KeyBoard_SP_ATK");
			CreatePlayerAction("KeyBoard_Jump");
			CreatePlayerAction("KeyBoard_Skill");
			CreatePlayerAction("KeyBoard_UseItem");
			CreatePlayerAction("KeyBoard_DiscardItem");
			CreatePlayerAction("KeyBoard_NextItem");
			CreatePlayerAction("KeyBoard_PreItem");
			CreatePlayerAction("KeyBoard_PickUp");
			CreatePlayerAction("KeyBoard_TAB");
			CreatePlayerAction("KeyBoard_EXIT");
		}
	}
}
