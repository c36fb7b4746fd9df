/*
 * Keeps the creature away from walls. While it touches a wall, this broadcasts unableMoveDir for
 * the blocked side. On a side contact where the creature faces the wall, it also sets the
 * creature's x outside the wall. Leaving a wall broadcasts needResetDir.
 */
using UnityEngine;

namespace Solvenex{
	public class MoveWallCollideDetector : MonoBehaviour
	{
		private GameObject creature;
		
		// Use this for initialization
		void Start ()
		{
			// The creature is the object that holds the attached Rigidbody2D.
			creature = GetComponent<Collider2D>().attachedRigidbody.gameObject;
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		
		private void OnTriggerStay2D(Collider2D other)
		{
			if(!enabled)
			{return;}
			
			if(other.tag.Equals("wall"))
			{
				Vector3 my_pos = GetComponent<Collider2D>().bounds.center;
				Vector3 other_pos = other.bounds.center;
				Vector3 other_extents = other.bounds.extents;
				
				Vector2 scope = new Vector2(Mathf.Atan(other_extents.y/other_extents.x), Mathf.Atan(other_extents.y/-other_extents.x));
				float dir = Mathf.Atan((my_pos.y-other_pos.y)/(my_pos.x-other_pos.x));
				
				DIR d;
				
				if(my_pos.x > other_pos.x)
				{
					if(dir > scope.x)
					{
						d = DIR.DOWN;
						creature.BroadcastMessage("unableMoveDir", DIR.DOWN);
					}
					else if(dir < scope.y)
					{
						d = DIR.UP;
						creature.BroadcastMessage("unableMoveDir", DIR.UP);
					}
					else
					{
						d = DIR.LEFT;
						creature.BroadcastMessage("unableMoveDir", DIR.LEFT);
					}
				}
				else if(my_pos.x < other_pos.x)
				{
					if(dir < scope.y)
					{
						d = DIR.DOWN;
						creature.BroadcastMessage("unableMoveDir", DIR.DOWN);
					}
					else if(dir > scope.x)
					{
						d = DIR.UP;
						creature.BroadcastMessage("unableMoveDir", DIR.UP);
					}
					else
					{
						d = DIR.RIGHT;
						creature.BroadcastMessage("unableMoveDir", DIR.RIGHT);
					}
				}
				else
				{
					if(my_pos.y > other_pos.y)
					{
						d = DIR.DOWN;
						creature.BroadcastMessage("unableMoveDir", DIR.DOWN);
					}
					else
					{
						d = DIR.UP;
						creature.BroadcastMessage("unableMoveDir", DIR.UP);
					}
				}
				
				///for move collider
				Creature creatureSc = creature.GetComponent<Creature>();
				Vector3 pos1 = creature.transform.position;
				// Pushes only when getDir points into the wall: negative for a LEFT block,
				// positive for RIGHT. UP and DOWN contacts are never pushed.
				int dir1 = creatureSc.getDir();
				
				switch(d)
				{
				case DIR.LEFT:
					if(dir1 < 0)
					{
						// Example: wall center x 5, extents.x 1, BodySize.x 0.3 gives x = 5 + 0.8
						// + 0.3 = 6.1.
						pos1.x = other_pos.x + other_extents.x*0.8f + creatureSc.BodySize.x;
						creature.transform.position = pos1;
					}
					break;
					
				case DIR.RIGHT:
					if(dir1 > 0)
					{
						pos1.x = other_pos.x - other_extents.x*0.8f - creatureSc.BodySize.x;
						creature.transform.position = pos1;
					}
					break;
				}
			}//touch wall
		}
		
		private void OnTriggerExit2D(Collider2D other)
		{
			if(!enabled)
			{return;}
			
			if(other.tag.Equals("wall"))
			{
				creature.BroadcastMessage("needResetDir");
			}
		}
	}
}
