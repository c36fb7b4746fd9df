/*
 * Acts only while the parent is in the run state. Hitting the shadow of a non-creature breakable
 * entity zeroes its blood and forwards this creature's damage collider to the entity's detector.
 * Hitting a wall plays a hit animation and adds knockback, camera shake and debris effects.
 */
using UnityEngine;

namespace Solvenex
{
	public class RiderShadowCollideDetector : MonoBehaviour
	{
		
		private DDSystem ddSystem;
		
		private Animator animator;
		
		private Creature my_creature;
		
		private DamageInfo damageInfo;
		
		
		// Use this for initialization
		void Start ()
		{
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			animator = transform.parent.GetComponent<Animator>();
			my_creature = transform.parent.GetComponent<Creature>();
			damageInfo = transform.parent.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
		}
		
		private void OnTriggerEnter2D(Collider2D other)
		{
			// Compares the full path of layer 0's current state, so the state must be run in Base
			// Layer.
			if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.run"))
			{
				if(other.transform.name.Equals("shadow"))
				{
					BreakableEntity entity = other.transform.parent.GetComponent<BreakableEntity>();
					if(null != entity && !entity.m_isCreature)
					{
						BreakableEntityCollideDetector detector = entity.transform.FindChild("noumenon").GetComponent<BreakableEntityCollideDetector>();
						if(null == detector)
						{
							Debug.LogWarning("other breakable entity collide detector is null :  "+entity.transform.name);
							return;
						}
						// The damage collider is enabled and then passed to the detector's
						// OnTriggerEnter2D, as if the damage object had entered it.
						entity.m_blood = 0;
						damageInfo.GetComponent<Collider2D>().enabled = true;
						detector.BroadcastMessage("OnTriggerEnter2D", damageInfo.GetComponent<Collider2D>());
						ddSystem.camCtrl.Shake();
					}
				}
				else if(other.tag.Equals("wall"))
				{
					animator.CrossFade("beAttackedA", 0.1f);
					// Knockback is 0.8 against the facing, e.g. -0.8 when getDir is 1.
					my_creature.BroadcastMessage("KnockBack", (-0.8f)*my_creature.getDir());
					ddSystem.camCtrl.Shake();
					
					GameObject beHitEffect = ddSystem.effectsMgr.getEffectByName("beHit");
					if(null != beHitEffect)
					{
						Vector3 pos = my_creature.transform.position;
						pos.x += my_creature.getDir()*0.5f;
						pos.y -= 0.05f;
						beHitEffect.transform.position = pos;
					}
					
					// Six bursts, each starting at the creature: a stone 0.8 ahead, then a running
					// effect at that point jittered up to 0.5 on x and 0.2 on y.
					for(int i=0; i<6; ++i)
					{
						Vector3 pos = my_creature.transform.position;
						GameObject stoneEffect = ddSystem.effectsMgr.getEffectByName("smallStoneEffect");
						if(null != stoneEffect)
						{
							pos.x += my_creature.getDir()*0.8f;
							stoneEffect.transform.position = pos;
							stoneEffect.GetComponent<SmallStoneEffect>().SetupStone(2.0f);
						}
						
						GameObject groundEffect = ddSystem.effectsMgr.getEffectByName("runningEffect");
						if(null != groundEffect)
						{
							pos.x += Random.Range(-0.5f, 0.5f);
							pos.y += Random.Range(-0.2f, 0.2f);
							groundEffect.transform.position = pos;
						}
					}
				}
			}
		}
	}
}
