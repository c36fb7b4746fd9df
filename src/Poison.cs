/*
 * Applies a poison debuff unless a seeded roll lets the drinker resist. A fresh debuff from the
 * cache replaces any poison debuff already on the drinker.
 */
using UnityEngine;

namespace Solvenex
{
    public class Poison : Potion
    {
        public int damage = 3;

        protected override void DrinkPotion(int seed)
        {

            //药水效果抗性 百分比
            int oldSeed = Random.seed;
            // Seeding with the passed value and then restoring the old seed makes the roll depend
            // only on seed. With a resist of 30, rolls 0 to 29 resist.
            Random.seed = seed;
            int badPotionResistPercentTemp = Random.Range(0, 100);
            Random.seed = oldSeed;

            if (badPotionResistPercentTemp < owner.badPotionResistPercent)
            {
                ShowResistDrinkTips();
            }
            else
            {
                base.DrinkPotion(seed);

                DebuffPoinsoned debuff = ddSystem.debuffMgr.getDebuffPoinsonedInCache();
                Transform entityNoumenon = owner.transform.FindChild("noumenon");
                if (entityNoumenon.FindChild(debuff.name) != null)
                {
                    Transform child = entityNoumenon.FindChild(debuff.name);
                    child.gameObject.SetActive(false);
                    Destroy(child.gameObject);
                }
                debuff.gameObject.SetActive(true);
                // The integer math runs before rounding: damage 3 and maxHp 250 give 750 / 100 = 7
                // per tick.
                debuff.damage_value = Mathf.RoundToInt(damage * owner.propertiesInspector.maxHp / 100);
                debuff.duration_time = duration;
                debuff.takeEffect_interval = 1.0f;
                debuff.transform.parent = entityNoumenon;
                // This cancels the noumenon's offset, so the debuff sits at the owner's origin.
                debuff.transform.localPosition = -entityNoumenon.localPosition;
                debuff.PreInit();

                owner.GetComponent<HeroAnim>().beAttacked(0);
            }
        }

        protected override void TakeEffect()
        {
        }

        protected override void StopEffect()
        {
        }
    }
}
