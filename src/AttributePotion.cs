/*
 * Handles potions that change a character's attributes. DrinkPotion first gives harmful types a
 * seeded resist roll, and a resisted potion stops there. TakeEffect and StopEffect each run the
 * base logic and then TriggerEffect, so the same type-based change to HP, attack, defence or max
 * HP happens on every effect tick and once more when the effect stops. The roll saves the global
 * Random seed, sets the given seed, draws, and restores the old seed. Machines given the same seed
 * therefore get the same result, and other random draws stay undisturbed.
 */
using UnityEngine;

namespace Solvenex
{
    public class AttributePotion : Potion
    {
        protected override void DrinkPotion(int seed)
        {
            // Only the types listed in IsBadPotion can be resisted. Every other type goes straight
            // to the base drink logic.
            if (IsBadPotion())
            {
                int old_seed = Random.seed;
                Random.seed = seed;
                // The value is an int from 0 to 99. With badPotionResistPercent at 30, values 0 to
                // 29 resist, a 30% chance. A percent of 0 never resists, and 100 or more always
                // does.
                int value = Random.Range(0, 100);
                Random.seed = old_seed;

                if (value < owner.badPotionResistPercent)
                {
                    this.ShowResistDrinkTips();
                    return;
                }
                base.DrinkPotion(seed);
            }
            else
            {
                base.DrinkPotion(seed);
            }
        }

