// Stands in for UnityEngine.UI: plain components that keep their values (nothing is drawn or clicked).
// They sit on a RectTransform (added in place of the Transform when one is added to an object).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		float m_FillAmount = 1f;

		/// <summary>Sizes the rect to the sprite's pixel size.</summary>
		public void SetNativeSize()
		{
			if ((object)sprite != null)
				rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";

		public int fontSize { get; set; } = 14;

		public FontStyle fontStyle { get; set; }

		public float lineSpacing { get; set; } = 1f;

		public bool resizeTextForBestFit { get; set; }
	}

	public class Shadow : UIBehaviour
	{
	}

	public class Outline : Shadow
	{
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	/// <summary>Typing is the host setting text. One field at a time has the focus.</summary>
	public class InputField : Selectable
	{
		static InputField s_Focused;

		[NonSerialized] int m_Caret;

		public string text { get; set; } = "";

		public bool isFocused { get { return (object)s_Focused == this && !m_Destroyed && gameObject.activeInHierarchy; } }

		public void ActivateInputField() { s_Focused = this; }

		public void DeactivateInputField()
		{
			if ((object)s_Focused == this)
				s_Focused = null;
		}

		/// <summary>Puts the caret after the last character (shift: extending a selection, which is not kept).</summary>
		public void MoveTextEnd(bool shift) { m_Caret = text.Length; }
	}

	public class Scrollbar : Selectable
	{
		float m_Value;

		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}

	public class Slider : Selectable
	{
		float m_Value;

		/// <summary>Kept within the slider's range, 0 to 1 as Unity's default.</summary>
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}
}
