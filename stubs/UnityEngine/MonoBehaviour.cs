// Stands in for UnityEngine.MonoBehaviour: coroutines, Invoke and print. Its Unity messages (Awake, Start,
// Update, ...) are found by name on the derived class and called by the frame loop (Loop.cs).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_EnableCalled;
		[NonSerialized] internal bool m_Started;

		/// <summary>Runs the routine at once up to its first yield, then from the frame loop. Refused (null,
		/// with an error) on an inactive object, as in Unity.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (m_Destroyed || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		/// <summary>Unity stops by name only the coroutines started by name (StartCoroutine(string)); src
		/// starts none that way, so this finds none to stop, as in Unity.</summary>
		public void StopCoroutine(string methodName) { }

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }

		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		/// <summary>Calls the method (any access, no arguments) after time seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) { World.AddInvoke(this, methodName, time); }

		public static void print(object message) { Debug.Log(message); }
	}
}
