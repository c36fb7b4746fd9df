/*
 * Holds per-level lists of name strings: one boss list for each of levels one to five and, for
 * each level, separate scene and room lists split into LEFT, UP and DOWN. Each list is created
 * empty when the holder is constructed. This class never fills or reads them, so whatever
 * populates them decides what the strings mean.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
	public class GameScenesHolder {

		/// <summary>
		/// The boss lists are parallel by level number, and each is its own instance, so adding to
		/// one level's list never changes another's.
		/// </summary>
		public List<string> level_1_boss = new List<string>();
		public List<string> level_2_boss =  new List<string>();
		public List<string> level_3_boss = new List<string>();
		public List<string> level_4_boss = new List<string>();
		public List<string> level_5_boss = new List<string>();

		/// <summary>
		/// Scenes and rooms are kept apart for every direction, and there is no indexed access. A
		/// lookup must therefore name the level, the kind and the direction field directly.
		/// </summary>
		public List<string> level_1_scenes_LEFT = new List<string> ();
		public List<string> level_1_scenes_UP = new List<string> ();
		public List<string> level_1_scenes_DOWN = new List<string> ();

		public List<string> level_1_rooms_LEFT = new List<string> ();
		public List<string> level_1_rooms_UP = new List<string> ();
		public List<string> level_1_rooms_DOWN = new List<string> ();

		public List<string> level_2_scenes_LEFT = new List<string> ();
		public List<string> level_2_scenes_UP = new List<string> ();
		public List<string> level_2_scenes_DOWN = new List<string> ();

		public List<string> level_2_rooms_LEFT = new List<string> ();
		public List<string> level_2_rooms_UP = new List<string> ();
		public List<string> level_2_rooms_DOWN = new List<string> ();

		public List<string> level_3_scenes_LEFT = new List<string> ();
		public List<string> level_3_scenes_UP = new List<string> ();
		public List<string> level_3_scenes_DOWN = new List<string> ();

		public List<string> level_3_rooms_LEFT = new List<string> ();
		public List<string> level_3_rooms_UP = new List<string> ();
		public List<string> level_3_rooms_DOWN = new List<string> ();

		public List<string> level_4_scenes_LEFT = new List<string> ();
		public List<string> level_4_scenes_UP = new List<string> ();
		public List<string> level_4_scenes_DOWN = new List<string> ();

		public List<string> level_4_rooms_LEFT = new List<string> ();
		public List<string> level_4_rooms_UP = new List<string> ();
		public List<string> level_4_rooms_DOWN = new List<string> ();

		public List<string> level_5_scenes_LEFT = new List<string> ();
		public List<string> level_5_scenes_UP = new List<string> ();
		public List<string> level_5_scenes_DOWN = new List<string> ();

		public List<string> level_5_rooms_LEFT = new List<string> ();
		public List<string> level_5_rooms_UP = new List<string> ();
		/// <summary>
		/// The pattern ends at level 5, so a level beyond five has no field to hold its names.
		/// </summary>
		public List<string> level_5_rooms_DOWN = new List<string> ();
	}
}
