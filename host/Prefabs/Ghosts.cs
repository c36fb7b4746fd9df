// The ghosts of level 3 (MonsterKinds gives them the creature layout and the common states):
// - "Monsters/ghost": AI_Ghost, floats around its target and throws "Missiles/ghost_fire" at it (attack0); close
//   by, it vanishes and comes back beside the hero (skill, its EvtTelesport).
// - "Monsters/ghost_wood": AI_GhostWood, a dead tree ("unactivated") that wakes ("born") as a hero comes near,
//   lashes at a hero close by (attack0) and throws ghost fire at one further off (attack1); weak, it flees.
// - "Monsters/lost_pendent_monster": an AI_Ghost marked LostPendentMonster, the ghost the LostPendent prop calls up
//   (its monster_prefab); slain, it leaves the prop's chest.
// The ghost servants the GhostArmour treasure calls up for its owner, one a level (its ghost_prefab_list; the
// treasure sets owner_netId): a Creature on the heroes' side with the body layout above and the "GhostServant"
// controller; each says a line as it is born.
// - "Monsters/ghost_armour_1": GhostArmourLevel1, follows its owner.
// - "Monsters/ghost_armour_2": GhostArmourLevel2, stands between its owner and the monsters near, with a share of
//   the owner's hp.
// - "Monsters/ghost_armour_3": GhostArmourLevel3, goes at the monsters near and strikes them (attack0).
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class Ghosts
	{
		public const string GhostPath = "Monsters/ghost";
		public const string WoodPath = "Monsters/ghost_wood";
		public const string ServantPath = "Monsters/ghost_armour_";
		public const string PendentGhostPath = "Monsters/lost_pendent_monster";

		public static void Register()
		{
			EngineHost.AnimState fire = MonsterKinds.Cast("attack0", 0.8f, 0.4f);
			DarkMonsters.Controller("Ghost", fire, MonsterKinds.S("skill", 0.8f).Event(0.4f, "EvtTelesport"));
			DarkMonsters.Controller("GhostWood", DarkMonsters.Dormant(MonsterKinds.Hit("attack0", 0.7f, 0.3f, 0.5f),
				MonsterKinds.Cast("attack1", 0.8f, 0.4f)));
			DarkMonsters.Prefab<AI_Ghost>(GhostPath, "Ghost", new Vector2(0.6f, 1f), 35, 8, 0, 120, 700,
				ghost => DarkMonsters.Casts(ghost, Missiles.GhostFire));
			DarkMonsters.Prefab<AI_GhostWood>(WoodPath, "GhostWood", new Vector2(1f, 1.8f), 70, 10, 3, 60, 600,
				wood => DarkMonsters.Casts(wood, Missiles.GhostFire));

			DarkMonsters.Prefab<AI_Ghost>(PendentGhostPath, "Ghost", new Vector2(0.6f, 1f), 50, 10, 1, 120, 700, ghost =>
			{
				DarkMonsters.Casts(ghost, Missiles.GhostFire);
				ghost.gameObject.AddComponent<LostPendentMonster>();
			});
			DarkMonsters.Controller("GhostServant", DarkMonsters.Dormant(MonsterKinds.Hit("attack0", 0.6f, 0.2f, 0.4f)));
			EngineHost.RegisterPrefab(ServantPath + 1, () => Servant<GhostArmourLevel1>(1, "I shall follow you.", "我将追随你。"));
			EngineHost.RegisterPrefab(ServantPath + 2, () => Servant<GhostArmourLevel2>(2, "I shall shield you.", "我将守护你。"));
			EngineHost.RegisterPrefab(ServantPath + 3, () => Servant<GhostArmourLevel3>(3, "I shall fight for you.", "我将为你而战。"));

			DarkMonsters.At("level_3_room_LEFT", (GhostPath, 3f, 0f));
			DarkMonsters.At("level_3_room_UP", (WoodPath, 3f, 0f));
			DarkMonsters.At("level_3_stage_DOWN_Right", (GhostPath, 4f, 1.5f));
		}

		/// <summary>A ghost servant of that level: the hit box of a blast turned on by its attack (hurting the
		/// monsters), its body (hit by them), the speech bubble's place and the shadow.</summary>
		static GameObject Servant<T>(int level, string english, string chinese) where T : GhostArmourBase
		{
			T servant = Missiles.Blast<T>("ghost_armour_" + level, "GhostServant");
			servant.gameObject.AddComponent<NetworkIdentity>();
			servant.MyCreateureType = Creature.CreatureType.Player;
			servant.bornDialog = Build.Lang(english, chinese);
			Transform noumenon = servant.transform.Find("noumenon");
			BoxCollider2D body = noumenon.gameObject.AddComponent<BoxCollider2D>();
			body.size = new Vector2(0.5f, 0.9f);
			body.offset = new Vector2(0f, 0.45f);
			noumenon.gameObject.AddComponent<BodyCollideDetector>().special_beAtkEffect = string.Empty;
			Transform damage = servant.transform.Find(DarkMonsters.HitBox);
			damage.localPosition = new Vector3(0.5f, 0.45f, 0f);
			damage.tag = "mDamage_collider";
			damage.GetComponent<BoxCollider2D>().size = new Vector2(1f, 0.9f);
			Build.Child(noumenon, "dialogBox", 0f, 1.2f);
			BoxCollider2D feet = Build.Child(servant.transform, "shadow").AddComponent<BoxCollider2D>();
			feet.isTrigger = true;
			feet.size = new Vector2(0.5f, 0.4f);
			return servant.gameObject;
		}
	}
}
