/*
 * One cell of the item inspector grid. SetItem stores an item and shows its icon fitted to a
 * 70-unit box, with the count shown only when above one; a null item blanks the cell. The
 * inspector sets index and broadcast_obj when it fills the grid. A click broadcasts ItemBeSelected
 * with that index to broadcast_obj and its children.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
	/// <summary>
	/// 用于道具界面的道具显示
	/// </summary>
	public class UIPassviePropUnit : MonoBehaviour
	{
		public Image icon_sprite;
		public Text num_text;
		/// <summary>
		/// Set by the inspector in Show as the cell's slot in the grid, and sent back on click.
		/// </summary>
		[NonSerialized]
		public int index;
		[NonSerialized]
		public GameObject broadcast_obj;
		Item item;
		private int iconMaxSize = 70;
		// Use this for initialization
		void Start()
		{
		}

		public void SetItem(Item item, int num)
		{
			// The stored item is what the inspector reads through GetItem to decide whether to
			// show an intro.
			if (item != null)
			{
				this.item = item;
				////收集到的道具
				icon_sprite.enabled = true;
				icon_sprite.sprite = item.icon;
				Rect rect = item.icon.rect;
				// Same fit rule as the bag cell: a 140×35 icon becomes 70×17.5.
				if (rect.width > iconMaxSize)
				{
					icon_sprite.rectTransform.sizeDelta = new Vector2(iconMaxSize, rect.height * iconMaxSize / rect.width);
				}
				else if (rect.height > iconMaxSize)
				{
					icon_sprite.rectTransform.sizeDelta = new Vector2(rect.width * iconMaxSize / rect.height, iconMaxSize);
				}
				else
				{
					icon_sprite.SetNativeSize();
				}
				if (num > 1)
				{
					num_text.enabled = true;
					num_text.text = num.ToString();
				}
				else
				{
					num_text.enabled = false;
				}
			}
			else
			{
				this.item = null;
				num_text.enabled = false;
				icon_sprite.enabled = false;
			}
		}

		public Item GetItem()
		{
			return item;
		}

		public void MouseClick()
		{
			// DontRequireReceiver lets the click pass silently when no component handles
			// ItemBeSelected.
			broadcast_obj.BroadcastMessage("ItemBeSelected", index, SendMessageOptions.DontRequireReceiver);
		}
	}
}