        /// <summary>
        /// Returns true only for the harmful types listed below. These are the potions DrinkPotion
        /// rolls a resist check for.
        /// </summary>
        bool IsBadPotion()
        {
            switch (this.type)
            {
                case PotionType.Rotten_Potion:
                case PotionType.Poision:
                case PotionType.Weaken_Potion:
                case PotionType.Fragile_Potion:
                case PotionType.Dull_Potion:
                case PotionType.Potion_of_Impoverishment:
                case PotionType.Rum:
                case PotionType.Blind_Potion:
                case PotionType.Fart_Machine:
                case PotionType.Weak_Poison:
                case PotionType.Weak_Weaken_Potion:
                case PotionType.Weak_Fragile_Potion:
                case PotionType.Weak_Rotten_Potion:
                case PotionType.Strong_Poison:
                case PotionType.Strong_Impoverishment_potion:
                case PotionType.Strong_Weaken_Potion:
                case PotionType.Strong_Fragile_Potion:
                case PotionType.Strong_Rotten_Potion:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        protected override void TakeEffect()
        {
            // The base tick logic runs before the attribute change is applied.
            base.TakeEffect();

            TriggerEffect();
        }

        void TriggerEffect()
        {
            switch (this.type)
            {
                case PotionType.Lesser_Healing_Potion:
                case PotionType.Healing_Potion:
                case PotionType.Super_Healing_Potion:
                case PotionType.Lesser_Sustained_Healing_Potion:
                case PotionType.Sustained_Healing_Potion:
                case PotionType.Rotten_Potion:
                case PotionType.Weak_Rotten_Potion:
                case PotionType.Strong_Sustained_Healing_Potion:
                case PotionType.Strong_Rotten_Potion:
                    {
                        int add_hp = 0;
                        // An instant potion heals powerValue percent of max HP at once. For
                        // example, powerValue 30 with maxHp 200 gives (int)(0.3 * 200) = 60.
                        if (duration <= 0)//瞬时药剂
                        {
                            add_hp = (int)((float)powerValue / 100 * this.owner.propertiesInspector.maxHp);//未叠加的值
                        }
                        else//持续药剂
                        {
                            // A sustained potion spreads powerValue percent over duration ticks.
                            // The first tick gets the total minus (duration - 1) per-tick shares,
                            // so the integer truncation remainder lands there. Example: powerValue
                            // 10, duration 3, maxHp 100 gives all = 10 and per tick (int)3.33 = 3.
                            // The first tick is 10 - 3*2 = 4, and later ticks give 3 each, for 10
                            // in total.
                            float power = (float)powerValue / duration;//每秒叠加的值
                            if (timer <= 0)//药剂首次生效
                            {
                                int all = (int)((float)powerValue / 100 * owner.propertiesInspector.maxHp);//总的值
                                int add = (int)(power / 100 * owner.propertiesInspector.maxHp);//每秒的值
                                add *= (duration - 1);//正常持续的扣除值
                                add_hp = all - add;//最终的值
                            }
                            else//药剂后续生效
                            {
                                add_hp = (int)(power / 100 * this.owner.propertiesInspector.maxHp);//每秒叠加的值
                            }
                        }

                        //1.获取显示角色血的y坐标
                        Vector3 pos = owner.BodyTransform.GetComponent<BoxCollider2D>().bounds.center - owner.transform.position;
                        //2.获取显示角色血的偏移量
                        pos.x += owner.getDir() > 0 ? -0.3f : 0.3f;

                        // A positive amount raises HP and shows a heal number. Zero or a negative
                        // amount (rotten potions) goes through DamageCalculate as a non-negative
                        // damage value.
                        if (add_hp > 0)
                        {
                            this.owner.propertiesInspector.CurrentHp += add_hp;
                            int dir = owner.transform.localScale.z > 0 ? -1 : 1;
                            owner.DamageValueShow(add_hp, dir, false, pos, Debuff.DebuffType.None);
                        }
                        else
                        {
                            this.owner.DamageCalculate(-add_hp, -owner.getDir(), false, pos);
                        }

                        //药剂使角色血量变为0时
                        if (this.owner.propertiesInspector.CurrentHp <= 0)
                        {
                            // A potion never leaves the owner dead. HP at or below 0 is set to 1,
                            // the alive flag is set again and the timer is reset to 0.
                            this.owner.propertiesInspector.CurrentHp = 1;
                            this.owner.NetworkisAlive = true;
                            this.timer = 0;
                        }
                        break;
                    }
                case PotionType.Strength_Potion:
                case PotionType.Weaken_Potion:
                case PotionType.Weak_Strength_Potion:
                case PotionType.Weak_Weaken_Potion:
                case PotionType.Strong_Strength_Potion:
                case PotionType.Strong_Weaken_Potion:
                    {
                        // Parsed as (Attack + powerValue > 0) ? powerValue : -Attack. Attack is
                        // never pushed below 0. For example, Attack 5 with powerValue -8 gives a
                        // sum of -3, so the change is -5 and Attack ends at 0. The same delta is
                        // applied to both the inspector value and Attribute.
                        int add_attack = this.owner.Attribute.Attack + this.powerValue > 0 ? this.powerValue : 0 - this.owner.Attribute.Attack;
                        this.owner.propertiesInspector.attack += add_attack;
                        this.owner.Attribute.Attack += add_attack;
                        break;
                    }
                case PotionType.Sturdy_Potion:
                case PotionType.Fragile_Potion:
                case PotionType.Weak_Sturdy_Potion:
                case PotionType.Weak_Fragile_Potion:
                case PotionType.Strong_Sturdy_Potion:
                case PotionType.Strong_Fragile_Potion:
                    {
                        // Same clamp as attack. Defence 4 with powerValue -6 changes by -4, ending
                        // at 0, and both copies get the same delta.
                        int add_defence = this.owner.Attribute.Defence + this.powerValue > 0 ? this.powerValue : 0 - this.owner.Attribute.Defence;
                        this.owner.propertiesInspector.defence += add_defence;
                        this.owner.Attribute.Defence += add_defence;
                        break;
                    }
                case PotionType.Potion_of_Life:
                case PotionType.Weak_Potion_of_Life:
                case PotionType.Strong_Potion_of_Life:
                    {
                        // Life potions add powerValue as a flat amount, not a percent, to max HP,
                        // current HP and Attribute.HP alike.
                        this.owner.propertiesInspector.maxHp += this.powerValue;
                        this.owner.propertiesInspector.CurrentHp += this.powerValue;
                        this.owner.Attribute.HP += this.powerValue;
                        break;
                    }
            }

            // Runs for every type, including types that match no case above.
            ShowEffect();
        }

        protected override void StopEffect()
        {
            // The base stop logic runs first, and then the type's change is applied one more time.
            base.StopEffect();

            TriggerEffect();
        }
    }
}
