// Stand-in for InControl's BindingListenOptions: the options a PlayerActionSet keeps for listening for new
// bindings (the most bindings an action may get, a check that may refuse a found binding, and what to do
// once one is added). The game sets them; its rebinding screens poll KeyInfo and the pad controls instead of
// listening, so nothing here reads them.
using System;

namespace InControl
{
	public class BindingListenOptions
	{
		public uint MaxAllowedBindings;

		public Func<PlayerAction, BindingSource, bool> OnBindingFound;

		public Action<PlayerAction, BindingSource> OnBindingAdded;
	}
}
