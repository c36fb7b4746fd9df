/*
 * Tries to freeze the drinker. A seeded roll against the owner's bad-potion resistance decides
 * whether the potion is resisted. If not resisted, an 8-second debuff of the configured type is
 * attached. TakeEffect separately adds a matching elemental imbue to the owner's weapon when
 * certain conditions hold.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    // 冰魔药水
    public class IceMagicPotion : Potion
    {
        // 加的debuff类型
        public Debuff.DebuffType debuffType;

        // 使用了药水，显示效果
        protected override void DrinkPotion(int seed)
        {
            // Sets the base class's takeEffect_interval to 0.5 s for this potion.
            takeEffect_interval = 0.5f;

            //随机决定此物品对英雄是否有作用
            int stack = Random.seed;
            // The global seed is saved and restored around the roll, so the same seed always gives
            // the same result here. Other random draws go on from where they were.
            Random.seed = seed;
            int isResist = Random.Range(0, 100);
            Random.seed = stack;
            base.DrinkPotion(seed);

            // A roll of 0..99 below the resistance percent counts as resisted. With 30%
            // resistance, rolls 0–29 resist.
            if (isResist < owner.badPotionResistPercent)//抵抗
            {
                ShowResistDrinkTips();
            }
            else
            {
                Debuff debuff = null;
                // Only Freezing yields a debuff. Any other type leaves it null, and nothing is
                // attached.
                switch (debuffType)
                {
                    case Debuff.DebuffType.Freezing:
                        //冰冻
                        debuff = this.ddSystem.debuffMgr.getDebuffFreezingInCache();
                        break;
                    default:
                        break;
                }

                if (null != debuff)
                {
                    debuff.duration_time = 8;
                    // The debuff is parented under the owner's "noumenon" child and placed at the
                    // owner's position before it is activated and PreInit runs.
                    debuff.transform.parent = this.owner.transform.FindChild("noumenon");
                    debuff.transform.position = this.owner.transform.position;
                    debuff.gameObject.SetActive(true);
                    debuff.PreInit();
                }
            }
        }

        protected override void TakeEffect()
        {
            base.TakeEffect();
            Transform tr = this.owner.transform.FindChild("noumenon/damageObject");
            if (null != tr)
            {
                DamageInfo di = tr.GetComponent<DamageInfo>();
                if (null != di)
                {
                    // An imbue is only added when there is a damage object, at least one hand
                    // already has a weapon imbue, and the owner is not already element-imbued. The
                    // imbue list is created lazily, and each element is added only if it is not
                    // already in the list.
                    if (null != owner.weaponImbue_lHand || null != owner.weaponImbue_rHand)
                    {
                        if (!owner.IsImbueElement)
                        {
                            if (null == owner.imbueTypes)
                            {
                                owner.imbueTypes = new System.Collections.Generic.List<WeaponImbue.WeaponImbueType>();
                            }

                            switch (this.debuffType)
                            {
                                case Debuff.DebuffType.Burned:
                                    if (!owner.imbueTypes.Contains(WeaponImbue.WeaponImbueType.fire))
                                    {
                                        owner.imbueWeapon(WeaponImbue.WeaponImbueType.fire);
                                    }

                                    break;
                                case Debuff.DebuffType.Freezing:
                                    if (!owner.imbueTypes.Contains(WeaponImbue.WeaponImbueType.ice))
                                    {
                                        owner.imbueWeapon(WeaponImbue.WeaponImbueType.ice);
                                    }

                                    break;
                                case Debuff.DebuffType.Poisoned:
                                    if (!owner.imbueTypes.Contains(WeaponImbue.WeaponImbueType.poison))
                                    {
                                        owner.imbueWeapon(WeaponImbue.WeaponImbueType.poison);
                                    }

                                    break;
                                case Debuff.DebuffType.Electrical:
                                    if (!owner.imbueTypes.Contains(WeaponImbue.WeaponImbueType.electricity))
                                    {
                                        owner.imbueWeapon(WeaponImbue.WeaponImbueType.electricity);
                                    }

                                    break;
                                default:

                                    break;
                            }
                        }
                    }
                }
            }
        }
    }
}
