/*
 * Grants a shield: drinking shows an effect and adds powerValue percent of max HP on top of the
 * current shield.
 */
using UnityEngine;

namespace Solvenex
{
    public class ShieldPotion : Potion
    {
        public GameObject get_shield_effect_prefab;

        protected override void DrinkPotion(int seed)
        {
            base.DrinkPotion(seed);
            getShield();
        }


        private void getShield()
        {
            GameObject effect_obj = (GameObject)Instantiate(get_shield_effect_prefab);
            effect_obj.transform.parent = owner.transform.FindChild("noumenon");
            effect_obj.transform.localPosition = new Vector3(-0.3f, -0.3f, -0.2f);

            // For example, maxHp 200, powerValue 30 and WhiteHp 20 give 200*30/100 + 20 = 80. If
            // that exceeds MaxWhiteHp, the cap is raised to 80 first.
            int addShield_value= owner.propertiesInspector.maxHp * powerValue /100 + owner.propertiesInspector.WhiteHp;

            //这个逻辑是为了实现 护盾值累加
            if (addShield_value > owner.propertiesInspector.MaxWhiteHp)
            {
                owner.propertiesInspector.MaxWhiteHp = addShield_value;
            }
            owner.propertiesInspector.WhiteHp = addShield_value;
        }

    }


}
