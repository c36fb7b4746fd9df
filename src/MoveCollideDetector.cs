/*
 * Tracks the parent creature's contacts with move_collider and wall colliders. On every physics
 * step in contact, it finds the side from the center angle and broadcasts unableMoveDir. After
 * ResetPos it also pushes the creature out sideways once. A destroyed collider gets no exit
 * callback, so Update drops it and sends needResetDir itself. For a Hero parent,
 * item_onground_collider contacts set and clear FocusItemOnGround.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
	public class MoveCollideDetector : MonoBehaviour
	{
		private GameObject creature;
		/// <summary>
		/// Colliders in contact now. An entry becomes null once its object is destroyed.
		/// </summary>
		private List<Collider2D> touchEntityList = new List<Collider2D>();
		private bool isResetPos = false;

		private void Awake()
		{

		}

		// Use this for initialization
		void Start ()
		{
			creature = transform.parent.gameObject;
		}

		// Update is called once per frame
		void Update ()
		{
			int count = touchEntityList.Count;
			int indexNull = -1;
			// Only the first destroyed entry is handled each frame. Any others wait for later
			// frames.
			for (int i = 0; i < count; i++ )
			{
				if( null == touchEntityList[i] )
				{
					indexNull = i;
					break;
				}
			}
			if (-1 != indexNull)
			{
				touchEntityList.Remove(touchEntityList[indexNull]);
				creature.BroadcastMessage("needResetDir");
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
			if(!enabled)
			{return;}

			if(other.tag.Equals("move_collider") || other.tag.Equals("wall"))
			{
				touchEntityList.Add(other);
			}
		}

		private void OnTriggerStay2D(Collider2D other)
		{
			if(!enabled)
			{return;}

			// Reads the parent again when the cached reference is null.
			if (null == creature)
			{
				creature = transform.parent.gameObject;
			}

			if(other.tag.Equals("move_collider") || other.tag.Equals("wall"))
			{
				Vector3 my_pos = GetComponent<Collider2D>().bounds.center;
				Vector3 other_pos = other.bounds.center;
				Vector3 other_extents = other.bounds.extents;

				// If the center offset is steeper than the wall's diagonal, the creature is on top
				// (DOWN blocked) or below it (UP blocked). Otherwise it is at a side. Equal x goes
				// straight to the y comparison.
				Vector2 scope = new Vector2(Mathf.Atan(other_extents.y/other_extents.x), Mathf.Atan(other_extents.y/-other_extents.x));
				float dir = Mathf.Atan((my_pos.y-other_pos.y)/(my_pos.x-other_pos.x));

				DIR d = DIR.LEFT;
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

				// Set by ResetPos and cleared on the first side contact, whether or not a push
				// happens.
				if(isResetPos)
				{
					if(d == DIR.LEFT || d == DIR.RIGHT)
					{
						isResetPos = false;
						Creature creatureSc = creature.GetComponent<Creature>();
						Vector3 pos1 = creature.transform.position;
						// Pushes only when the detector center is inside the wall's half on that
						// side. Example: wall center 5, extent 1, BodySize.x 0.3 and detector at
						// 5.4 give x = 6.3.
						if (my_pos.x > other_pos.x && my_pos.x < other_pos.x + other_extents.x)
						{
							pos1.x = other_pos.x + other_extents.x + creatureSc.BodySize.x;
							creature.transform.position = pos1;
						}
						else if (my_pos.x < other_pos.x && my_pos.x > other_pos.x - other_extents.x)
						{
							pos1.x = other_pos.x - other_extents.x - creatureSc.BodySize.x;
							creature.transform.position = pos1;
						}
					}
				}
			}//touch move_collider and wall
			else if(other.tag.Equals("item_onground_collider"))
			{
				if (null == creature.GetComponent<Hero>())
				{
					return;
				}

				// Each stay step sets the focus again, so the item touched last wins.
				Item item = other.GetComponentInParent<Item>();
				Hero hero = creature.GetComponent<Hero>();
				hero.FocusItemOnGround = item;
			}
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			if(!enabled)
			{return;}

			if(other.tag.Equals("move_collider") || other.tag.Equals("wall"))
			{
				touchEntityList.Remove(other);
				creature.BroadcastMessage("needResetDir");
			}
            else if (other.tag.Equals("item_onground_collider"))
            {
				if (null == creature.GetComponent<Hero>())
				{
					return;
				}

				Hero hero = creature.GetComponent<Hero>();
				hero.FocusItemOnGround = null;
            }
		}

		public void ResetPos()
		{
			isResetPos = true;
		}
	}
}
