/*
 * Spider base class whose move and attack only defer to the inherited behaviour.
 */
using UnityEngine;

namespace Solvenex {
	public class AI_Spider : MonsterAI {
		protected override void move() {
			base.move ();
		}
		
		protected override void attack() {
			base.attack();
		}
	}
}
