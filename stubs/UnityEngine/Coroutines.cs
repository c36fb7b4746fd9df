// Stands in for Unity's coroutine scheduler and its yield instructions: YieldInstruction, Coroutine,
// WaitForSeconds (scaled time), WaitForEndOfFrame, AsyncOperation. A yield of null (or of any other value)
// waits for the next frame; a nested IEnumerator runs as a child coroutine that the parent waits for, as
// does a Coroutine. Coroutines resume after Update (Loop.cs); WaitForEndOfFrame ones after LateUpdate.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal object m_Wait;           // what the routine last yielded
		internal int m_WaitFrame;         // frame it yielded in
		internal float m_WaitUntil;       // WaitForSeconds: Time.time to reach
		internal List<Coroutine> m_Waiters;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A scene load in progress (SceneManager.LoadSceneAsync); a coroutine yielding it resumes once the scene is loaded.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal bool m_AllowSceneActivation = true;

		internal bool isDone { get { return m_Done; } }

		public bool allowSceneActivation { get { return m_AllowSceneActivation; } set { m_AllowSceneActivation = value; } }
	}

	internal static class Coroutines
	{
		static List<Coroutine> s_All = new List<Coroutine>();

		internal static void Reset() { s_All.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Routine = routine;
			s_All.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_All)
			{
				if ((object)c.m_Owner == owner)
					c.m_Done = true;
			}
		}

		static void Resume(Coroutine c)
		{
			bool more;
			try
			{
				more = c.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (c.m_Done)
				return;
			if (!more)
			{
				Finish(c);
				return;
			}
			object y = c.m_Routine.Current;
			c.m_WaitFrame = Time.frameCount;
			c.m_Wait = y;
			if (y is WaitForSeconds)
				c.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
			else if (y is IEnumerator)
			{
				Coroutine child = new Coroutine();
				child.m_Owner = c.m_Owner;
				child.m_Routine = (IEnumerator)y;
				c.m_Wait = child;
				AddWaiter(child, c);
				s_All.Add(child);
				Resume(child);
			}
			else if (y is Coroutine)
			{
				Coroutine other = (Coroutine)y;
				if (other.m_Done)
					c.m_Wait = null;
				else
					AddWaiter(other, c);
			}
		}

		static void AddWaiter(Coroutine target, Coroutine waiter)
		{
			if (target.m_Waiters == null)
				target.m_Waiters = new List<Coroutine>();
			target.m_Waiters.Add(waiter);
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			if (c.m_Waiters == null)
				return;
			foreach (Coroutine w in c.m_Waiters)
			{
				if (!w.m_Done && (object)w.m_Wait == c && Alive(w))
					Resume(w);
			}
		}

		static bool Alive(Coroutine c)
		{
			return !c.m_Owner.m_Destroyed && c.m_Owner.m_GameObject.activeInHierarchy;
		}

		/// <summary>Resumes, in start order, the coroutines whose wait is over (not those waiting for the end
		/// of the frame), skipping any that yielded during this same frame.</summary>
		internal static void RunFrame()
		{
			Coroutine[] snapshot = s_All.ToArray();
			int frame = Time.frameCount;
			foreach (Coroutine c in snapshot)
			{
				if (c.m_Done || c.m_WaitFrame >= frame)
					continue;
				if (!Alive(c))
				{
					c.m_Done = true;
					continue;
				}
				object w = c.m_Wait;
				if (w is WaitForEndOfFrame || w is Coroutine)
					continue;
				if (w is WaitForSeconds && Time.time < c.m_WaitUntil)
					continue;
				if (w is AsyncOperation && !((AsyncOperation)w).isDone)
					continue;
				Resume(c);
			}
			s_All.RemoveAll(x => x.m_Done);
		}

		/// <summary>Resumes the coroutines that were waiting for the end of the frame when it began.</summary>
		internal static void RunEndOfFrame()
		{
			List<Coroutine> ready = new List<Coroutine>();
			foreach (Coroutine c in s_All)
			{
				if (!c.m_Done && c.m_Wait is WaitForEndOfFrame)
					ready.Add(c);
			}
			foreach (Coroutine c in ready)
			{
				if (c.m_Done || !(c.m_Wait is WaitForEndOfFrame))
					continue;
				if (!Alive(c))
				{
					c.m_Done = true;
					continue;
				}
				Resume(c);
			}
			s_All.RemoveAll(x => x.m_Done);
		}
	}
}
