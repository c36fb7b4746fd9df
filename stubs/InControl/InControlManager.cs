// Stand-in for InControl's InControlManager, the component a scene puts on its "InControl" object: it
// survives scene loads and samples the keys and pads every frame, so a change is seen even in frames where
// no script reads input.
using UnityEngine;

namespace InControl
{
	public class InControlManager : MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		void Update()
		{
			InputManager.Tick();
		}
	}
}
