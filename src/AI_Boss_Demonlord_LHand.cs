/*
 * Relays the hand-smash animation event to boss_final's top smash explosion.
 */
using UnityEngine;

namespace Solvenex
{
	public class AI_Boss_Demonlord_LHand:MonoBehaviour
	{	
		public AI_Boss_DemonLord_Final boss_final;

		void Start () {
		 
		}
 
		void Update () {
		 
		}

		void EvtHandSmashCastExplosion(){
			boss_final.EvtTopSmashExplosion();
		}
	}

}
