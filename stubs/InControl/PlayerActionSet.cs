// Stand-in for InControl's PlayerActionSet: a player's named actions, the pad they read (Device; when null,
// InputManager.ActiveDevice) and the options kept for listening for bindings.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public abstract class PlayerActionSet
	{
		private readonly List<PlayerAction> actions = new List<PlayerAction>();

		protected PlayerActionSet()
		{
			Actions = new ReadOnlyCollection<PlayerAction>(actions);
			ListenOptions = new BindingListenOptions();
		}

		public ReadOnlyCollection<PlayerAction> Actions { get; private set; }

		public InputDevice Device { get; set; }

		public BindingListenOptions ListenOptions { get; set; }

		public PlayerAction CreatePlayerAction(string name)
		{
			PlayerAction action = new PlayerAction(name, this);
			actions.Add(action);
			return action;
		}
	}
}
