/*
 * When the parent touches a wall, finds which way the wall blocks it. The side of contact comes
 * from the angle between the two collider centers, and collideWall is broadcast with that DIR.
 */
using UnityEngine;

namespace Solvenex
{
	public class CollideWithWallDetector : MonoBehaviour
	{
		private Transform ent;

		// Use this for initialization
		void Start ()
		{
			ent = transform.parent;
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if(other.tag.Equals("wall"))
			{
				Vector3 my_pos = GetComponent<Collider2D>().bounds.center;
				Vector3 other_pos = other.bounds.center;
				Vector3 other_extents = other.bounds.extents;

				// scope.x is the angle of the wall's diagonal and scope.y is its negative. For
				// extents (2, 1) these are about ±0.46 rad. A center offset of (1, 1) gives dir
				// 0.79, which is above 0.46, so the contact is on top and DOWN is reported.
				Vector2 scope = new Vector2(Mathf.Atan(other_extents.y/other_extents.x), Mathf.Atan(other_extents.y/-other_extents.x));
				float dir = Mathf.Atan((my_pos.y-other_pos.y)/(my_pos.x-other_pos.x));

				DIR d = DIR.LEFT;
				if(my_pos.x > other_pos.x)
				{
					if(dir > scope.x)
					{
						d = DIR.DOWN;
					}
					else if(dir < scope.y)
					{
						d = DIR.UP;
					}
					else
					{
						d = DIR.LEFT;
					}
				}
				else if(my_pos.x < other_pos.x)
				{
					if(dir < scope.y)
					{
						d = DIR.DOWN;
					}
					else if(dir > scope.x)
					{
						d = DIR.UP;
					}
					else
					{
						d = DIR.RIGHT;
					}
				}
				else
				{
					if(my_pos.y > other_pos.y)
					{
						d = DIR.DOWN;
					}
					else
					{
						d = DIR.UP;
					}
				}
				ent.BroadcastMessage("collideWall", d);
			}
		}
	}
}
