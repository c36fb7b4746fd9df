/*
 * Poisons the creature: each tick deals 2 percent of max HP plus one, ignoring damage_value, with
 * a slight pushback and a poison colour flash. Hero-attributed damage never kills the hero.
 */
using UnityEngine;

namespace Solvenex
{
    public class DebuffPoinsoned : Debuff
    {

        protected override void Start()
        {
            base.Start();
            debuff_type = DebuffType.Poisoned;
        }

        protected override void Update()
        {
            base.Update();
        }

        public override void debuffOver()
        {
            base.debuffOver();
        }

        protected override void init()
        {
            base.init();

            // The achievement is recorded only after init has attached the debuff to the local
            // player's hero.
            if (!needInit && creature != null && creature.isLocalPlayer && creature is Hero)
            {
                ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Poisonous, 1);
            }
        }


        public override void takeEffect()
        {
            base.takeEffect();
            
			if (creature.isAlive)
			{
                DebufferTrigger();
                // With maxHp 500 this is 10 + 1 = 11. With maxHp 30 it is 0.6 + 1 = 1.6, truncated
                // to 1.
                int poinsonedHurt = (int)(creature.propertiesInspector.maxHp * 0.02f + 1);
				// A hero is spared the lethal tick: once the poison damage would reach current HP,
				// the debuff ends instead.
				if (creature is Hero && poinsonedHurt >= creature.propertiesInspector.CurrentHp)
				{
					debuffOver();
					return;
				}

				creature.BeAttackedByDebuff(poinsonedHurt, debuff_type);
				creature.HardValueHandle(0, 0f, new Vector3((-creature.getDir()), 0, 0), 0.2f, 10);

				if (creature.GetIsCanBeAttacked())
				{
					ddSystem.beAttackedColorSys.ctrlBeAttackedColor(creature.transform, ddSystem.beAttackedColorSys.poinsonedColor, ddSystem.beAttackedColorSys.poinsonedColor_duration);
				}
			}
        }
    }

}
