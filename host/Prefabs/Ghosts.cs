// The ghosts of level 3 (MonsterKinds gives them the creature layout and the common states):
// - "Monsters/ghost": AI_Ghost, floats around its target and throws "Missiles/ghost_fire" at it (attack0); close
//   by, it vanishes and comes back beside the hero (skill, its EvtTelesport).
// - "Monsters/ghost_wood": AI_GhostWood, a dead tree ("unactivated") that wakes ("born") as a hero comes near,
//   lashes at a hero close by (attack0) and throws ghost fire at one further off (attack1); weak, it flees.
using UnityEngine;

namespace Solvenex.Host
{
	internal static class Ghosts
	{
		public const string GhostPath = "Monsters/ghost";
		public const string WoodPath = "Monsters/ghost_wood";

		public static void Register()
		{
			EngineHost.AnimState fire = MonsterKinds.Cast("attack0", 0.8f, 0.4f);
			MonsterKinds.Controller("Ghost", fire, new EngineHost.AnimState("skill", 0.8f, false, "idle").Event(0.4f, "EvtTelesport"));
			MonsterKinds.Controller("GhostWood", MonsterKinds.Dormant(MonsterKinds.Strike("attack0", 0.7f, 0.3f, 0.5f),
				MonsterKinds.Cast("attack1", 0.8f, 0.4f)));
			MonsterKinds.Prefab<AI_Ghost>(GhostPath, "Ghost", new Vector2(0.6f, 1f), 35, 8, 0, 120, 700,
				ghost => MonsterKinds.Casts(ghost, Missiles.GhostFire));
			MonsterKinds.Prefab<AI_GhostWood>(WoodPath, "GhostWood", new Vector2(1f, 1.8f), 70, 10, 3, 60, 600,
				wood => MonsterKinds.Casts(wood, Missiles.GhostFire));

			MonsterKinds.At("level_3_room_LEFT", (GhostPath, 3f, 0f));
			MonsterKinds.At("level_3_room_UP", (WoodPath, 3f, 0f));
			MonsterKinds.At("level_3_stage_DOWN_Right", (GhostPath, 4f, 1.5f));
		}
	}
}
