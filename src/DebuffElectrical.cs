/*
 * Stuns the creature while active: movement factor goes to 0 and animation runs 1.5 times faster.
 * Each tick replays the beAttackedA hit animation unless the creature has fallen down, and a fall
 * ends the debuff early. PreInit sizes and places the particle effect to the creature's body.
 * debuffOver restores both factors.
 */
using UnityEngine;

namespace Solvenex
{
	public class DebuffElectrical : Debuff
	{
		private Animator creature_animator;
		
		private float beElectric_animSpeedUp = 1.5f;
		public ParticleSystem particle_sys;


		protected override void Start()
		{
			base.Start();
			
			debuff_type = DebuffType.Electrical;
		}

		protected override void init()
		{
			base.init();

			// The factors change only once init has attached. debuffOver divides the animation
			// factor by the same 1.5 to undo it.
			if(!isOver && !needInit)
			{
                creature.moveSpeed_factor = 0;
				creature.anim_speed_factor *= beElectric_animSpeedUp;
			}
		}

		public override void PreInit()
		{
			base.PreInit();
			
			creature = transform.parent.parent.GetComponent<Creature>();
			creature_animator = creature.GetComponent<Animator>();

			// Reset Particle System property value
			Vector3 creatureBodySize = creature.BodySize;
			// The extent grows with body area and is capped at 1.5. A 2 by 1.5 body gives 1 + (3 -
			// 1) / 2.5 = 1.8, clamped to 1.5.
			float extent_size = 1 + (creatureBodySize.x * creatureBodySize.y - 1) / 2.5f;
			if(extent_size > 1.5f)
			{
				extent_size = 1.5f;
			}
			// Truncation gives 0 for any extent from 0 up to the 1.5 cap, so the rate works out to
			// 10 for those sizes.
			int emission_rateOverTime = 10 + ((int)(extent_size - 1)) * 8;

			// change start_size 
			particle_sys.startSize = extent_size;
			// change emission_rateOverTime
			ParticleSystem.EmissionModule emission = particle_sys.emission;
			emission.rate = emission_rateOverTime;
			// change position
			Vector3 particleSys_localPosition = particle_sys.transform.localPosition;
			// Lifts the effect to half the body height so it sits mid-body.
			particleSys_localPosition.y = (creatureBodySize.y) / 2 ;
			particle_sys.transform.localPosition = particleSys_localPosition;
		}
		
		public override void debuffOver()
		{
			// These guards have to run before the base call. The base sets isOver, and repeating
			// the restore would divide the animation factor again.
			if(isOver)
			{
				return;
			}
		
			if (needInit)
			{
				return;
			}

			base.debuffOver();

			if(null != creature)
			{
				creature.moveSpeed_factor = 1;
				creature.anim_speed_factor /= beElectric_animSpeedUp;
			}
		}
		
		protected override void Update()
		{
			// Reads creature before base.Update's init, so it relies on creature already being set
			// by PreInit.
			if(creature.IsFellDown && !isOver)
			{
				debuffOver();
			}

			base.Update();
		}
		
		public override void takeEffect()
		{
			base.takeEffect();
			
			if(creature.isAlive && !creature.IsFellDown)
			{
				creature_animator.CrossFade("beAttackedA", 0.1f);
			}
		}
    }
}
