using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// Sets the hero's FocusLockedGate while the hero's shadow is inside this trigger; the Gate is
	/// read from the parent.
	/// </summary>
	public class GateLockedDetector : MonoBehaviour
	{
		private Gate gate;
		
		// Use this for initialization
		void Start ()
		{
			gate = transform.parent.GetComponent<Gate>();
		}
		
		private void OnTriggerEnter2D(Collider2D other)
		{
			///the touched entity must be hero
			if(!other.tag.Equals("hero_shadow"))return;
			
			Hero hero = other.attachedRigidbody.GetComponent<Hero>();
			hero.FocusLockedGate = gate;
		}
		
		private void OnTriggerExit2D(Collider2D other)
		{
			///the touched entity must be hero
			if(!other.tag.Equals("hero_shadow"))return;
		
			Hero hero = other.attachedRigidbody.GetComponent<Hero>();
			// Clears the focus unconditionally, even if another gate's trigger set it since.
			hero.FocusLockedGate = null;
		}
	}
}
