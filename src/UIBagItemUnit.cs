/*
 * Shows an item icon fitted to a 70-unit box with its aspect ratio kept, plus a stack count that
 * appears only when it is above one. ScaleItem scales the background and icon together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
	public class UIBagItemUnit : MonoBehaviour
	{
		public Image bg_sprite;
		public Image icon_sprite;
		public Text num_text;
		private int iconMaxSize = 70;

		public void SetItem(Sprite icon, int num)
		{
			if (icon == null)
			{
				icon_sprite.enabled = false;
			}
			else
			{
				icon_sprite.enabled = true;
				icon_sprite.sprite = icon;
				Rect rect = icon.rect;
				// Width is checked first: a 140×35 sprite becomes 70×17.5. A sprite 70 wide or
				// narrower but taller than 70 is scaled by its height instead. Sprites within the
				// box keep their native size.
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
			}
			if (num > 1)
			{
				num_text.text = num.ToString();
			}
			else
			{
				num_text.text = string.Empty;
			}
		}

		public void ScaleItem(Vector3 scale)
		{
			bg_sprite.transform.localScale = scale;
			icon_sprite.transform.localScale = scale;
		}
	}
}
