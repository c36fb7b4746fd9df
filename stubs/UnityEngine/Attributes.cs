// Stands in for the Unity attributes src uses (SerializeField, HideInInspector, Tooltip, ExecuteInEditMode, and
// RequireComponent, which the UNet stand-in puts on NetworkBehaviour),
// SendMessageOptions, FontStyle, and the layer lookups LayerMask.NameToLayer and SortingLayer.NameToID.
// There is no project tag manager: the built-in layers have Unity's numbers and any other layer name
// gets the next free user layer (8 to 31) the first time it is asked for; a sorting layer's id is a fixed
// hash of its name ("Default" is 0).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Makes Instantiate copy a non-public field, as Unity serializes it.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;

		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	/// <summary>AddComponent adds the required component first when the object lacks it, as in Unity.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1
	}

	public struct LayerMask
	{
		static Dictionary<string, int> s_Layers = new Dictionary<string, int>();

		internal static void Reset() { s_Layers.Clear(); }

		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
			}
			int layer;
			if (layerName == null)
				return -1;
			if (!s_Layers.TryGetValue(layerName, out layer))
			{
				layer = 8 + s_Layers.Count;
				if (layer > 31)
					return -1;
				s_Layers[layerName] = layer;
			}
			return layer;
		}
	}

	public struct SortingLayer
	{
		public static int NameToID(string name)
		{
			return name == null || name == "Default" ? 0 : Animator.StringToHash("SortingLayer." + name);
		}
	}
}
