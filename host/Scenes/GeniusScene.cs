// The "GeniusUI" scene, between runs: GeniusSceneCtrl opens the talent screen (UI_Root/Record_Canvas/GeniusUI,
// built here for LoadData's UI_Root), or first plays "firstDeathAnim" after a record's first death. The talent
// screen shows the four trees of RecordMgrPrefab: slots 0-5 are the first tree's cells, 6-17 the second's,
// 18-26 the third's, 27-30 the fourth's (GeniusUI moves between them in these blocks), and 31 is the sacrifice
// that ends the turn. Its camera is a plain MainCamera: nothing follows a hero here (a dead one is still kept).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class GeniusScene
	{
		public const string Name = "GeniusUI";

		/// <summary>Cells per tree, in slot order.</summary>
		static readonly int[] Cells = { 6, 12, 9, 4 };

		public static void Register()
		{
			EngineHost.RegisterScene(Name, Create);
		}

		static void Create()
		{
			MainMenuScene.MainCamera();
			GameObject firstDeath = new GameObject("firstDeathAnim");
			firstDeath.AddComponent<FirstDeathAnimCtrl>();
			Build.Text(Build.Child(firstDeath.transform, "scene", 0f, 0f, false).transform, "text", "You died. The demon smiles: your soul is his now.");
			new GameObject("GeniusSceneCtrl").AddComponent<GeniusSceneCtrl>();
		}

		/// <summary>The talent screen, off screen until shown: souls and talent level, the selected
		/// talent's name, intro and price, the four trees, the sacrifice, and the demon's line.</summary>
		internal static GeniusUI GeniusUI(Transform canvas)
		{
			GameObject panel = Build.Child(canvas, "GeniusUI", -10000f, -10000f);
			Build.Background(panel.transform);
			GeniusUI ui = panel.AddComponent<GeniusUI>();
			ui.soul_text = Label(panel.transform, "soul", "Souls", -700f, 450f);
			ui.level_text = Label(panel.transform, "level", "Talent level", -700f, 400f);
			ui.player_image = Build.Image(panel.transform, "player", "player_1p", 700f, 450f);
			ui.player_sprite_list = Build.Sprites("player_1p", "player_2p");
			ui.genius_name_text = Build.Text(panel.transform, "genius_name", "", 500f, 250f);
			ui.genius_intro_text = Build.Text(panel.transform, "genius_intro", "", 500f, 200f);
			ui.genius_price_text = Build.Text(panel.transform, "price", "", 500f, 100f);
			ui.genius_soul_text = Build.Text(ui.genius_price_text.transform, "souls", "", 150f, 0f);
			ui.price_string = Build.Lang("Costs", "需要灵魂");

			// the cells of each tree, in the tree's order; slot s of menu_list is a cell placed where s is
			GeniusUnitUI[] slots = new GeniusUnitUI[31];
			Transform trees = Build.Child(panel.transform, "genius_list").transform;
			int first = 0;
			for (int t = 0; t < Cells.Length; t++)
			{
				Transform tree = Build.Child(trees, "tree" + (t + 1)).transform;
				// above its first column; the fourth tree's at the start of its row
				Vector2 title = t == 3 ? SlotPosition(first) - new Vector2(150f, 0f) : SlotPosition(first) + new Vector2(0f, 180f);
				Build.Text(tree, "title", RecordMgrPrefab.TreeNames[t], title.x, title.y);
				List<RecordMgrPrefab.Talent> talents = new List<RecordMgrPrefab.Talent>();
				foreach (RecordMgrPrefab.Talent talent in RecordMgrPrefab.Talents)
				{
					if (talent.Tree == t)
						talents.Add(talent);
				}
				for (int c = 0; c < Cells[t]; c++)
				{
					// the first tree's talents start at slot 3, where the screen opens
					int slot = t == 0 ? (c + 3) % 6 : first + c;
					slots[slot] = Cell(tree, c, c < talents.Count ? talents[c].Name : "question", SlotPosition(slot));
				}
				first += Cells[t];
			}
			ui.menu_list = new List<GameObject>();
			foreach (GeniusUnitUI cell in slots)
				ui.menu_list.Add(cell.gameObject);

			Image sacrifice = Build.Image(panel.transform, "sacrifice", "sacrifice_en", 700f, -350f);
			Build.Text(sacrifice.transform, "text", "Sacrifice and go", 0f, 0f);
			ui.menu_list.Add(Build.Highlight(sacrifice.transform, "selected", false));
			ui.sacrifice_sprite_list = Build.Sprites("sacrifice_en", "sacrifice_zh");

			GameObject evil = Build.Child(panel.transform, "Evil", 0f, -450f);
			EvilTalk talk = evil.AddComponent<EvilTalk>();
			talk.talking_text = Build.Text(evil.transform, "text", "");
			talk.talking_list = Build.Langs("Your souls are mine, little hero.", "你的灵魂是我的了，小勇士。",
				"Back again? Pay me, and rise.", "又回来了？付出代价，再站起来吧。");
			return ui;
		}

		/// <summary>A label and the value beside it.</summary>
		static Text Label(Transform panel, string name, string label, float x, float y)
		{
			return Build.Text(Build.Text(panel, name, label, x, y).transform, "value", "", 250f, 0f);
		}

		/// <summary>Where a slot sits: 0-5 two columns of three, 6-23 three columns of six, 24-26 a column
		/// of three, 27-30 a row above the columns that start at 3, 6, 12 and 18.</summary>
		static Vector2 SlotPosition(int slot)
		{
			int column, row;
			if (slot < 6)
			{
				column = slot / 3;
				row = slot % 3;
			}
			else if (slot < 24)
			{
				column = 2 + (slot - 6) / 6;
				row = (slot - 6) % 6;
			}
			else if (slot < 27)
			{
				column = 5;
				row = slot - 24;
			}
			else
			{
				column = new[] { 1, 2, 3, 4 }[slot - 27];
				row = -1;
			}
			return new Vector2(-850f + 150f * column, 200f - 80f * row);
		}

		/// <summary>A talent cell: its frame, picture, level and the line to the talent it grows from.</summary>
		static GeniusUnitUI Cell(Transform tree, int index, string icon, Vector2 position)
		{
			GameObject cell = Build.Child(tree, "cell" + index, position.x, position.y);
			GeniusUnitUI unit = cell.AddComponent<GeniusUnitUI>();
			unit.bg = Build.Image(cell.transform, "bg", "genius_bg");
			unit.icon = Build.Image(cell.transform, "icon", "question");
			unit.line = Build.Image(cell.transform, "line", "genius_line", 0f, 40f);
			unit.level_text = Build.Text(cell.transform, "level", "", 0f, -30f);
			unit.icon_sprite = Build.Sprite(icon);
			unit.question_sprite = Build.Sprite("question");
			return unit;
		}
	}
}
