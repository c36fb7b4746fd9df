/*
 * Slows the creature while active, cutting the movement factor by 0.3 and dividing the animation
 * factor by 1.3. Each tick only flashes the freezing colour and deals no damage. debuffOver
 * reverses both changes once the animator has been found. A local hero also records an
 * achievement.
 */
using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// Debuff 冰冻
	/// </summary>
    public class DebuffFreezing : Debuff
    {
        private Animator animator;

	    protected override void Start()
	    {
	        base.Start();

	        debuff_type = DebuffType.Freezing;
	    }

	    protected override void Update()
        {
            base.Update();
        }

		private float beFreezing_animSpeedSlow = 1.3f;
        private float freezing_factor = 0.3f;
        protected override void init()
        {
			base.init();

			// Skips the slow while unattached, because base.init has also returned early then.
			// With factors of 1, movement becomes 0.7 and animation about 0.77.
			if (transform.parent == null || transform.parent.parent == null)
			{
				return;
			}
		
			animator = creature.GetComponent<Animator>();
            
            creature.moveSpeed_factor -= freezing_factor;
			creature.anim_speed_factor /= beFreezing_animSpeedSlow;

		    if (creature != null && creature.isLocalPlayer && creature is Hero)
		    {
                ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Give_Me_A_Coat, 1);
		    }
        }

	    /// <summary>
	    /// Fetches the creature ahead of init, so it requires the two-level parent to exist
	    /// already.
	    /// </summary>
	    public override void PreInit()
	    {
	        base.PreInit();

            creature = transform.parent.parent.GetComponent<Creature>();
	    }

	    public override void debuffOver()
        {
			if(isOver)
			{
				return;
			}
			
			if (needInit)
			{
				return;
			}

            base.debuffOver();

			// animator is set in the same init step that applies the slow, so it serves as the
			// sign that there is something to undo.
			if(null != animator)
			{
				creature.anim_speed_factor *= beFreezing_animSpeedSlow;
                creature.moveSpeed_factor += freezing_factor;
			}
        }

        public override void takeEffect()
        {
            base.takeEffect();
            
			if(creature.isAlive)
			{
                if (creature.GetIsCanBeAttacked())
				{
				    ddSystem.beAttackedColorSys.ctrlBeAttackedColor(creature.transform, ddSystem.beAttackedColorSys.freezingColor, ddSystem.beAttackedColorSys.freezingColor_duration);
				}	
			}
        }
    }
}
