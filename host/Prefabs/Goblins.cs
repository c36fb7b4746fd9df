// The goblins of level 1 ("Monsters/<name>"), each a MonsterKinds kind with its AI and clips:
// - goblin (AI_Goblin): strikes from beyond half its reach; one in level 1's left room first pushes a chair at
//   the heroes (AI_PushChair, its "push" clip);
// - goblin_berserker: runs at a far hero and dashes into it (dashAttack), else strikes;
// - goblin_bomber (Anim_Goblin_Bomber): fetches a bomb from its pile and carries it to the mortar, which
//   shells the hero (Mortar, Anim_MortarBomb), or throws it (Anim_Bomb); hit while carrying, it blows up;
// - goblin_drummer: drums (showPon) and speeds up every other goblin of the stage (inspire mark on its head);
// - goblin_giant: strikes, and now and then leaps and lands with a quake that shakes the heroes near it; its
//   death may drop a treasure of its own (MonsterDeadDropItem);
// - goblin_mage: casts magic bullets (Anim_MagicBullet); goblin_mage_chaos casts wandering ones
//   (Anim_MagicRandomBullet);
// - goblin_mohicans: strikes, and throws its axe, which comes back (Anim_Boomerang);
// - goblin_shooter: shoots arrows (Anim_NormalArrow);
// - goblin_gate (AI_Goblin_Gate): a gate that lets goblins out, one every few seconds, once a hero comes near.
using UnityEngine;
using UnityEngine.Networking;
using static Solvenex.Host.MonsterKinds;

namespace Solvenex.Host
{
	internal static class GoblinPrefabs
	{
		public const string Goblin = "Monsters/goblin";
		public const string Berserker = "Monsters/goblin_berserker";
		public const string Bomber = "Monsters/goblin_bomber";
		public const string Drummer = "Monsters/goblin_drummer";
		public const string Giant = "Monsters/goblin_giant";
		public const string Mage = "Monsters/goblin_mage";
		public const string ChaosMage = "Monsters/goblin_mage_chaos";
		public const string Mohicans = "Monsters/goblin_mohicans";
		public const string Shooter = "Monsters/goblin_shooter";
		public const string Gate = "Monsters/goblin_gate";

		public static void Register()
		{
			Controller("Goblin", Hit("attack0", 0.7f, 0.25f, 0.45f), S("push", 0.6f, true));
			Controller("GoblinBerserker", Hit("attack0", 0.6f, 0.2f, 0.4f),
				Hit("dashAttack", 0.8f, 0.1f, 0.45f).Event(0.1f, "DashFront", "6_0.3"));
			Controller("GoblinBomber", Hit("attack0", 0.5f, 0.15f, 0.3f), S("idle_sp", 1f, true), S("move_sp", 0.8f, true),
				S("pick", 0.5f, false, "idle_sp"), Cast("throw", 0.6f, 0.3f), S("mortar", 0.6f));
			Controller("GoblinDrummer", S("attack0", 1f).Event(0.25f, "showPon", 1).Event(0.75f, "showPon", -1));
			Controller("GoblinGiant", Hit("attack0", 0.9f, 0.35f, 0.55f),
				Hit("skill", 1.4f, 0.75f, 0.95f).Event(0.3f, "DashFront", "4_0.4").Event(0.8f, "makeHeroBeAtked"));
			Controller("GoblinMage", Cast("attack0", 0.8f, 0.4f));
			Controller("GoblinMohicans", Hit("attack0", 0.6f, 0.2f, 0.4f), Cast("attack1", 0.7f, 0.3f));
			Controller("GoblinShooter", Cast("attack0", 0.8f, 0.45f));
			EngineHost.RegisterAnimatorStates("Bombs", new EngineHost.AnimState("idle", 1f, true), new EngineHost.AnimState("pick", 0.3f, false, "idle"));
			EngineHost.RegisterAnimatorStates("Mortar", new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("shoot", 0.6f, false, "idle").Event(0.3f, "bornExtraDamageObj", Creature.CreatureType.Enemy));

			EngineHost.RegisterPrefab(Goblin, () => Kind<AI_Goblin>("goblin", "Goblin", 30, 6, 120, 180));
			EngineHost.RegisterPrefab(Berserker, () => Kind<AI_Goblin_Berserker>("goblin_berserker", "GoblinBerserker", 50, 9, 140, 120));
			EngineHost.RegisterPrefab(Bomber, BomberKind);
			EngineHost.RegisterPrefab(Drummer, () =>
			{
				GameObject go = Kind<AI_Goblin_Drummer>("goblin_drummer", "GoblinDrummer", 40, 4, 100, 150);
				go.GetComponent<AI_Goblin_Drummer>().inspire_effect_prefab = EngineHost.Prefab("Effects/inspire");
				return go;
			});
			EngineHost.RegisterPrefab("Effects/inspire", () =>
			{
				GameObject go = new GameObject("inspire");
				go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("inspire");
				return go;
			});
			EngineHost.RegisterPrefab(Giant, () =>
			{
				GameObject go = Kind<AI_Goblin_Giant>("goblin_giant", "GoblinGiant", 160, 14, 90, 160, 2);
				go.GetComponent<Monster>().m_isCanFellDown = true;
				// its own drop when slain: the treasures of the list (none in the catalogue yet)
				go.AddComponent<MonsterDeadDropItem>().pass_treature_props_list = new System.Collections.Generic.List<Props>();
				return go;
			});
			EngineHost.RegisterPrefab(Mage, () => Caster<AI_Goblin_Mage>("goblin_mage", "GoblinMage", Flying.MagicBullet, 500));
			EngineHost.RegisterPrefab(ChaosMage, () => Caster<AI_Goblin_Mage>("goblin_mage_chaos", "GoblinMage", Flying.MagicRandomBullet, 500));
			EngineHost.RegisterPrefab(Mohicans, () => Caster<AI_Goblin_Mohicans>("goblin_mohicans", "GoblinMohicans", Flying.Boomerang, 150));
			EngineHost.RegisterPrefab(Shooter, () => Caster<AI_Goblin_Shooter>("goblin_shooter", "GoblinShooter", Flying.Arrow, 600));
			EngineHost.RegisterPrefab(Gate, GateKind);

			Place("level_1_stage_LEFT_Right", Goblin, 3f, 0f);
			Place("level_1_stage_LEFT_Right", Shooter, 5f, 1f);
			Place("level_1_stage_UP_Right", Berserker, 4f, 0f);
			Place("level_1_stage_UP_Right", Mage, 5f, -1f);
			Place("level_1_stage_UP_Right", Drummer, 6f, 1f);
			Place("level_1_stage_DOWN_Right", Mohicans, 3f, 0f);
			Place("level_1_stage_DOWN_Right", Giant, 5f, 0f);
			Place("level_1_room_UP", Gate, 4f, 1f);
			Place("level_2_stage_LEFT_Right", ChaosMage, 5f, -1f);
			StageContents.Add("level_1_room_DOWN", BomberCorner);
			StageContents.Add("level_1_room_LEFT", ChairPusher);
		}

