// What the stages hold beyond their rooms and ways: the builders of monsters, chests, NPCs, traps and bosses add
// their parts to a stage by its scene name, and each stage builder fills its stage with them as the scene loads.
using System;
using System.Collections.Generic;

namespace Solvenex.Host
{
	public static class StageContents
	{
		static readonly Dictionary<string, List<Action<GameStage>>> parts = new Dictionary<string, List<Action<GameStage>>>();

		/// <summary>Forgets every part (the registration starts over).</summary>
		public static void Clear()
		{
			parts.Clear();
		}

		/// <summary>Puts a part into the stage of that scene name each time it loads.</summary>
		public static void Add(string scene, Action<GameStage> part)
		{
			List<Action<GameStage>> list;
			if (!parts.TryGetValue(scene, out list))
				parts[scene] = list = new List<Action<GameStage>>();
			list.Add(part);
		}

		/// <summary>Builds the parts added to that scene into its stage.</summary>
		public static void Fill(string scene, GameStage stage)
		{
			List<Action<GameStage>> list;
			if (parts.TryGetValue(scene, out list))
			{
				foreach (Action<GameStage> part in list)
					part(stage);
			}
		}
	}
}
