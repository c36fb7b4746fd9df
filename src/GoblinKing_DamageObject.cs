/*
 * Axe hitbox that is live only while the tank animator is in its move state. On trigger contact it
 * breaks breakable entities, kills monsters, and for living heroes notifies boss_ai and records
 * the hero's animator. Each frame it scans the recorded heroes: during the first quarter of their
 * fall or die animation it moves the shared hero_collide_break_ent collider onto them and enables
 * it, and after that point it disables the collider and drops one hero from the list.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex
{
	public class GoblinKing_DamageObject : MonoBehaviour {

		public GoblinKing_AI boss_ai;
		public Animator boss_tank_animator;
		public BoxCollider2D hero_collide_break_ent;

		private BoxCollider2D damage_box;
		private List<Animator> knock_down_hero;

		// Use this for initialization
		void Start () {
			// The box starts disabled so nothing is hit before Update sees the move state; boss_ai
			// must already be assigned because its tank_axe_damage is read here.
			damage_box = this.GetComponent<BoxCollider2D>();
			damage_box.enabled = false;
			DamageInfo damageInfo = this.GetComponent<DamageInfo>();
			damageInfo.damage = boss_ai.tank_axe_damage;
			damageInfo.hard_value = 1000;
			damageInfo.damage_width = 100.0f;
			knock_down_hero = new List<Animator>();
		}
		
		// Update is called once per frame
		void Update () {         
			AnimatorStateInfo stateInfo = this.boss_tank_animator.GetCurrentAnimatorStateInfo(0);//Animator类,得到Animator控制器的当前状态信息
          
            if (stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
            {
                damage_box.enabled = true;
            }
            else
            {
                damage_box.enabled = false;
            }

			// temp_animator keeps only the last hero found past the 0.25 mark, so at most one hero
			// leaves the list per frame.
			Animator temp_animator = null;
			// protecting_hero stops a later, finished hero from switching the collider back off in
			// the same frame an earlier hero still needs it.
			bool protecting_hero = false;
			for (int i=0; i<knock_down_hero.Count; i++)    //击倒英雄的list处理
			{
				Animator anim = knock_down_hero[i];
				if (null == anim) continue;
				AnimatorStateInfo state_info = anim.GetCurrentAnimatorStateInfo(0);
				if (state_info.fullPathHash == Animator.StringToHash("Base Layer.fellDown") || state_info.fullPathHash == Animator.StringToHash("Base Layer.die")) 
				{
					float delay_point = state_info.normalizedTime ;
					if (delay_point < 0.25f)  //当倒地后的0.25时间内，movehand的speed还是基数为0的话，地图自动卷动会在将hero卷进地底，所以立即给英雄添加一碰撞盒子，一帧后销毁。能将hero towards -右 带到安全位置。
					{
						hero_collide_break_ent.transform.position = anim.transform.localPosition;
						hero_collide_break_ent.enabled = true;
						protecting_hero = true;
					}
					else 
					{
						if (!protecting_hero) hero_collide_break_ent.enabled = false;
						temp_animator = anim;
					}
				}
			}
			// When no hero finished this frame, temp_animator is null and Remove only drops a null
			// entry if the list holds one.
			knock_down_hero.Remove(temp_animator);
		}


		private void OnTriggerEnter2D(Collider2D other)
		{
			// Every later branch calls GetComponent on attachedRigidbody, so colliders without a
			// rigidbody are ignored here.
			if(other.attachedRigidbody == null)
			{
				return;
			}

			//连锁破坏
			if (other.attachedRigidbody.GetComponent<BreakableEntity>() != null)
			{
				BreakableEntity breakable_ent = other.attachedRigidbody.GetComponent<BreakableEntity>();
				// The int overload of Random.Range excludes its upper bound, so the second
				// argument is 3 to 7.
				breakable_ent.Break(-1, Random.Range(3,8));
			}

			//杀死怪物
			if (other.tag.Equals("eBody_collider") && other.attachedRigidbody != null && other.attachedRigidbody.GetComponent<Monster>() != null)
			{
				other.attachedRigidbody.GetComponent<Monster>().die();
			}


			if (other.tag.Equals("mBody_collider")) 
			{
				Hero hero_ent = other.attachedRigidbody.GetComponent<Hero>();
				if(hero_ent != null && hero_ent.isAlive)
				{
					boss_ai.axeCollideHero();
					Animator anim = other.attachedRigidbody.GetComponent<Animator>();

					// A hero can touch through both its body and its shadow collider; the Contains
					// check keeps a single entry per animator.
					if(!knock_down_hero.Contains(anim))
					{
						knock_down_hero.Add(anim);
					}
				}
			}
			
			else if(other.tag.Equals("hero_shadow"))
			{
				Hero hero_ent = other.attachedRigidbody.GetComponent<Hero>();
				if(hero_ent != null && hero_ent.isAlive)
				{
					boss_ai.axeCollideHero();
					Animator anim = other.attachedRigidbody.GetComponent<Animator>();
					
					if(!knock_down_hero.Contains(anim))
					{
						knock_down_hero.Add(anim);
					}
				}
			}
		}
	}
}