		/// <summary>A goblin kind: the head the drummer's mark sits on.</summary>
		static GameObject Kind<T>(string name, string controller, int hp, int attack, int speed, int reach, int souls = 1) where T : MonsterAI
		{
			GameObject go = MonsterKinds.Kind<T>(name, controller, new Vector2(0.5f, 0.9f), hp, attack, 1, speed, reach, souls);
			Build.Child(go.transform.Find("noumenon/body"), "head", 0f, 0.7f);
			return go;
		}

		static GameObject Caster<T>(string name, string controller, string flying, int reach) where T : MonsterAI
		{
			GameObject go = Kind<T>(name, controller, 35, 7, 110, reach);
			Shoots(go, flying);
			return go;
		}

		static GameObject BomberKind()
		{
			GameObject go = Kind<AI_Goblin_Bomber>("goblin_bomber", "GoblinBomber", 45, 6, 110, 115);
			Anim<Anim_Goblin_Bomber>(go);
			AI_Goblin_Bomber ai = go.GetComponent<AI_Goblin_Bomber>();
			ai.bomb_damage = 12;
			ai.bomb_hard_value = 3;
			Shoots(go, Flying.Bomb);
			return go;
		}

		static GameObject GateKind()
		{
			GameObject go = new GameObject("goblin_gate");
			go.AddComponent<NetworkIdentity>();
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("goblin_gate");
			AI_Goblin_Gate gate = go.AddComponent<AI_Goblin_Gate>();
			gate.isNeedDiscover = true;
			gate.discover_dist = 8f;
			gate.born_goblin_interval = 4f;
			gate.goblin_rogue_prefab = EngineHost.Prefab(Goblin);
			gate.goblin_shooter_prefab = EngineHost.Prefab(Shooter);
			gate.goblin_berserker_prefab = EngineHost.Prefab(Berserker);
			gate.goblin_mage_prefab = EngineHost.Prefab(Mage);
			return go;
		}

		/// <summary>A bomber with its bomb pile behind it and the mortar it carries the bombs to.</summary>
		internal static void BomberCorner(GameStage stage)
		{
			AI_Goblin_Bomber ai = Spawn(stage, Bomber, 3f, 0f).GetComponent<AI_Goblin_Bomber>();
			GameObject bombs = Build.Child(stage.other_layer, "bombs", 4.5f, 0.5f);
			bombs.AddComponent<SpriteRenderer>().sprite = Build.Sprite("bombs");
			Build.Animator(bombs, "Bombs");
			ai.bombs = bombs.transform;

			GameObject mortar = Build.Child(stage.other_layer, "mortar", 6f, -0.5f);
			mortar.AddComponent<NetworkIdentity>();
			Build.Animator(mortar, "Mortar");
			mortar.AddComponent<Entity>();
			GameObject noumenon = Build.Child(mortar.transform, "noumenon");
			noumenon.AddComponent<SpriteRenderer>().sprite = Build.Sprite("mortar");
			Build.Child(noumenon.transform, "damageObject", 0f, 0.5f).AddComponent<DamageInfo>();
			Build.Child(mortar.transform, "shadow");
			mortar.AddComponent<Mortar>().bomb_warning_prefab = EngineHost.Prefab(Flying.BombWarning);
			mortar.AddComponent<Extra_DamageObject>().extra_damageObject = EngineHost.Prefab(Flying.MortarBomb);
			ai.mortar = mortar.transform;
		}

		/// <summary>A goblin behind a chair, which it pushes at the first hero it sees.</summary>
		static void ChairPusher(GameStage stage)
		{
			GameObject goblin = Spawn(stage, Goblin, 4f, 0f);
			GameObject chair = Build.Child(stage.other_layer, "chair", 3.4f, 0f);
			chair.AddComponent<SpriteRenderer>().sprite = Build.Sprite("chair");
			AI_PushChair push = goblin.AddComponent<AI_PushChair>();
			push.chair = chair.transform;
			push.push_stateName = "push";
		}
	}
}
