/*
 * Works like a harmful potion with a seeded resist roll. When the roll fails, it sets a 4-second
 * tick interval and runs the base drink. Each tick plays the owner's hit animation. ShowEffect
 * spawns the effect 0.2 seconds later at the owner's position and grants an achievement to a local
 * owner. StopEffect is overridden with an empty body, so the base stop logic never runs for this
 * potion.
 */
using System.Collections;
using UnityEngine;

namespace Solvenex
{
    public class FartMachine : Potion
    {
        protected override void DrinkPotion(int seed)
        {
            int old_seed = Random.seed;
            Random.seed = seed;
            int value = Random.Range(0, 100);
            // The global seed is restored, so the roll leaves other random draws alone. Values 0
            // to 99 below badPotionResistPercent resist.
            Random.seed = old_seed;

            if (value < owner.badPotionResistPercent)
            {
                this.ShowResistDrinkTips();
                return;
            }
            // The interval is set before the base drink logic runs.
            this.takeEffect_interval = 4;

            base.DrinkPotion(seed);
        }

        protected override void TakeEffect()
        {
            base.TakeEffect();

            ((Hero)owner).GetComponent<HeroAnim>().beAttacked(1);
        }

        /// <summary>
        /// The empty body replaces the base stop logic entirely.
        /// </summary>
        protected override void StopEffect()
        {

        }

        protected override void ShowEffect()
        {
            // An empty effect name skips both the visual and the achievement.
            if (this.effectName.Equals(string.Empty))
            {
                return;
            }

            StartCoroutine(castFart());
        }

        IEnumerator castFart()
        {
            yield return new WaitForSeconds(0.2f);
            GameObject effect = this.ddSystem.effectsMgr.getEffectByName(this.effectName);
            effect.transform.parent = this.ddSystem.stageCtrl.cur_stage.effect_layer;
            effect.transform.position = this.owner.transform.position;
            effect.GetComponent<Entity>().changeDir(this.owner.getDir());

            // The owner is checked again after the delay because it may be gone by then.
            if (owner != null && owner.isLocalPlayer)
            {
                ddSystem.achievementMgr.GainAchievement(AchievementType.Fart_Knight_Rises);
            }
        }
    }
}
