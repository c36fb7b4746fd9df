/*
 * Enlarges this box collider by 0.2 on each axis when an eBody_collider or mBody_collider enters,
 * and restores its Start size on exit. The size is set from oldSize, so repeated entries never
 * stack.
 */
using UnityEngine;

namespace Solvenex
{
	public class ColliderBiggerDetector : MonoBehaviour
	{
		Vector2 oldSize;
		BoxCollider2D boxCollider;

		// Use this for initialization
		void Start ()
		{
			boxCollider = GetComponent<BoxCollider2D>();
			oldSize = boxCollider.size;
		}   

		private void OnTriggerEnter2D(Collider2D other)
		{
			if(other.tag.Equals("eBody_collider") || other.tag.Equals("mBody_collider"))
			{
				boxCollider.size = oldSize + new Vector2(0.2f, 0.2f);
			}
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			if(other.tag.Equals("eBody_collider") || other.tag.Equals("mBody_collider"))
			{
				boxCollider.size = oldSize;
			}
		}
	}
}
