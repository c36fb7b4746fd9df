// The mouse, as the Unity player's event system hands it to the UI. The builders wire an object's pointer events
// to its screen's methods with an EventTrigger, as a scene's inspector does (On). The script's `point` and `click`
// find an active object by its path or by the text it shows and send it the pointer's events, which go to the
// nearest EventTrigger on the object or above it; `type` writes into the input field that has the focus.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class Pointer
	{
		/// <summary>Wires the pointer entering the object and clicking it.</summary>
		public static void On(GameObject go, Action over, Action click)
		{
			if (over != null)
				On(go, EventTriggerType.PointerEnter, data => over());
			On(go, EventTriggerType.PointerClick, data => click());
		}

		public static void On(GameObject go, EventTriggerType id, UnityAction<BaseEventData> call)
		{
			EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry { eventID = id };
			entry.callback.AddListener(call);
			trigger.triggers.Add(entry);
		}

		/// <summary>The pointer moves onto the target.</summary>
		public static void Point(string target)
		{
			Send(Find(target), EventTriggerType.PointerEnter);
		}

		/// <summary>The pointer moves onto the target and clicks it.</summary>
		public static void Click(string target)
		{
			GameObject go = Find(target);
			Send(go, EventTriggerType.PointerEnter);
			Send(go, EventTriggerType.PointerDown);
			Send(go, EventTriggerType.PointerUp);
			Send(go, EventTriggerType.PointerClick);
		}

		/// <summary>Typing into the focused input field: its text becomes the given one.</summary>
		public static void Type(string text)
		{
			foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
			{
				if (field.isFocused)
				{
					field.text = text;
					return;
				}
			}
			throw new FormatException("no input field has the focus");
		}

		static void Send(GameObject go, EventTriggerType id)
		{
			for (Transform t = go.transform; (object)t != null; t = t.parent)
			{
				EventTrigger trigger = t.GetComponent<EventTrigger>();
				if (trigger != null && trigger.triggers.Exists(entry => entry.eventID == id))
				{
					trigger.Execute(id, new PointerEventData { pointerEnter = go, pointerPress = t.gameObject });
					return;
				}
			}
		}

		/// <summary>The active object at that path, else the active object whose text is that.</summary>
		static GameObject Find(string target)
		{
			GameObject go = GameObject.Find(target);
			if (go != null)
				return go;
			foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			{
				if (text.text == target && text.gameObject.activeInHierarchy)
					return text.gameObject;
			}
			throw new FormatException("nothing on screen is " + target);
		}
	}
}
