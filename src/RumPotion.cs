/*
 * Uses the same seeded resist check as Poison. An unresisted drink blurs the main camera and turns
 * on a fish-eye view, which StopEffect turns off again. The achievement check runs one second
 * later whether or not the drinker resisted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex
{
    public class RumPotion : Potion
    {
        protected override void DrinkPotion(int seed)
        {
            //药水效果抗性 百分比
            int oldSeed =Random.seed;
            Random.seed = seed;
            int badPotionResistPercentTemp = Random.Range(0, 100);
            Random.seed =oldSeed;

            if (badPotionResistPercentTemp < owner.badPotionResistPercent)
            {
                ShowResistDrinkTips();
            }
            else
            {
                base.DrinkPotion(seed);

                CameraEffectCtrl ceCtrl = Camera.main.GetComponent<CameraEffectCtrl>();
                // The blur is given the duration minus 0.5, so a duration of 10 gives 9.5.
                ceCtrl.blurTiltShiftHdr(duration - 0.5f);
                ceCtrl.FishEyeCamera(true);
            }

            StartCoroutine(AchievementDelay());
        }

        IEnumerator AchievementDelay()
        {
            yield return new WaitForSeconds(1);
            // The owner may be gone after the delay, which is why it is checked for null; only the
            // local player gains the achievement.
            if (owner != null && owner.isLocalPlayer)
            {
                ddSystem.achievementMgr.GainAchievement(AchievementType.One_More_Drink);
            }
        }

        protected override void StopEffect()
        {
            base.StopEffect();

            CameraEffectCtrl ceCtrl = Camera.main.GetComponent<CameraEffectCtrl>();
            ceCtrl.FishEyeCamera(false);
        }
    }
}
