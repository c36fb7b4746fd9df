// Stands in for UnityEngine.Events (the delegate type of SceneManager.sceneLoaded, and the events a scene wires
// to its scripts' methods), UnityEngine.EventSystems (UIBehaviour, the base of the UI components, and EventTrigger,
// whose entries a scene wires to the pointer events that the host sends) and UnityEngine.Video, which src imports
// without using.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>An event with one argument: its listeners are called in the order they were added.</summary>
	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Listeners.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class BaseEventData
	{
	}

	/// <summary>A pointer event: the object under the pointer, and the one whose handler took the press.</summary>
	public class PointerEventData : BaseEventData
	{
		public GameObject pointerEnter;
		public GameObject pointerPress;
	}

	public enum EventTriggerType
	{
		PointerEnter = 0,
		PointerExit = 1,
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4
	}

	/// <summary>The pointer events an object answers: each entry calls its callback on its event.</summary>
	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : Events.UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		/// <summary>Sends a pointer event to the entries for it.</summary>
		public void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers)
			{
				if (entry.eventID == id)
					entry.callback.Invoke(eventData);
			}
		}
	}
}

namespace UnityEngine.Video
{
	// src imports this namespace and uses nothing from it; a namespace exists only through a type.
	internal sealed class VideoNamespace
	{
	}
}
