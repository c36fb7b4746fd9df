/*
 * Dyes the drinker's hair a random colour. Drinking locks input and picks the colour first, then
 * ShowEffect either dyes at once or plays a coloured burst effect and waits for its duration.
 * HairDye applies the colour, has the owner speak after 0.4 s, unlocks input and destroys the
 * potion. Input stays locked for that whole sequence.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Solvenex
{
    public class HairDyePotion : Potion
    {
        private Color hair_color;

        protected override void Start()
        {
            base.Start();
        }

        protected override void DrinkPotion(int seed)
        {
            this.uiMgr.potionTipMgr.ShowTips(this.owner,base.drink_tips[GameSettingMgr.singleton.language]);
            owner.IgnoreInput(true);
            // The colour is chosen before ShowEffect because the burst effect is tinted with it.
            hair_color = this.ddSystem.humanAppearanceMgr.getRandomHairColor();
            ShowEffect();
        }

        protected override void ShowEffect()
        {
            // With no effect name the dye starts immediately with zero delay, and no effect object
            // is requested.
            if (effectName.Equals(string.Empty))
            {
                StartCoroutine(HairDye(0f));
                return;
            }

            GameObject obj = this.ddSystem.effectsMgr.getEffectByName(effectName);
            obj.transform.parent = this.ddSystem.stageCtrl.cur_stage.effect_layer;
            Vector3 pos = owner.transform.position;
            pos.y -= 0.1f;
            obj.transform.position = pos;
            ColorExplodeEffect c = obj.GetComponent<ColorExplodeEffect>();
            c.SetColor(hair_color);
            StartCoroutine(HairDye(c.duration));
        }

        IEnumerator HairDye(float time)
        {
            yield return new WaitForSeconds(time);
            owner.GetComponent<HumanAppearance>().ChangeHairColor(hair_color);


            yield return new WaitForSeconds(0.4f);
            if (this.owner.isAlive)
            {
                this.owner.Talking(this.GetUseDialog(), true, false, false);
            }

            owner.IgnoreInput(false);
            PotionDestorySelf();
        }
    }
}
