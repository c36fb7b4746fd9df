// Stands in for UnityEngine.Events (the delegate type of SceneManager.sceneLoaded), UnityEngine.EventSystems
// (UIBehaviour, the base of the UI components) and UnityEngine.Video, which src imports without using.
using System;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.Video
{
	// src imports this namespace and uses nothing from it; a namespace exists only through a type.
	internal sealed class VideoNamespace
	{
	}
}
