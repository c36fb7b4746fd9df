// The `screen` command: what a player would see. The active UI texts on the 1920x1080 screen in drawing order
// (texts at the same height share a line; an opaque full-screen background hides what was drawn before it),
// "> " before the selected entry's text (yellow text, or an entry with its highlight mark shown), "(grey)" after a
// greyed text, [x] or [ ] for a toggle, [TEXT] for an input field, a hero's bag ring as "bag" and its items'
// pictures, [picture xN] for a treasure or gem of the status screen (a fully faded text is not seen; rich-text tags
// are not printed); then the stage, the legacy network test tools' info, a line per gate, per hero, per monster
// (", held" when it cannot move), per thing set or flying (a hunter's trap, what is thrown or shot, the magic orb's
// crystal, a cast playing its blow), per elf beside its hero and per item on the ground.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Solvenex.Host
{
	public static class Screenshot
	{
		const float HalfWidth = 960f;
		const float HalfHeight = 540f;

		/// <summary>The sprite name of a bar (an hp bar): the screen shows its fill.</summary>
		public const string BarSprite = "bar";

		sealed class Item
		{
			public float Y;
			public string Text;
			public bool Selected;
		}

		public static string Take()
		{
			HashSet<Text> marked = MarkedTexts();
			List<Item> items = new List<Item>();
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
			{
				if ((object)t.parent == null)
					Walk(t, marked, items);
			}

			StringBuilder sb = new StringBuilder();
			sb.Append("== ").Append(SceneManager.GetActiveScene().name).Append(" ==\n");
			for (int i = 0; i < items.Count; )
			{
				sb.Append(items[i].Selected ? "> " : "  ").Append(items[i].Text);
				int j = i + 1;
				for (; j < items.Count && Mathf.Abs(items[j].Y - items[i].Y) < 1f; j++)
					sb.Append(items[j].Selected ? "  > " : "  ").Append(items[j].Text);
				sb.Append('\n');
				i = j;
			}
			GameObject stage = GameObject.Find("stage");
			if (stage != null && stage.GetComponent<GameStage>() != null && stage.GetComponent<GameStage>().stage_name != null)
				sb.Append("stage ").Append(stage.GetComponent<GameStage>().stage_name[GameSettingMgr.singleton.language]).Append('\n');
			// the legacy network's test tools: the info their inspector shows
			foreach (TestNetServer server in Object.FindObjectsOfType<TestNetServer>())
				sb.Append("server ").Append(server.serverInfo).Append('\n');
			foreach (TestNetClient client in Object.FindObjectsOfType<TestNetClient>())
				sb.Append("client ").Append(client.clientInfo).Append('\n');
			foreach (Gate gate in Object.FindObjectsOfType<Gate>())
				sb.Append(string.Format(CultureInfo.InvariantCulture, "gate {0} at ({1:0.0}, {2:0.0})\n", gate.isOpen ? "open" : gate.gateType.ToString().ToLower(), gate.transform.position.x, gate.transform.position.y));
			foreach (Hero hero in Object.FindObjectsOfType<Hero>())
				sb.Append(CreatureLine("hero", hero).TrimEnd('\n')).Append(HeroState(hero)).Append(MonsterKinds.Seen(hero)).Append('\n');
			foreach (Entity other in Object.FindObjectsOfType<Entity>())
			{
				// what a hero has turned into
				if (other is CharacterAnimal || other is CharacterCocoon || other is CharacterWereWolf)
					sb.Append(string.Format(CultureInfo.InvariantCulture, "character {0} at ({1:0.0}, {2:0.0})\n", other.name, other.transform.position.x, other.transform.position.y));
			}
			foreach (Monster monster in Object.FindObjectsOfType<Monster>())
				sb.Append(CreatureLine("monster", monster).TrimEnd('\n')).Append(MonsterKinds.Seen(monster))
					.Append(monster.isAlive && monster.moveSpeed_factor == 0f ? ", held" : "").Append('\n');
			foreach (HunterTrapInGround trap in Object.FindObjectsOfType<HunterTrapInGround>())
				Thing(sb, "trap", trap);
			foreach (FlyingObj flying in Object.FindObjectsOfType<FlyingObj>())
				Thing(sb, "flying", flying);
			foreach (MagicCrystal crystal in Object.FindObjectsOfType<MagicCrystal>())
				Thing(sb, "crystal", crystal);
			foreach (Effect_Animator effect in Object.FindObjectsOfType<Effect_Animator>())
			{
				Transform blow = effect.transform.Find("noumenon/damageObject");
				if (blow != null && blow.gameObject.activeInHierarchy && !effect.can_reues)
					Thing(sb, "cast", effect);
			}
			foreach (Solvenex.Item item in Object.FindObjectsOfType<Solvenex.Item>())
			{
				Props elf = item as Props;
				if (elf != null && elf.isPickup && elf.passive_type == Props.PassiveType.Elf && elf.owner != null)
					sb.Append(string.Format(CultureInfo.InvariantCulture, "elf {0} beside {1} at ({2:0.0}, {3:0.0})\n",
						elf.GetItemName(), elf.owner.name, elf.transform.position.x, elf.transform.position.y));
				if (!item.isPickup && item.owner == null && (object)item.transform.parent != null)
					sb.Append(string.Format(CultureInfo.InvariantCulture, "item {0} at ({1:0.0}, {2:0.0})\n",
						item.GetItemName(), item.transform.position.x, item.transform.position.y));
			}
			return sb.ToString();
		}

		/// <summary>Unity's rich-text tags, which a Text draws as formatting.</summary>
		static readonly Regex RichTags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

		/// <summary>A thing set or flying: its kind, name and place.</summary>
		static void Thing(StringBuilder sb, string kind, Component thing)
		{
			Vector3 p = thing.transform.position;
			sb.Append(string.Format(CultureInfo.InvariantCulture, "{0} {1} at ({2:0.0}, {3:0.0})\n", kind, thing.name.Replace("(Clone)", string.Empty), p.x, p.y));
		}

		static void Walk(Transform t, HashSet<Text> marked, List<Item> items)
		{
			if (!t.gameObject.activeSelf)
				return;
			Vector3 p = t.position;
			if (Mathf.Abs(p.x) <= HalfWidth && Mathf.Abs(p.y) <= HalfHeight)
			{
				Image image = t.GetComponent<Image>();
				if (image != null && image.enabled && Named(image.sprite, Build.BackgroundSprite))
					items.Clear();
				if (image != null && image.enabled && Named(image.sprite, BarSprite))
					items.Add(new Item { Y = p.y, Text = t.name + " [" + new string('#', Mathf.RoundToInt(image.fillAmount * 10f)) + new string('-', 10 - Mathf.RoundToInt(image.fillAmount * 10f)) + "]" });
				Text text = t.GetComponent<Text>();
				if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && text.color.a > 0f)
				{
					Color c = text.color;
					bool grey = c.r == c.g && c.g == c.b && c.r < 0.9f;
					bool yellow = c.r > 0.99f && Mathf.Abs(c.g - Color.yellow.g) < 0.01f && c.b < 0.05f;
					items.Add(new Item { Y = p.y, Text = RichTags.Replace(text.text, "") + (grey ? " (grey)" : ""), Selected = yellow || marked.Contains(text) });
				}
				InputField field = t.GetComponent<InputField>();
				if (field != null)
					items.Add(new Item { Y = p.y, Text = "[" + field.text + "]", Selected = field.isFocused });
				Toggle toggle = t.GetComponent<Toggle>();
				if (toggle != null)
					items.Add(new Item { Y = p.y, Text = toggle.isOn ? "[x]" : "[ ]" });
				UIPassviePropUnit prop = t.GetComponent<UIPassviePropUnit>();
				if (prop != null && prop.icon_sprite.enabled && prop.icon_sprite.sprite != null)
					items.Add(new Item { Y = p.y, Text = "[" + prop.icon_sprite.sprite.name + (prop.num_text.enabled ? " x" + prop.num_text.text : "") + "]" });
				if (t.GetComponent<BagUI>() != null)
					items.Add(new Item { Y = p.y, Text = BagLine(t.GetComponent<BagUI>()) });
			}
			for (int i = 0; i < t.childCount && t.GetComponent<UIPassviePropUnit>() == null; i++)
			{
				if (t.GetChild(i).GetComponent<UIBagItemUnit>() == null)
					Walk(t.GetChild(i), marked, items);
			}
		}

		/// <summary>The bag ring from left to right: each item's picture and count, the one in the middle
		/// (the item in hand) after "> ".</summary>
		static string BagLine(BagUI bag)
		{
			List<UIBagItemUnit> slots = new List<UIBagItemUnit>(bag.item_list);
			slots.Sort((a, b) => a.transform.localPosition.x.CompareTo(b.transform.localPosition.x));
			StringBuilder sb = new StringBuilder("bag");
			foreach (UIBagItemUnit slot in slots)
			{
				if (slot.icon_sprite.enabled)
					sb.Append(Mathf.Abs(slot.transform.localPosition.x) < 1f ? "  > " : "  ").Append(slot.icon_sprite.sprite.name).Append(slot.num_text.text.Length > 0 ? " x" + slot.num_text.text : "");
			}
			return sb.ToString();
		}

		/// <summary>The texts of the entries whose highlight mark is shown: the text on the mark's parent,
		/// else the parent's first text below it.</summary>
		static HashSet<Text> MarkedTexts()
		{
			HashSet<Text> marked = new HashSet<Text>();
			foreach (Image image in Object.FindObjectsOfType<Image>())
			{
				if (!image.enabled || !Named(image.sprite, Build.HighlightSprite) || (object)image.transform.parent == null)
					continue;
				Text text = image.transform.parent.GetComponentInChildren<Text>();
				if (text != null)
					marked.Add(text);
			}
			return marked;
		}

		static bool Named(Sprite sprite, string name)
		{
			return sprite != null && sprite.name == name;
		}

		/// <summary>What the hero is seen doing: jumping, attacking, moving or standing.</summary>
		static string HeroState(Hero hero)
		{
			HeroAnim anim = hero.GetComponent<HeroAnim>();
			if (hero.IsJumping || anim.isJumpAttack())
				return anim.isJumpAttack() ? ", jump attack" + Move(anim) : ", jumping";
			if (Move(anim) != "")
				return ", attacking" + Move(anim);
			return anim.isMoving() ? ", moving" : "";
		}

		static readonly string[] Moves = { "attack.attackA", "attack.attackAA", "attack.attackAAA", "attack.attackAAAA", "skill.skill",
			"specialAction", "specialAction2", "dashAttack", "jump_attack" };

		/// <summary>The move the hero is in, as its weapon's clip (" (spear_attackAA)", the skill's name for the
		/// skill), or "".</summary>
		static string Move(HeroAnim anim)
		{
			foreach (string state in Moves)
			{
				if (anim.cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer." + state))
					return " (" + anim.GetClipNameByState(state.Substring(state.LastIndexOf('.') + 1)) + ")";
			}
			return "";
		}

		static string CreatureLine(string kind, Creature creature)
		{
			Vector3 p = creature.transform.position;
			string hp = creature.propertiesInspector == null ? "" : " hp " + creature.propertiesInspector.CurrentHp + "/" + creature.propertiesInspector.maxHp;
			return string.Format(CultureInfo.InvariantCulture, "{0} {1}{2}{3} at ({4:0.0}, {5:0.0})\n",
				kind, creature.name, hp, creature.isAlive ? "" : " dead", p.x, p.y);
		}
	}
}
