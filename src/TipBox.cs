/*
 * A prompt panel for pick-up, buy or use actions. It shows an item's name and description, the
 * owning player's label, the localized action word and the PickUp key or joystick icon, and can
 * also show an equipment stat comparison. ShowTip moves the panel on-screen, records the hero as
 * owner and hides the extras, so ShowCompareBox and ShowHad must follow it. HideTip acts only for
 * the owner or when there is no owner, and moves the panel away after half a second unless it was
 * shown again in the meantime. HideTipSoon moves it away at once. Start caches child Text
 * references by path, so the hierarchy names must match.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Solvenex
{
	public class TipBox : MonoBehaviour {

		/// <summary>
		/// The enum value is cast to int to index action_list, so the list order must follow the
		/// enum.
		/// </summary>
		public enum TipsType{
			PickUp,
			Buy,
			Use
		}

		private Text contentText;
		private Text nameText;
		private Text tipText;
		private Text indexText;
		/// <summary>
		/// Holds the KeySpriteUI that ShowTip fills with the PickUp binding.
		/// </summary>
		private Transform buttom;

		[SerializeField]
		public List<DictionaryOfGameLanguageAndString> action_list;

        public DictionaryOfGameLanguageAndString had_str;
		private DDSystem ddSystem;

        /// <summary>
        /// Comparison box whose content fields ShowCompareBox fills with signed stat differences.
        /// </summary>
        private Transform compare_box;
        private Text hp_text;
        private Text atk_text;
        private Text def_text;
        private Text speed_text;
        private Text critical_text;
        private Text cd_text;

        private Text had_text;

        //如果存在一个箱子在玩家的背后放着，这个时候这个箱子会产生背叛门的bug，所以增加了一个owner属性和判断

        private Hero owner = null;

        // Use this for initialization
        void Start () {
			contentText = transform.FindChild ("intro").GetComponent<Text> ();
			nameText = transform.FindChild ("name").GetComponent<Text> ();
			tipText = transform.FindChild ("tip_1").GetComponent<Text> ();
			buttom = transform.FindChild ("key_image");
			indexText = transform.FindChild ("index_text").GetComponent<Text> ();
            had_text = transform.FindChild("had_text").GetComponent<Text>();


            compare_box = transform.FindChild("CompareBox");
            hp_text = transform.FindChild("CompareBox/Hp/content").GetComponent<Text>();
            atk_text = transform.FindChild("CompareBox/Atk/content").GetComponent<Text>();
            def_text = transform.FindChild("CompareBox/Def/content").GetComponent<Text>();
            speed_text = transform.FindChild("CompareBox/Speed/content").GetComponent<Text>();
            critical_text = transform.FindChild("CompareBox/Critical/content").GetComponent<Text>();
            cd_text = transform.FindChild("CompareBox/CD/content").GetComponent<Text>();

            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();

			m_isHide = true;
		}
		/// <summary>
		/// farPos puts the panel out of view; m_tarPos is its on-screen local position.
		/// </summary>
		Vector3 farPos = new Vector3(-5000,0,0);
		Vector3 m_tarPos = new Vector3 (0, -400, 0);

		public void ShowTip(string name,string content,TipsType type,Hero h)
		{
            // ShowTip reads owner.PlayerIndex and isUseJoystick, so h must not be null.
            owner = h;

            nameText.text = name;
           

            // Turns literal backslash-n sequences in the content into real line breaks.
            contentText.text = content.Replace("\\n", "\n");

			m_isHide = false;

            // Hidden on every show; ShowHad turns it back on when needed.
            had_text.enabled = false;



            // PlayerIndex -1 shows no player label; index 0 shows "1P".
            if (owner.PlayerIndex != -1)
            {
                indexText.text = (owner.PlayerIndex + 1).ToString() + "P";
            }
            else
            {
                indexText.text = string.Empty;
            }
            // Line spacing is set only for English and Simplified Chinese; other languages keep
            // the previous value.
            switch (GameSettingMgr.singleton.language)
            {
                case GameLanguage.English:
                    contentText.lineSpacing = 0.8f;
                    break;
                case GameLanguage.SimplifiedChinese:
                    contentText.lineSpacing = 1.2f;
                    break;

            }

			transform.localPosition = m_tarPos;

			tipText.text = action_list [(int)type][GameSettingMgr.singleton.language];
            // The icon follows the owner's input device, so a joystick player sees the pad
            // binding.
            if (owner.isUseJoystick)
            {
				buttom.GetComponent<KeySpriteUI>().SetInfo(ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.PickUp));
            }else{
				buttom.GetComponent<KeySpriteUI>().SetInfo(ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.PickUp));
            }

            compare_box.gameObject.SetActive(false);
        }

        /// <summary>
        /// Works out the new item's stats minus the stats of the hero's currently equipped item of
        /// the same kind. equip.owner is set to h while the values are read and reset to null
        /// afterwards.
        /// </summary>
        public void ShowCompareBox(Hero h,Equipment equip) {
            compare_box.gameObject.SetActive(true);


            equip.owner = h;



            Equipment oldEquip=null;

            // Armor is compared with h.Armor; every other type is compared with h.Weapon.
            if (equip.type == Equipment.EquipType.ARMOR) {
                oldEquip = h.Armor;
            } else{
                oldEquip = h.Weapon;
            }

            int hp = equip.getValueForAttrType(Equipment.EquipAttributeType.HP)-oldEquip.getValueForAttrType(Equipment.EquipAttributeType.HP);
            int atk = equip.getValueForAttrType(Equipment.EquipAttributeType.ATTACK) - oldEquip.getValueForAttrType(Equipment.EquipAttributeType.ATTACK);
            int def = equip.getValueForAttrType(Equipment.EquipAttributeType.DEFENCE) - oldEquip.getValueForAttrType(Equipment.EquipAttributeType.DEFENCE);
            int critical = equip.getValueForAttrType(Equipment.EquipAttributeType.CRITICAL) - oldEquip.getValueForAttrType(Equipment.EquipAttributeType.CRITICAL);
            int cd = equip.getValueForAttrType(Equipment.EquipAttributeType.ReductionOfCD) - oldEquip.getValueForAttrType(Equipment.EquipAttributeType.ReductionOfCD);
            int speed = equip.getValueForAttrType(Equipment.EquipAttributeType.Speed) - oldEquip.getValueForAttrType(Equipment.EquipAttributeType.Speed);

            // The speed difference is shown ten times larger, e.g. a raw difference of 2 displays
            // as "+20".
            speed = speed * 10;
            equip.owner = null;

            // Positive differences get an explicit "+". Negative ones already carry "-", and zero
            // shows as "0".
            hp_text.text = hp > 0 ? "+" + hp.ToString() : hp.ToString();
            atk_text.text = atk > 0 ? "+" + atk.ToString() : atk.ToString();
            def_text.text = def > 0 ? "+" + def.ToString() : def.ToString();
            critical_text.text = (critical > 0 ? "+" + critical.ToString() : critical.ToString()) + "%";
            if (cd == 0)
            {
                cd_text.text = "0%";
            }
            else {
                // The cooldown-reduction sign is inverted for display: cd = 5 shows "-5%", and cd
                // = -3 shows "+3%".
                cd_text.text = (cd > 0 ? "-" + cd.ToString() : "+" + (-cd).ToString()) + "%";
            }
            speed_text.text = speed > 0 ? "+" + speed.ToString() : speed.ToString();
            
        }

		/// <summary>
		/// Passing false leaves the label hidden as ShowTip left it; this method never hides it.
		/// </summary>
		public void ShowHad(bool isHad)
        {
            if (isHad)
            {
                had_text.enabled = true;
                had_text.text = had_str[GameSettingMgr.singleton.language];
            }
            
		}
        private bool m_isHide;
        public bool IsHide
        {
            get { return m_isHide; }
        }
		public void HideTip(Hero h)
		{	
            // A different hero cannot hide a tip that is showing for another player.
            if(owner!=null && owner != h)return ;
                    

			if (m_isHide == false) {

				m_isHide = true;
                owner = null;

				StartCoroutine (Hide ());
			}
		}
		/// <summary>
		/// The flag is checked again after the wait, so a ShowTip inside that half second keeps the
		/// panel in place.
		/// </summary>
		IEnumerator Hide()
		{
			yield return new WaitForSeconds (0.5f);
            if (m_isHide == true)
            {
                transform.localPosition = farPos;
            }
		}
		/// <summary>
		/// Moves the panel at once without changing m_isHide or owner.
		/// </summary>
		public void HideTipSoon()
		{
			transform.localPosition = farPos;
		}

	}
}
