/*
 * Lets the local hero focus this scene item. While a living local Hero stays in contact and the
 * item can be interacted with, the item becomes FocusSceneItem unless another item holds it. On
 * exit the focus is cleared if it is this item.
 */
using UnityEngine;

namespace Solvenex
{
	public class SceneItemCollideDetector : MonoBehaviour
	{
		private SceneItem item;
		
		// Use this for initialization
		void Start ()
		{
			item = transform.parent.GetComponent<SceneItem>();
		}
		
		private void OnTriggerEnter2D(Collider2D other)
		{
		}
		
		private void OnTriggerStay2D(Collider2D other)
		{
			if(null == item)
			{return;}
			
			// Checked on every stay step, so an item that becomes interactive while the hero is
			// inside it gets focus without a new entry.
			if(!item.IsCanInteraction())
			{
				return;
			}
			
			///the touched entity must be hero
			if(!other.tag.Equals("hero_shadow"))return;
			
			if(null == other.attachedRigidbody)return;
			Hero hero = other.attachedRigidbody.GetComponent<Hero>();
			if(null == hero)
			{return;}
			
			if(!hero.isAlive)return;
			if(!hero.isLocalPlayer)
			{return;}
			
			///already have focus
			if(null != hero.FocusSceneItem)
			{return;}
			
			hero.FocusSceneItem = item;
		}
		
		private void OnTriggerExit2D(Collider2D other)
		{
			///the touched entity must be hero
			if(!other.tag.Equals("hero_shadow"))return;
			
			if(null == other.attachedRigidbody)return;
			Hero hero = other.attachedRigidbody.GetComponent<Hero>();
			if(null == hero)
			{return;}
			
			if(!hero.isLocalPlayer)
			{return;}
			
			if(null == hero.FocusSceneItem || hero.FocusSceneItem == item)
			{hero.FocusSceneItem = null;}
		}
	}
}
