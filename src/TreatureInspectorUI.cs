/*
 * Shows the hero's passive items in a grid of four per row, with three rows visible at a time, a
 * highlight frame and an intro panel for the selected item. Show(h) grows or shrinks the grid's
 * children to match the bag, fills each cell, and resets the selection to the first item.
 * HandleInput moves index by arrow keys. ShowSelectedItem then refreshes the intro and scrolls the
 * three-row window, and after the frame ends it moves the highlight onto the chosen cell. Clicking
 * a cell broadcasts ItemBeSelected with that cell's index.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
	public class TreatureInspectorUI : MonoBehaviour
	{
		private const int per_list_num = 4;
		/// <summary>
		/// Height of one grid row, used to size the grid in Show.
		/// </summary>
		private const float item_size = 94.0f;

		private DDSystem ddSystem;
		private Transform item_list;
		private int index = 0;///<当前选择道具的索引
		private Transform selected_sprite;
		private int item_list_size;
		private Vector2 tar_pos = new Vector2(0, -215), far_pos = new Vector2(0, 20000);
		private GameObject intro_obj;
		private Text intro_text;
		private Scrollbar scrollBar;

		/// <summary>
		/// top_row and last_row bound the three visible rows, counted from 1; Show resets them to 1
		/// and 3.
		/// </summary>
		private int top_row;///<列表显示的最上一行（从1开始计）
		private int last_row;///<列表显示的最下一行
		private RectTransform rectTransform;


		private void Start()
		{
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			item_list = transform.FindChild("scroll_rect/grid");
			scrollBar = transform.FindChild("ScrollBar").GetComponent<Scrollbar>();
			selected_sprite = transform.FindChild("selected_sprite");
			intro_obj = transform.FindChild("intro_obj").gameObject;
			intro_text = intro_obj.transform.FindChild("intro").GetComponent<Text>();
			rectTransform = GetComponent<RectTransform>();
		}

		/// <summary>
		/// 处理输入
		/// </summary>
		/// <param name="input">Input.</param>
		public void HandleInput(InputController.KeyType input)
		{
			// With an empty bag the grid has no cells to select, so input is ignored.
			if (item_list_size <= 0)
			{
				return;
			}
			switch (input)
			{
				case InputController.KeyType.Up:
					// Up moves only when a row exists above the current one.
					if (index >= per_list_num)
					{
						index -= per_list_num;
					}
					ShowSelectedItem();
					break;
				case InputController.KeyType.Down:
					// Down moves only when the item four places ahead exists: with 10 items, index
					// 5 moves to 9, but index 6 stays because 10 - 6 = 4.
					if (item_list_size - index > per_list_num)
					{
						index += per_list_num;
					}
					ShowSelectedItem();
					break;
				case InputController.KeyType.Left:
					// At index 0, Left wraps using the last row's length: 3 items give rem 3 and
					// index 2, 10 items give rem 2 and index 1, and a full last row gives 3. Any
					// other index just steps back, crossing into the previous row's end.
					if (index == 0)
					{
						int rem = item_list_size % per_list_num;
						if (rem != 0)
						{
							index += rem - 1;
						}
						else
						{
							index = 3;
						}
					}
					else
					{
						index--;
					}
					ShowSelectedItem();
					break;
				case InputController.KeyType.Right:
					// At the last item, Right jumps back to the start of the last row: with 10
					// items index 9 goes to 8, and with 8 items index 7 goes to 4. Otherwise it
					// steps forward, crossing into the next row.
					if (index == item_list_size - 1)
					{
						int rem = item_list_size % per_list_num;
						if (rem != 0)
						{
							index -= rem - 1;
						}
						else
						{
							index -= 3;
						}
					}
					else
					{
						index++;
					}
					ShowSelectedItem();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Shows the name of the selected item.
		/// </summary>
		private void ShowSelectedItem()
		{
			////从当前数据退出道具信息
			Item item = item_list.GetChild(index).GetComponent<UIPassviePropUnit>().GetItem();
			if (null == item)
			{
				intro_obj.SetActive(false);
			}
			else
			{
				intro_obj.SetActive(true);
				// Intro strings store line breaks as a literal backslash followed by n, and these
				// are turned into real newlines.
				intro_text.text = item.GetIntro().Replace("\\n", "\n");
				// Languages other than these two keep whatever font settings the text already has.
				switch (GameSettingMgr.singleton.language)
				{
					case GameLanguage.English:
						intro_text.fontSize = 23;
						intro_text.lineSpacing = 1.0f;
						break;
					case GameLanguage.SimplifiedChinese:
						intro_text.fontStyle = FontStyle.Bold;
						intro_text.fontSize = 18;
						intro_text.lineSpacing = 1.2f;
						break;
				}

			}
			selected_sprite.gameObject.SetActive(true);

			////滚动条操作
			int selected_row = index / per_list_num + 1;
			// total_rows is the ceiling of count / 4: index 9 lies in row 3, and 10 items give 9 /
			// 4 + 1 = 3 rows.
			int total_rows = (item_list_size - 1) / per_list_num + 1;
			if (total_rows > 3)
			{
				scrollBar.gameObject.SetActive(true);
				// The window shifts one row per call, which covers the one-row moves made by
				// HandleInput.
				if (selected_row < top_row || selected_row > last_row)
				{
					if (selected_row < top_row)
					{
						top_row--;
						last_row--;
					}
					else
					{
						top_row++;
						last_row++;
					}
					// Maps the window to the scrollbar with 1 at the top: with 5 rows, last_row 3
					// gives 1, last_row 4 gives 0.5 and last_row 5 gives 0.
					scrollBar.value = 1.0f - (float)(last_row - 3) / (float)(total_rows - 3);
				}
			}
			else
			{
				scrollBar.gameObject.SetActive(false);
			}
			// The highlight is placed after the frame ends, so it copies the cell's position after
			// the UI layout for that frame has run.
			StartCoroutine(WaitToShowSelected());
		}

		/// <summary>
		/// 显示道具列表
		/// </summary>
		/// <param name="h">H.</param>
		public void Show(Hero h)
		{
			// rectTransform is assigned in Start, so Start must have run before Show is called.
			rectTransform.anchoredPosition = tar_pos;
			if (null == ddSystem)
			{
				ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			}
			BagSystem bag = ddSystem.bagMgr.GetBagSystem(h.name);
			item_list_size = bag.passive_props.Count;
			int item_stack_size = bag.passive_props.Count;
			int current_item_list_size = item_list.childCount;
			int item_list_delta = current_item_list_size - item_list_size;
			// Pools cells under the grid: it instantiates the passive_prop prefab for each missing
			// cell and destroys each surplus cell beyond the item count.
			if (item_list_delta < 0)
			{
				for (int i = 0; i < Math.Abs(item_list_delta); i++)
				{
					GameObject item_unit_GObj = (GameObject)Resources.Load("UI/Game/passive_prop");
					GameObject new_item_unit = Instantiate(item_unit_GObj);
					new_item_unit.transform.SetParent(item_list);
					new_item_unit.transform.localScale = Vector3.one;
				}
			}
			else
			{
				for (int i = 0; i < Math.Abs(item_list_delta); i++)
				{
					// Destroy takes effect at the end of the frame, so the children below
					// item_list_size keep their indexes during the fill below.
					Destroy(item_list.GetChild(i + item_list_size).gameObject);
				}
			}

			// Common items whose category is in common_stack fill slots from 0 and show that
			// category's stack count. All other items fill slots starting at the number of
			// categories. With 2 categories, 2 such common items and 3 others, the slots are 0, 1
			// and then 2 to 4.
			int common_index = bag.common_stack.Count;
			int unique_index = 0;
			// Unlike ShowSelectedItem, this row count is zero-based: 17 items give 16 / 4 = 4.
			int total_rows = (item_list_size - 1) / per_list_num;
			int selected_index = 0;
			for (int i = 0; i < item_list_size; i++)
			{
				Props now_prop = bag.passive_props[i];
				if (now_prop.passive_type == Props.PassiveType.Common && bag.common_stack.ContainsKey(now_prop.common_category))
				{
					selected_index = unique_index++;
					UIPassviePropUnit ui_passive_prop = item_list.GetChild(selected_index).GetComponent<UIPassviePropUnit>();
					ui_passive_prop.index = selected_index;
					ui_passive_prop.broadcast_obj = gameObject;
					ui_passive_prop.SetItem(now_prop, bag.common_stack[now_prop.common_category]);
				}
				else
				{
					selected_index = common_index++;
					UIPassviePropUnit ui_passive_prop = item_list.GetChild(selected_index).GetComponent<UIPassviePropUnit>();
					ui_passive_prop.index = selected_index;
					ui_passive_prop.broadcast_obj = gameObject;
					ui_passive_prop.SetItem(now_prop, 1);
				}
			}

			////默认选择着
			index = 0;

			top_row = 1;
			last_row = 3;
			// For an empty bag, the highlight, intro and scrollbar are all hidden, since there is
			// nothing to select.
			if (item_stack_size > 0)
			{
				ShowSelectedItem();
			}
			else
			{
				selected_sprite.gameObject.SetActive(false);
				intro_obj.SetActive(false);
				scrollBar.gameObject.SetActive(false);
			}
			if (total_rows > 2)
			{
				// Four or more rows size the grid to fit them all: 17 items give (4 + 1) × 94 =
				// 470. Fewer rows keep 282, which is three rows of item_size.
				item_list.GetComponent<RectTransform>().sizeDelta = new Vector2(369, (total_rows + 1) * item_size);
			}
			else
			{
				item_list.GetComponent<RectTransform>().sizeDelta = new Vector2(369, 282);
			}
		}

		IEnumerator WaitToShowSelected()
		{
			yield return new WaitForEndOfFrame();
			selected_sprite.transform.position = item_list.GetChild(index).position;
		}

		/// <summary>
		/// 隐藏道具列表
		/// </summary>
		public void Hide()
		{
			rectTransform.anchoredPosition = far_pos;
		}

		/// <summary>
		/// 道具被选择
		/// </summary>
		/// <param name="selected_index">Selected index.</param>
		private void ItemBeSelected(int selected_index)
		{
			// Reached by BroadcastMessage from a cell's MouseClick, which passes that cell's
			// stored index.
			index = selected_index;
			ShowSelectedItem();
		}
	}
}
