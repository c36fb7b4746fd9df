/*
 * Base for all drinkable items. UseItem marks the type identified in the potion manager and may
 * play a hit reaction for harmful types. DrinkPotion then starts a timer coroutine that calls
 * TakeEffect each interval, and at the end calls StopEffect and a delayed self-destroy. Subclasses
 * change behaviour by overriding these virtual steps. The name, intro and pickup text stay
 * replaced by defaults until the type or this instance has been used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex
{
    public class Potion : Item
    {
        /// <summary>
        /// PotionMgr.GetPotionCloneByName parses member names from strings, so renaming a member
        /// breaks those lookups.
        /// </summary>
        public enum PotionType
        {
            Lesser_Healing_Potion,//少量治疗药水
            Healing_Potion,//治疗药水
            Super_Healing_Potion,//超级治疗药水

            Lesser_Sustained_Healing_Potion,//少量持续治疗药水
            Sustained_Healing_Potion,//持续治疗药水

            Strength_Potion,//力量药水
            Sturdy_Potion,//坚固药水
            Potion_of_Life,//生命药水
            Potion_of_Invulnerability,//不死药剂
            Berserker_Potion,//狂暴药水

            Rotten_Potion,//腐败药水
            Poision,//中毒药水
            Weaken_Potion,//虚弱药水
            Fragile_Potion,//脆弱药水
            Dull_Potion,//迟钝药水

            Potion_of_Impoverishment,//贫乏药水

            Cathartics,//泻药

            Hair_dye_Potion,//染发药水

            NATURAL_POTION,//无效药水

            Giant_Potion,//巨人药剂
            Dwarf_Potion,//矮人药剂

            Potion_of_Ice_Magic,//冰魔法药水
            Potion_of_Magic_Power,//魔法力量药水

            Rum,//朗姆酒

            Blind_Potion,//致盲药水
            Ferity_Potion,//狂热药水

            Fart_Machine,//放屁药水

            Ignition_Potion,//点火药水

            Weatlthy_Potion,//富有药水

            Weak_Strength_Potion,//弱效力量药水
            Weak_Sturdy_Potion,//弱效坚固药水
            Weak_Potion_of_Life,//弱效生命药水
            Weak_Poison,//弱效中毒药水
            Weak_Weaken_Potion,//弱效虚弱药水
            Weak_Fragile_Potion,//弱效脆弱药水
            Weak_Rotten_Potion,//弱效腐烂药水

            Strong_Strength_Potion,//强效力量药水
            Strong_Sturdy_Potion,//强效坚固药水
            Strong_Potion_of_Life,//强效生命药水
            Strong_Poison,//强效中毒药水
            Strong_Impoverishment_potion,//强效贫瘠药水
            Strong_Sustained_Healing_Potion,//强效持续治疗药水
            Strong_Weaken_Potion,//强效虚弱药水
            Strong_Fragile_Potion,//强效脆弱药水
            Strong_Rotten_Potion,//强效腐烂药水

            Shield_Potion,//护盾药剂
            Strong_Shield_Potion,//强效护盾药剂
        }

        /// <summary>
        /// This is the key under which PotionMgr stores and clones this potion, and it also decides
        /// whether DrinkBadPotion plays a hit.
        /// </summary>
        public PotionType type;


        /// <summary>
        /// ShieldPotion reads this value as a percentage of max HP.
        /// </summary>
        public int powerValue;

        /// <summary>
        /// Seconds the timer runs; UseTimer shows how many ticks this yields.
        /// </summary>
        public int duration = 10;

        /// <summary>
        /// An empty name turns ShowEffect into a no-op.
        /// </summary>
        public string effectName = "getSupplyEffect";

        public string drink_audio;
        public float drink_audio_delay;

        [System.NonSerialized]
        protected bool m_isHadUsed = false;
        public bool IsHadUsed
        {
            get
            {
                return m_isHadUsed;
            }
            set
            {
                m_isHadUsed = value;
            }
        }

        public DictionaryOfGameLanguageAndString useDialog;

        public string GetUseDialog()
        {
            // A missing language logs an error and returns an empty dialog instead of throwing.
            if (useDialog.ContainsKey(GameSettingMgr.singleton.language))
            {
                return useDialog[GameSettingMgr.singleton.language];
            }
            Debug.LogError("GetUseDialog error");
            return string.Empty;
        }

        protected float timer = 0;

        /// <summary>
        /// Seconds between TakeEffect calls, and also the step subtracted from timer on each pass.
        /// </summary>
        protected float takeEffect_interval = 1.0f;

        public DictionaryOfGameLanguageAndString drink_tips;
        public DictionaryOfGameLanguageAndString resist_drink_tips;

        protected UIMgr uiMgr;

        protected void ShowDrinkTips()
        {
            if (drink_tips.ContainsKey(GameSettingMgr.singleton.language))
            {
                uiMgr.potionTipMgr.ShowTips(owner, drink_tips[GameSettingMgr.singleton.language]);
            }
            else 
            {
                Debug.LogError("tip error" + transform.name);
            }
        }

        protected void ShowResistDrinkTips()
        {
            if (resist_drink_tips.ContainsKey(GameSettingMgr.singleton.language))
            {
                uiMgr.potionTipMgr.ShowTips(owner, resist_drink_tips[GameSettingMgr.singleton.language]);
            }
            else
            {
                Debug.LogError("resist_drink_tips error" + transform.name);
            }

            // Besides the tip, a resist effect is placed under the owner's noumenon, offset -0.3
            // on x and y.
            GameObject alcohol_effect = ddSystem.effectsMgr.getEffectByName("resist_badpotion_effect");
            Transform parent = owner.transform.FindChild("noumenon");
            alcohol_effect.transform.parent = parent;
            alcohol_effect.transform.localPosition = new Vector3(-0.3f, -0.3f);
        }

        protected override void Start()
        {
            base.Start();

            // uiMgr is looked up by name only once, here, and the tip methods depend on it, so
            // they must not run before Start.
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
        }

        public override  string GetPickUpDialog()
        {
            // The real text shows once the type has been identified through the manager or this
            // item itself was used; otherwise the shared unidentified text from PotionMgr is
            // returned. GetIntro and GetItemName follow the same rule.
            if (ddSystem.potionMgr.IsHadUsed(type) || m_isHadUsed)
            {
                return pickupDialog[GameSettingMgr.singleton.language];
            }
            else
            {
                return ddSystem.potionMgr.DefaultDialog[GameSettingMgr.singleton.language];
            }
        }

        public override string GetIntro()
        {
            if (ddSystem.potionMgr.IsHadUsed(type) || m_isHadUsed)
            {
                return intro[GameSettingMgr.singleton.language];
            }
            else
            {
                return ddSystem.potionMgr.DefaultItro[GameSettingMgr.singleton.language];
            }
        }

        public override string GetItemName()
        {
            if (ddSystem.potionMgr.IsHadUsed(type) || m_isHadUsed)
            {
                return itemNameForShow[GameSettingMgr.singleton.language];
            }
            else
            {
                return ddSystem.potionMgr.DefaultItemName[GameSettingMgr.singleton.language];
            }
        }


        protected virtual void ShowEffect()
        {
            if (effectName.Equals(string.Empty))
            {
                return;
            }
            GameObject alcohol_effect = ddSystem.effectsMgr.getEffectByName(effectName);
            Transform parent = owner.transform.FindChild("noumenon");
            alcohol_effect.transform.parent = parent;
            // The x value cancels the noumenon's own offset so the effect centres on the owner, y
            // lowers it by the body height, and z is fixed at -0.1.
            alcohol_effect.transform.localPosition = new Vector3(-parent.transform.localPosition.x, -owner.BodyHeight, -0.1f);
            alcohol_effect.GetComponent<Entity>().changeDir(owner.getDir());
        }

        protected void PotionDestorySelf()
        {
            // DestorySelf runs three seconds after this call.
            StartCoroutine(DestoryDelay());
        }

        IEnumerator DestoryDelay()
        {
            yield return new WaitForSeconds(3);
            DestorySelf();
        }

        public override void UseItem(int seed)
        {
            base.UseItem(seed);

            // Because the other potions ask the manager, this marks the type identified for every
            // potion of this type.
            ddSystem.potionMgr.UsePotion(type);

            DrinkBadPotion();
            DrinkPotion(seed);
            // The coroutine waits drink_audio_delay plus 0.1 seconds before playing, so a delay of
            // 0.5 plays at 0.6 seconds.
            if (drink_audio != string.Empty)
            {
                StartCoroutine(playDrinkAudio());
            }
        }

        IEnumerator playDrinkAudio()
        {
            yield return new WaitForSeconds(drink_audio_delay + 0.1f);
            if (drink_audio != string.Empty)
            {
                ddSystem.audioMgr.playSoundEffect(drink_audio, false, false, true);
            }
        }

        protected virtual void DrinkPotion(int seed)
        {
            // The timer starts only here, so an override that skips this base call gets no ticks,
            // no StopEffect and no timed self-destroy.
            StartCoroutine(UseTimer());

            // Only a living owner speaks the use dialog, but the drink tip shows either way.
            if (owner.isAlive)
            {
                owner.Talking(GetUseDialog(), true, false, false);
            }

            ShowDrinkTips();
        }

        /// <summary>
        /// The interval is subtracted before each check. With duration 10 and interval 1,
        /// TakeEffect runs at timer 9 down to 1, nine times one second apart, and StopEffect
        /// follows at about nine seconds. A duration of 1 or less stops on the first pass with no
        /// tick at all.
        /// </summary>
        IEnumerator UseTimer()
        {
            timer = duration;
            while (true)
            {
                timer -= takeEffect_interval;
                if (timer <= 0)
                {
                    StopEffect();
                    PotionDestorySelf();
                    break;
                }
                TakeEffect();
                yield return new WaitForSeconds(takeEffect_interval);

            }
        }

        protected virtual void DrinkBadPotion()
        {
            // Only when the owner is the local player does a harmful type play a zero-damage hit
            // reaction; all other types fall through unchanged.
            if (owner.isLocalPlayer)
            {
                switch (type)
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
                        owner.GetComponent<HeroAnim>().beAttacked(0);
                        break;
                }
            }
        }

        /// <summary>
        /// By default each tick and the stop both re-show the drink effect. Subclasses that want no
        /// repeats override these with empty bodies.
        /// </summary>
        protected virtual void TakeEffect()
        {
            ShowEffect();
        }

        protected virtual void StopEffect()
        {
            ShowEffect();
        }
    }
}
