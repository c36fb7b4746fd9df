// The demon lord's room ("boss_demon_lord") and its boss in two forms.
// - "Monsters/Bosses/demon_lord": AI_Boss_DemonLord (BossDemonLord_sortingFront), who speaks from his platform,
//   strikes the heroes with demon power (attack0, EvtPhase1AtkCastExplosion), comes down (discover,
//   EvtOvrdToFlyAnim) once the room's monster layer holds him and his second form's three parts, then flies
//   (its controller "DemonLordFly": crystal bullets, attack0/attack2 with EvtFlyBulletAtk, a charge attack1,
//   the evil explosion of EvtNearExplosion, whose field only Easy and Nightmare cast) and walks ("DemonLordWalk":
//   demon orbs, EvtWalkCastBullet, and a strike), each ended by discover. Beaten, he goes to his phase 3 place, the
//   heroes walk up to him, one of them speaks, he speaks his last lines and dies (die: EvtTurnToP2, EvtChangePhase3),
//   then is gone (DestorySelf).
// - The second form: a body (AI_Boss_DemonLord_Final, on "DemonLordFinal") and two hands (AI_Boss_Demonlord_LHand
//   on the left, "DemonLordHand") parked in the monster layer, born when the first form dies; the boss bar turns
//   to the body; the hands charge and smash, the body casts crystal bullets and demon power (Nightmare faster and
//   wider, Easy narrower); dead (die: EvtDie, EvtDieOver), the way tip shows, the exit moves and the gate opens to
//   the final room. The room's burning floor (Boss_DemonLord_Environment) lights with the second form.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class DemonLordRoom
	{
		public const string DemonLordPath = "Monsters/Bosses/demon_lord";
		public const string FinalPath = "Monsters/Bosses/demon_lord_final";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("DemonLordPlatform", BossPrefabs.States(
				new EngineHost.AnimState("attack0", 1.2f, false, "idle").Event(0.6f, "EvtPhase1AtkCastExplosion"),
				new EngineHost.AnimState("attack1", 0.8f, false, "idle"),
				new EngineHost.AnimState("discover", 1f, false, "idle").Event(0.95f, "EvtOvrdToFlyAnim"),
				FirstFormDies()));
			EngineHost.RegisterAnimatorStates("DemonLordFly", BossPrefabs.States(
				new EngineHost.AnimState("attack0", 1f, false, "idle").Event(0.5f, "EvtFlyBulletAtk"),
				new EngineHost.AnimState("attack1", 1.2f, false, "idle").Enable("noumenon/damageObject", 0.3f, 0.9f),
				new EngineHost.AnimState("attack2", 1.2f, false, "idle").Event(0.6f, "EvtNearExplosion"),
				new EngineHost.AnimState("discover", 0.8f, false, "idle").Event(0.75f, "EvtOvrdToWalkAnim"),
				FirstFormDies()));
			EngineHost.RegisterAnimatorStates("DemonLordWalk", BossPrefabs.States(
				new EngineHost.AnimState("attack0", 1f, false, "idle").Event(0.5f, "EvtWalkCastBullet"),
				new EngineHost.AnimState("attack1", 1f, false, "idle").Enable("noumenon/damageObject", 0.3f, 0.7f),
				new EngineHost.AnimState("discover", 0.8f, false, "idle").Event(0.75f, "EvtOvrdToFlyAnim"),
				FirstFormDies()));
			EngineHost.RegisterAnimatorStates("DemonLordFinal", BossPrefabs.States(
				new EngineHost.AnimState("born", 1.5f, false, "idle").Event(0.2f, "flashScreen"),
				new EngineHost.AnimState("attack0", 1.2f, false, "idle").Event(0.6f, "EvtChargeMiddleExplosion"),
				new EngineHost.AnimState("attack1", 1f, false, "idle").Event(0.5f, "EvtBulletMiddleCast"),
				new EngineHost.AnimState("attack2", 0.6f, false, "idle").Event(0.5f, "EvtDoSmashTop"),
				new EngineHost.AnimState("attack3", 0.6f, false, "idle").Event(0.5f, "EvtDoSmashBottom"),
				new EngineHost.AnimState("die", 2f, false).Event(0.5f, "EvtDie").Event(1.5f, "EvtDieOver")));
			EngineHost.RegisterAnimatorStates("DemonLordHand",
				new EngineHost.AnimState("parked", 1f, true),
				new EngineHost.AnimState("born", 1.5f, false, "idle"),
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("attack0", 1.2f, false, "idle").Enable("noumenon/damageObject", 0.3f, 1f),
				new EngineHost.AnimState("attack1", 0.8f, false, "idle").Enable("noumenon/damageObject", 0.3f, 0.6f)
					.Event(0.4f, "EvtHandSmashCastExplosion"),
				new EngineHost.AnimState("die", 1f, true));
			EngineHost.RegisterAnimatorStates("ScreenCover",
				new EngineHost.AnimState("idle", 1f, true), new EngineHost.AnimState("born", 0.3f, false, "idle"));
			EngineHost.RegisterPrefab(DemonLordPath, DemonLord);
			EngineHost.RegisterPrefab(FinalPath, () => BossPrefabs.Boss<MonsterAnim>("demon_lord_final", "DemonLordFinal", new Vector2(3f, 3f), 1200, 16, 0));
			StageContents.Add("boss_demon_lord", Room);
		}

		/// <summary>The first form's death: it turns into the second (EvtTurnToP2, EvtChangePhase3, whose input
		/// comes back 2.5 s later) and is gone after that (DestorySelf), its body no more to strike.</summary>
		static EngineHost.AnimState FirstFormDies()
		{
			return new EngineHost.AnimState("die", 3.5f, false).Event(0.3f, "EvtTurnToP2").Event(0.6f, "EvtChangePhase3").Event(3.3f, "DestorySelf");
		}

		static AnimatorOverrideController Override(string controller)
		{
			AnimatorOverrideController ovrd = new AnimatorOverrideController();
			ovrd.runtimeAnimatorController = EngineHost.AnimatorController(controller);
			return ovrd;
		}

		static GameObject DemonLord()
		{
			GameObject go = BossPrefabs.Boss<MonsterAnim>("demon_lord", "DemonLordPlatform", new Vector2(1.6f, 2.2f), 900, 15, 200);
			go.AddComponent<BossDemonLord_sortingFront>();
			AI_Boss_DemonLord ai = go.AddComponent<AI_Boss_DemonLord>();
			ai.OnPlatform_ovrd = Override("DemonLordPlatform");
			ai.fly_ovrd = Override("DemonLordFly");
			ai.walk_ovrd = Override("DemonLordWalk");
			ai.demon_soldier = EngineHost.Prefab(MonsterPrefabs.GuardPath);
			ai.demon_mage = ai.demon_soldier;
			ai.demon_imp = ai.demon_soldier;
			ai.demon_dog = ai.demon_soldier;
			ai.fly_bullet_prefab = EngineHost.Prefab(Missiles.MagicCrystal);
			ai.walk_bullet_prefab = EngineHost.Prefab(Missiles.DemonOrb);
			ai.cam_limit = new Vector2(-2f, 18f);
			ai.fly_limit_x = new Vector2(-1f, 17f);
			ai.fly_limit_y = new Vector2(-3f, 2f);
			ai.p2_body_pos = new Vector3(14f, 0f, 0f);
			ai.p2_lHand_pos = new Vector3(12f, 2f, 0f);
			ai.p2_rHand_pos = new Vector3(12f, -2f, 0f);
			ai.m_startDialog = Build.Langs("So you have come this far.", "你们竟然走到了这里。");
			ai.m_deadDialog = Build.Langs("This is not my true form!", "这不是我真正的样子！");
			ai.player_dialog = Build.Langs("Is it over?", "结束了吗？");
			return go;
		}

		/// <summary>The room, 20 either side: the demon lord on his platform, his second form parked in the
		/// monster layer, the wall that closes the fight, the places he goes to and the burning floor.</summary>
		static void Room(GameStage stage)
		{
			Monster lord = BossRooms.Boss(stage, DemonLordPath, 8f, 1f);
			Monster final = BossRooms.Boss(stage, FinalPath, 30f, 0f);
			BossRooms.Room(stage, lord);
			// his code moves the way out to x 18 when the second form dies
			BossRooms.Wide(stage, 20f);
			foreach (StageWay way in stage.exit_ways)
			{
				if (way.GetComponentInChildren<GateOpenWhenBossDie>() != null)
					way.GetComponentInChildren<GateOpenWhenBossDie>().boss = final;
			}

			AI_Boss_DemonLord ai = lord.GetComponent<AI_Boss_DemonLord>();
			Transform other = stage.transform.Find("entity/other");
			ai.air_wall = Build.Child(other, "air_wall", -2f, 0f).AddComponent<BoxCollider2D>();
			ai.air_wall.enabled = false;
			ai.summon_area = Build.Child(other, "summon_area", 8f, 0f).AddComponent<BoxCollider2D>();
			ai.join_pos = Build.Child(other, "join_pos", 16f, 0f).transform;
			ai.phase_3_pos = Build.Child(other, "phase_3_pos", 12f, 0f).transform;
			ai.p2_body = final.gameObject;
			ai.p2_lHand = Hand(stage, "demon_lord_lHand");
			ai.p2_rHand = Hand(stage, "demon_lord_rHand");
			ai.p2_lHand.AddComponent<AI_Boss_Demonlord_LHand>();

			GameObject fire = Build.Child(other, "demon_lord_environment", 8f, 0f, false);
			Hurting(fire);
			Boss_DemonLord_Environment environment = fire.AddComponent<Boss_DemonLord_Environment>();
			environment.fire_damage = 10;
			environment.fire_top_db = Fire(fire, "fire_top", 2.5f);
			environment.fire_down_db = Fire(fire, "fire_down", -3.5f);
			environment.fire_right_db = Fire(fire, "fire_right", 0f);
			environment.fire_right_db.transform.localPosition = new Vector3(11f, 0f, 0f);
			// the right one stands across the floor's end
			environment.fire_right_db.size = new Vector2(0.5f, 6f);
			ai.p2_environment = fire;

			AI_Boss_DemonLord_Final body = final.gameObject.AddComponent<AI_Boss_DemonLord_Final>();
			body.lHand_obj = ai.p2_lHand;
			body.rHand_obj = ai.p2_rHand;
			ai.p2_lHand.GetComponent<AI_Boss_Demonlord_LHand>().boss_final = body;
			body.bullet_prefab = EngineHost.Prefab(Missiles.MagicCrystal);
			body.boss_atk_top_p = Build.Child(other, "boss_atk_top_p", 12f, 1f).transform;
			body.boss_atk_bottom_p = Build.Child(other, "boss_atk_bottom_p", 12f, -1f).transform;
			// they stop the heroes' moves (MoveCollideDetector); they go with the body, parked until it comes
			body.common_move_collider_obj = Build.Child(final.transform, "common_move_collider");
			body.common_move_collider_obj.AddComponent<BoxCollider2D>().size = new Vector2(2f, 6f);
			body.common_move_collider_obj.tag = "move_collider";
			body.skull_move_collider = Build.Child(final.transform, "skull_move_collider").AddComponent<BoxCollider2D>();
			body.skull_move_collider.tag = "move_collider";
			body.skull_move_collider.enabled = false;
			body.way_tip_effect_obj = Build.Child(other, "way_tip_effect", 17f, 0f, false);
			body.screen_cover = Build.Animator(Build.Child(GameObject.Find("MainCamera").transform, "screen_cover"), "ScreenCover");
		}

		/// <summary>A hand of the second form: its animator, a hit box, parked in the monster layer.</summary>
		static GameObject Hand(GameStage stage, string name)
		{
			GameObject go = Build.Child(stage.transform.Find("entity/monster"), name, 30f, 0f);
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Build.Animator(go, "DemonLordHand");
			Hurting(go);
			GameObject damage = Build.Child(Build.Child(go.transform, "noumenon").transform, "damageObject");
			BoxCollider2D hit = damage.AddComponent<BoxCollider2D>();
			hit.isTrigger = true;
			hit.size = new Vector2(2f, 1f);
			hit.enabled = false;
			damage.AddComponent<DamageInfo>().tag = "eDamage_collider";
			return go;
		}

		/// <summary>What hurts the heroes, known as the hitter (a Rigidbody2D with its Entity).</summary>
		static void Hurting(GameObject go)
		{
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<Entity>();
		}

		/// <summary>A burning strip of the floor, its hit box turned on and off by the environment.</summary>
		static BoxCollider2D Fire(GameObject environment, string name, float y)
		{
			BoxCollider2D box = Build.Child(environment.transform, name, 0f, y).AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			box.size = new Vector2(20f, 0.5f);
			box.gameObject.AddComponent<DamageInfo>().tag = "eDamage_collider";
			return box;
		}
	}
}
