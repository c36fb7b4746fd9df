/*
 * Mirrors the animator's base-layer state into currentState and offers gated animation triggers.
 * Start maps full-path hashes of the named states to DiggeState values. Update refreshes
 * currentState on each frame and overrides it with Transition while the animator is blending. Each
 * trigger cross-fades only from the states it allows, so the AI can call triggers every frame
 * without restarting clips.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex {
	public class GiantDiggeMonAnim : MonsterAnim {

		public enum DiggeState {  
			Idle = 0,
			Move = 1,
			Die = 2,
			BeAttacked = 3,

			Discover = 4,
			Scratch = 5,
			DizzyAfterRolling = 6,
			Tackle = 7,

			ChangeAction = 8,
			Rolling = 9,
			Dig = 10,
			MoveUnderground= 11,

			/// <summary>
			/// This state is not in the hash map; only Update assigns it, while layer 0 is
			/// blending.
			/// </summary>
			Transition = 12, //in Transition
		}

		/// <summary>
		/// Kept out of Unity serialization because it is recomputed on every frame.
		/// </summary>
		[System.NonSerialized]
		public DiggeState currentState;
		private Dictionary<int, DiggeState> diggeStates;

		public GiantDiggeMonAnim()
		{

		}
		// Use this for initialization
		protected override void Start ()
		{
			base.Start ();

			diggeStates = new Dictionary<int, DiggeState> ();
			diggeStates.Add (Animator.StringToHash ("Base Layer.idle"), DiggeState.Idle);
			diggeStates.Add (Animator.StringToHash ("Base Layer.move"), DiggeState.Move);
			diggeStates.Add (Animator.StringToHash ("Base Layer.die"), DiggeState.Die);
			diggeStates.Add (Animator.StringToHash ("Base Layer.discover"), DiggeState.Discover);
			diggeStates.Add (Animator.StringToHash ("Base Layer.beAttacked"), DiggeState.BeAttacked);
			diggeStates.Add (Animator.StringToHash ("Base Layer.scratch"), DiggeState.Scratch);
			diggeStates.Add (Animator.StringToHash ("Base Layer.dizzyAfterRolling"), DiggeState.DizzyAfterRolling);
			diggeStates.Add (Animator.StringToHash ("Base Layer.tackle"), DiggeState.Tackle);
			diggeStates.Add (Animator.StringToHash ("Base Layer.changeAction"), DiggeState.ChangeAction);
			diggeStates.Add (Animator.StringToHash ("Base Layer.rolling"), DiggeState.Rolling);
			diggeStates.Add (Animator.StringToHash ("Base Layer.dig"), DiggeState.Dig);
			diggeStates.Add (Animator.StringToHash ("Base Layer.moveUnderground"), DiggeState.MoveUnderground);
		}
		

		void Update()
		{
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo (0);
			// The dictionary indexer throws for an unknown hash, so every base-layer state the
			// animator can enter must be registered in Start.
			currentState = diggeStates [stateInfo.fullPathHash];
			if (animator.IsInTransition(0)) {
				currentState = DiggeState.Transition;
			}

		}

		public void scratch() {

			if (animator.IsInTransition (0)) {
				return;
			}

			if (currentState == DiggeState.Idle 
				|| currentState == DiggeState.Move) 
			{

				// Besides the short cross-fade, the monster is told through CallRpcDoAttack which
				// attack started.
				animator.CrossFade ("scratch", 0.03f);
				monster.CallRpcDoAttack ("scratch");

			}
		}

		public void changeAction() {
			
			if (animator.IsInTransition (0)) {
				return;
			}

			if (currentState == DiggeState.Idle 
				|| currentState == DiggeState.Move)
			{
				animator.CrossFade ("changeAction", 0.1f);

			} 
		}

		public void dig() {
			
			if (animator.IsInTransition (0)) {
				return;
			}

			if (currentState == DiggeState.Idle 
				|| currentState == DiggeState.Move)
			{
				animator.CrossFade ("dig", 0.1f);

			} 
		}

		/// <summary>
		/// There is no transition check here, but during a blend currentState is Transition, so the
		/// call waits until Rolling is settled.
		/// </summary>
		public void dizzyAfterRolling() {
			if (currentState == DiggeState.Rolling) {
				animator.CrossFade ("dizzyAfterRolling", 0.1f);
			}
		}

		public void tackle() {
			if (currentState == DiggeState.MoveUnderground) {
				animator.CrossFade ("tackle", 0.1f);
			}
		}

		/// <summary>
		/// Hit reactions only interrupt Idle, Move or Scratch, so rolling, digging and tackling
		/// continue when the monster is hit.
		/// </summary>
		public override void beAttackedA(int times) 
		{
			if (currentState == DiggeState.Idle 
				|| currentState == DiggeState.Move
				|| currentState == DiggeState.Scratch) 
			{

				animator.CrossFade ("beAttacked", 0.03f);
			}
		}

	}
}
