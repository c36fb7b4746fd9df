// "UI/Game/character_info" (GameUI.AddCharacterStatus): a hero's status panel. "status" holds the portrait,
// the hp bars and text, the skill cover, money and souls, the five-slot bag ring with its intro line, the
// nightmare mark and the portrait material; "properties" is the status screen (TAB) with its three pages.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class CharacterInfoPrefab
	{
		public const string Path = "UI/Game/character_info";

		public static void Register()
		{
			EngineHost.RegisterPrefab(Path, Create);
		}

		static GameObject Create()
		{
			GameObject panel = new GameObject("character_info");
			panel.AddComponent<RectTransform>();
			panel.AddComponent<UICharacterStatus>();
			Transform status = Build.Child(panel.transform, "status", -700f, 450f).transform;
			Build.Child(status, "head_portrait");
			Build.Image(status, "hp_bar", "hp_bar", 150f, 20f);
			Build.Image(status, "whiteHP_bar", "white_hp_bar", 150f, 20f);
			Build.Text(status, "hp_text", "", 150f, 20f);
			Build.Image(status, "skill_cover", "skill_cover", 0f, -60f);
			Build.Text(status, "money_text", "0", 100f, -60f);
			Build.Text(status, "soul_text", "0", 200f, -60f);
			Build.Text(status, "Nightmare", "Nightmare", 300f, 20f).gameObject.SetActive(false);
			Build.Child(status, "ForMetrial").AddComponent<SpriteRenderer>();

			GameObject bag = Build.Child(status, "Bag", 0f, -140f);
			BagUI bagUI = bag.AddComponent<BagUI>();
			bagUI.item_list = new List<UIBagItemUnit>();
			for (int i = 0; i < 5; i++)
			{
				// the ring's five places, the item in hand in the middle: as far apart as BagUI slides them
				UIBagItemUnit unit = Build.Child(bag.transform, "item" + i, new[] { -200f, -105f, 0f, 105f, 200f }[i], 0f).AddComponent<UIBagItemUnit>();
				unit.bg_sprite = Build.Image(unit.transform, "bg", "bag_slot");
				unit.icon_sprite = Build.Image(unit.transform, "icon", "bag_item");
				unit.icon_sprite.enabled = false;
				unit.num_text = Build.Text(unit.transform, "num", "", 30f, -30f);
				bagUI.item_list.Add(unit);
			}
			Build.Text(bag.transform, "ItenIntro", "", 0f, -80f);

			Properties(panel.transform);
			return panel;
		}

		/// <summary>The status screen, off screen until TAB slides it in: the stats page, the bag page and
		/// the treasures page.</summary>
		static void Properties(Transform panel)
		{
			// above the screen, where PropertiesUI slides it back to when hidden; a page is 215 below it when
			// shown, and the pages' contents 250 to 650 above that, so that they all slide out of sight
			GameObject properties = Build.Child(panel, "properties", 0f, 560f);
			properties.AddComponent<RectTransform>();
			properties.AddComponent<PropertiesUI>();

			GameObject stats = Build.Child(properties.transform, "PropertiesInspector");
			stats.AddComponent<RectTransform>();
			PropertiesInspectorUI statsUI = stats.AddComponent<PropertiesInspectorUI>();
			Build.Child(stats.transform, "Scrollbar").AddComponent<Scrollbar>();
			string[] rows = { "Hp", "Defend", "Attack", "Critical", "Weapon", "Skill", "CD", "Armour", "Speed" };
			statsUI.attribute_string_list = Build.Langs("HP", "生命", "Defence", "防御", "Attack", "攻击", "Critical", "暴击",
				"Weapon", "武器", "Skill", "技能", "Cooldown", "冷却", "Armour", "护甲", "Speed", "速度");
			statsUI.attribute_text_list = new List<Text>();
			Build.At(stats.transform, "scroll_rect").transform.localPosition = new Vector3(0f, 450f, 0f);
			Transform grid = Build.At(stats.transform, "scroll_rect/grid").transform;
			for (int i = 0; i < rows.Length; i++)
			{
				GameObject row = Build.Child(grid, rows[i], 0f, 200f - 50f * i);
				statsUI.attribute_text_list.Add(Build.Text(row.transform, "name", "", -150f, 0f));
				Build.Text(row.transform, "content", "", 100f, 0f);
			}

			GameObject items = Build.Child(properties.transform, "ItemInspector");
			items.AddComponent<RectTransform>();
			ItemInspectorUI itemsUI = items.AddComponent<ItemInspectorUI>();
			itemsUI.press_string = Build.Lang("Press", "按下");
			itemsUI.action_1_string = Build.Lang("to use", "使用");
			itemsUI.action_2_string = Build.Lang("to drop", "丢弃");
			Build.Child(items.transform, "item_list", 0f, 450f);
			Build.Image(items.transform, "selected_sprite", Build.HighlightSprite);
			Intro(items.transform, true);

			GameObject treasures = Build.Child(properties.transform, "TreatureInspector");
			treasures.AddComponent<RectTransform>();
			treasures.AddComponent<TreatureInspectorUI>();
			Build.Child(treasures.transform, "scroll_rect", 0f, 450f);
			Build.At(treasures.transform, "scroll_rect/grid").AddComponent<RectTransform>();
			Build.Child(treasures.transform, "ScrollBar").AddComponent<Scrollbar>();
			Build.Image(treasures.transform, "selected_sprite", Build.HighlightSprite);
			Intro(treasures.transform, false);
		}

		/// <summary>A page's intro box: the text, and for the bag the key hints.</summary>
		static void Intro(Transform page, bool keys)
		{
			GameObject intro = Build.Child(page, "intro_obj", 0f, 300f);
			Build.Text(intro.transform, "intro", "");
			if (!keys)
				return;
			Build.Text(intro.transform, "press_text", "", -200f, -60f);
			KeySprite(intro.transform, "key_image_1", -100f, -60f);
			Build.Text(intro.transform, "action_1", "", 0f, -60f);
			KeySprite(intro.transform, "key_image_2", 100f, -60f);
			Build.Text(intro.transform, "action_2", "", 200f, -60f);
		}

		/// <summary>A key's picture and name, as KeySpriteUI shows them.</summary>
		internal static KeySpriteUI KeySprite(Transform parent, string name, float x = 0f, float y = 0f)
		{
			KeySpriteUI key = Build.Child(parent, name, x, y).AddComponent<KeySpriteUI>();
			key.key_image = key.gameObject.AddComponent<Image>();
			key.key_text = Build.Text(key.transform, "key_name", "");
			return key;
		}
	}
}
