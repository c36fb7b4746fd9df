/*
 * Drives one hero's status HUD: portrait, HP and white-HP bars, skill cooldown, money, soul and
 * nightmare marker. Start finds the children by path and hands owner to the bag and properties
 * panels, hiding the bag for non-local players. Update pulls HP from owner every frame, and the
 * other methods are pushed values or calls forwarded to BagUI and PropertiesUI. A full skill
 * cooldown triggers a short pulse coroutine on the skill cover.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace Solvenex
{
	public class UICharacterStatus : MonoBehaviour
	{
		/// <summary>
		/// Assigned from code rather than the inspector, and it must be set before Start, which
		/// reads owner.isLocalPlayer and passes owner to both panels.
		/// </summary>
		[NonSerialized]
		public Hero owner = null;
		Transform headPortrait;
		Image hp_bar;
		Image white_bar;
		Text hpText;
		Image skill_cd_bar;
		Text money_text;
		Text soul_text;
		BagUI bagUI;
		PropertiesUI propertiesUI;
		GameObject nightmare_obj;
		float scaleTime = 0.4f;
		// Use this for initialization
		void Start()
		{
			headPortrait = transform.FindChild("status/head_portrait");
			// Portrait copies made by ChangeheadPortrait are parented here at local scale one, so
			// they appear at this hundredfold scale.
			headPortrait.localScale = new Vector3(100f, 100f, 1f);
			hp_bar = transform.FindChild("status/hp_bar").GetComponent<Image>();
			white_bar = transform.FindChild("status/whiteHP_bar").GetComponent<Image>();
			hpText = transform.FindChild("status/hp_text").GetComponent<Text>();
			skill_cd_bar = transform.FindChild("status/skill_cover").GetComponent<Image>();
			money_text = transform.FindChild("status/money_text").GetComponent<Text>();
			soul_text = transform.FindChild("status/soul_text").GetComponent<Text>();
			bagUI = transform.FindChild("status/Bag").GetComponent<BagUI>();
			nightmare_obj = transform.FindChild("status/Nightmare").gameObject;
			bagUI.owner = owner;
			if (!owner.isLocalPlayer)
			{
				bagUI.Hide();
			}
			propertiesUI = transform.FindChild("properties").GetComponent<PropertiesUI>();
			propertiesUI.owner = owner;
		}

		// Update is called once per frame
		void Update()
		{
			if (null == owner)
			{
				return;
			}
			// Update returns early until owner is set, so HP only updates once an owner exists.
			UpdateHP(owner.propertiesInspector.CurrentHp, owner.propertiesInspector.maxHp, owner.propertiesInspector.WhiteHp);
		}

		public void SetToNormalType()
		{
		}

		public void UpdateHP(int currentHP, int maxHP, int whiteHP)
		{
			// The fills are fractions of max HP: 30 current, 20 white and 120 max give 0.25 and
			// about 0.17.
			float temp = (float)currentHP / maxHP;
			float temp2 = (float)whiteHP / maxHP;
			hp_bar.fillAmount = temp;
			white_bar.fillAmount = temp2;
			if (whiteHP <= 0)
			{
				hpText.text = currentHP + "/" + maxHP;
			}
			else
			{
				// Uses a rich-text colour tag, so 30, 120 and 20 read as
				// 30/120<color=white>(20)</color>.
				hpText.text = currentHP + "/" + maxHP + "<color=white>(" + whiteHP + ")</color>";
			}
		}

		public void UpdateSkillCD(float deg)
		{
			skill_cd_bar.fillAmount = deg;
			// Reaching a full cooldown starts a pulse, and each call made at 1 or above starts its
			// own pulse.
			if (deg >= 1.0f)
			{
				StartCoroutine(ScaleEntity(skill_cd_bar));
			}
		}

		public void ShowSkill(float deg)
		{
			// Sets the fill without the pulse that UpdateSkillCD adds.
			skill_cd_bar.fillAmount = deg;
		}

		////更换头像
		public void ChangeheadPortrait()
		{
			if (null == headPortrait)
			{
				headPortrait = transform.FindChild("status/head_portrait");
			}
			// Only the first child is destroyed, since each call adds a single head copy.
			if (headPortrait.childCount > 0)
			{
				Destroy(headPortrait.GetChild(0).gameObject);
			}
			// Clones the owner's head object from the body hierarchy and passes it, the UI layer
			// name and the material of the ForMetrial sprite renderer to
			// GameObjectProcessor.ChangeObjectLayer.
			GameObject head = owner.transform.FindChild("noumenon/body/head").gameObject;
			GameObject new_head = Instantiate(head) as GameObject;
			Material mate_rial = transform.FindChild("status/ForMetrial").GetComponent<SpriteRenderer>().material;
			GameObjectProcessor.ChangeObjectLayer(new_head, "UI", "UI", mate_rial, 1);
			new_head.transform.parent = headPortrait;
			// The copy sits one unit toward the camera in local z.
			new_head.transform.localPosition = new Vector3(0, 0, -1);
			new_head.transform.localScale = Vector3.one;
		}

		public void UpdateMoney(int money)
		{
			money_text.text = money.ToString();
		}

		public void UpdateSoul(int soul)
		{
			soul_text.text = soul.ToString();
		}

		IEnumerator ScaleEntity(Image image)
		{
			float scaleTimer = 0.0f;
			while (true)
			{
				scaleTimer += Time.deltaTime;
				// Scale is 1 + 0.2·sin(π·t / 0.4): it peaks at 1.2 at 0.2 s and comes back down by
				// 0.4 s, after which it snaps to exactly one.
				float scale = Mathf.Sin(scaleTimer / scaleTime * Mathf.PI) * 0.2f + 1f;
				Vector3 tarScale = new Vector3(scale, scale, 1f);
				image.transform.localScale = tarScale;
				if (scaleTimer >= scaleTime)
				{
					image.transform.localScale = Vector3.one;
					break;
				}
				yield return new WaitForEndOfFrame();
			}
		}

		public void ChangeDifficultMode(GameDifficultyMode.DifficultyMode mode)
		{
			if (GameDifficultyMode.DifficultyMode.Nightmare == mode)
			{
				nightmare_obj.SetActive(true);
			}
			else
			{
				nightmare_obj.SetActive(false);
			}
		}


		/// <summary>
		/// The bag methods forward to BagUI, passing the item list and supply stack counts through.
		/// </summary>
		public void UpdateBagItem(List<Item> item_list, Dictionary<string, int> supply_stack)
		{
			bagUI.UpdateItemList(item_list, supply_stack);
		}

		public bool NextBagItem(List<Item> item_list, Dictionary<string, int> supply_stack)
		{
			return bagUI.NextItem(item_list, supply_stack);
		}

		public bool PreBagItem(List<Item> item_list, Dictionary<string, int> supply_stack)
		{
			return bagUI.PreItem(item_list, supply_stack);
		}

		public void ShowItemIntro(string name, string intro)
		{
			bagUI.ShowItemIntro(name, intro);
		}

		public void ShowPropertiesUI()
		{
			propertiesUI.ShowProperties();
		}

		public void HandleInput(InputController.KeyType input)
		{
			propertiesUI.HandleInput(input);
		}

		public void ResetItemInspector()
		{
			propertiesUI.ResetItemInspector();
		}
	}
}
