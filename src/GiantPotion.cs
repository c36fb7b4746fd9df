/*
 * Makes the drinker grow or shrink for the potion's duration and changes movement, animation
 * speed, damage and hit-resistance factors. Drinking starts a one-second protected window: input
 * is ignored, the owner can't be attacked, and hit-resistance factors are multiplied by 20. After
 * that TakeEffect scales the body and applies the modifiers, and Update counts down the timer to
 * StopEffect. StopEffect undoes each factor change with the inverse operation and destroys the
 * potion.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Solvenex
{
    public class GiantPotion : Potion
    {
        /// <summary>
        /// Picks the direction of the body change: BodyLarger grows the owner and BodySmaller
        /// shrinks them.
        /// </summary>
        public enum EffectType
        {
            BodyLarger = 0,
            BodySmaller = 1,
        }

        public EffectType effectType;
        public float move_speed_percent = 1.2f;
        public float attack_speed_percent = 1.2f;
        public float beAttacked_damage_factor = 1.2f;
        public float beAttacked_hardValue_percent = 1.2f;

        /// <summary>
        /// The countdown in Update only runs while this flag is set, so the protected first second
        /// does not use up any of the duration.
        /// </summary>
        private bool isTakeEffect;

        protected override void DrinkPotion(int seed)
        {
            this.uiMgr.potionTipMgr.ShowTips(this.owner,base.drink_tips[GameSettingMgr.singleton.language]);
            this.ddSystem.potionMgr.UsePotion(this.type); 
            ShowEffect();
            StartCoroutine(UseTimer());

            if (this.owner.isAlive)
            {
                this.owner.Talking(this.GetUseDialog(), true, false, false);
            }
        }

        IEnumerator UseTimer()
        {
            timer = duration;
            owner.CanBeAtackedLockTimer = 1;
            
            
            this.owner.IgnoreInput(true);
            this.owner.SetIsCanBeAttacked(false);
            // Multiplying by 20 and dividing by 20 one second later returns both factors to their
            // prior values. ResetHardValueByArmor is called after each change so the new factor
            // takes effect.
            this.owner.beAttacked_hardValue_factor *= 20;
            this.owner.fellDown_hardValue_factor *= 20;
            this.owner.ResetHardValueByArmor ();
            yield return new WaitForSeconds(1f);
            this.owner.beAttacked_hardValue_factor /= 20;
            this.owner.fellDown_hardValue_factor /= 20;
            this.owner.ResetHardValueByArmor ();

            this.owner.IgnoreInput(false);
            this.owner.SetIsCanBeAttacked(true);
            
            TakeEffect();
        }

        protected override void Update()
        {
            base.Update();

            if (isTakeEffect)
            {
                timer -= Time.deltaTime;
                if (timer < 0)
                {
                    StopEffect();
                }
            }
        }

        protected override void TakeEffect()
        {
            isTakeEffect = true;
            switch (effectType)
            {
                case EffectType.BodyLarger:
                    Bigger();
                    break;
                case EffectType.BodySmaller:
                    Smaller();
                    break;
                default:
                    break;
            }
                // Speed is changed by adding the excess over 1, so 1.2 adds 0.2. StopEffect
                // subtracts the same amount, and the other factors are multiplied here and divided
                // back there.
                owner.moveSpeed_factor += move_speed_percent - 1;

            owner.anim_speed_factor *= attack_speed_percent;
            owner.damage_factor *= beAttacked_damage_factor;
            owner.beAttacked_hardValue_factor *= beAttacked_hardValue_percent;
            owner.fellDown_hardValue_factor *= beAttacked_hardValue_percent;
            owner.ResetHardValueByArmor ();
        }

        protected override void StopEffect()
        {
            isTakeEffect = false;
            // The scale is restored to exactly one instead of reversing the animation, whatever
            // the scale was before drinking.
            owner.transform.localScale = Vector3.one;
            owner.moveSpeed_factor -= move_speed_percent - 1;
            owner.anim_speed_factor /= attack_speed_percent;
            owner.damage_factor /= beAttacked_damage_factor;
            owner.beAttacked_hardValue_factor /= beAttacked_hardValue_percent;
            owner.fellDown_hardValue_factor /= beAttacked_hardValue_percent;
            owner.ResetHardValueByArmor ();
            PotionDestorySelf ();
        }

        void Bigger()
        {
            StartCoroutine(ScaleSelf(1));
            ddSystem.audioMgr.playSoundEffect("Potion_ChangeBodySize", false, false, true);
        }

        void Smaller()
        {
            StartCoroutine(ScaleSelf(-1));
            ddSystem.audioMgr.playSoundEffect("Potion_ChangeBodySize", false, false, true);
        }

        IEnumerator ScaleSelf(int scale_dir)
        {
            // The animation is built around 1, not around the current scale. It runs three pulses
            // of 0.26 s each. In each pulse the scale overshoots by 0.16 at mid-pulse and settles
            // at 0.08 past the previous step. So growth ends at 1.24 and shrinking ends at 0.76,
            // with only x and y touched.
            float old_scale = 1;

            float delta_scale = 0.08f;
            float delte_scale_max = 0.16f;

            int times = 0;
            float scale_timer = 0;
            float scale_time = 0.26f;
            while (3 > times)
            {
                bool isNeedUpdateOldScale = false;
                scale_timer += Time.deltaTime;
                float temp_scale_delta;
                if (scale_timer >= scale_time / 2)
                {
                    // At the midpoint sin(π/2) = 1 gives 0.16, which matches the end of the first
                    // half. At the end sin(π) = 0 gives 0.08, so each pulse ends exactly 0.08 past
                    // its start.
                    temp_scale_delta = Mathf.Sin(scale_timer / scale_time * Mathf.PI) * (delte_scale_max - delta_scale) + delta_scale;
                    if (scale_timer >= scale_time)
                    {
                        temp_scale_delta = delta_scale;
                        scale_timer = 0;
                        times++;
                        isNeedUpdateOldScale = true;
                    }
                }
                else
                {
                    temp_scale_delta = Mathf.Sin(scale_timer / scale_time * Mathf.PI) * delte_scale_max;
                }

                temp_scale_delta = scale_dir * temp_scale_delta + old_scale;

                if (isNeedUpdateOldScale)
                {
                    // The base for the next pulse is moved after this frame's scale has been
                    // computed. The last frame of a pulse therefore shows exactly the new base.
                    old_scale += (scale_dir * delta_scale);
                }

                Vector3 temp_scale = owner.transform.localScale;
                temp_scale.x = temp_scale.y = temp_scale_delta;
                owner.transform.localScale = temp_scale;

                yield return new WaitForEndOfFrame();
            }

            if(null != this.owner && this.owner.isLocalPlayer)
            {
                if(1 == scale_dir)
                {
                    this.ddSystem.achievementMgr.GainAchievement(AchievementType.Gigantism);
                }
                else
                {
                    this.ddSystem.achievementMgr.GainAchievement(AchievementType.Dwarfism);
                }
            }
        }
    }
}
