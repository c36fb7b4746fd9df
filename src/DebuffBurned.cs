/*
 * Burns the creature: each tick deals the flat damage_value as a debuff hit, pushes it slightly
 * opposite its facing, and flashes the burned colour while the creature can be attacked.
 * Hero-attributed damage never kills the hero.
 */
using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// 烧伤 负面状态
	/// </summary>
    public class DebuffBurned : Debuff
    {
        protected override void Start()
        {
            base.Start();

            // Set after base.Start, which still comes before the first Update, so init copies
            // Burned into debuffInfo.
            debuff_type = DebuffType.Burned;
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

            // Records the achievement only for the local player's hero, once init has attached the
            // debuff.
            if (!needInit && creature != null && creature.isLocalPlayer && creature is Hero)
            {
                ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Too_Darn_Hot, 1);
            }
        }

		public override void takeEffect()
        {
            base.takeEffect();

			if (creature.isAlive)
			{
                DebufferTrigger();
				// A hero never dies of burns. If damage_value is at least current HP, for example
				// 10 damage against 10 HP, the debuff ends instead of hitting.
				if (creature is Hero && damage_value >= creature.propertiesInspector.CurrentHp)
				{
					debuffOver();
					return;
				}

				creature.BeAttackedByDebuff(damage_value, debuff_type);
				creature.HardValueHandle(0, 0f, new Vector3((-creature.getDir()), 0, 0), 0.2f, 10);

				if (creature.GetIsCanBeAttacked())
				{
				    ddSystem.beAttackedColorSys.ctrlBeAttackedColor(creature.transform, ddSystem.beAttackedColorSys.burnedColor, ddSystem.beAttackedColorSys.burnedColor_duration);
				}
			}

        }
    }
}
