// What the boss rooms hold beside their bosses: the boss-intro videos of the goblin king's hall (the video is
// inert here; its actors play their parts). Far to the right of the hall, out of the fight's way, under
// "videos": the king walking in, firing at a defier and walking out as his gate closes (VideoGoblinKing,
// VideoGoblinKingDefier), and the tank chase (VideoGoblinTank: the tank fires, rolls left pushed by three
// drudges while the king cheers, a fleeing hero stand-in ahead of it and the video's own camera panning).
// - "Monsters/Bosses/big_head" (AI_Boss_Big_Head), the rooted plant head behind the nightmare gate: the room is
//   entered from the left and he sits right of the slime king, firing left; when a hero comes within 12 on x
//   he grows brambles near the heroes (bramble_attacker), plant shooters on his four places, and sprays 10-15
//   poisonous shots (attack0, EvtBornBullet). He is one of the room's bosses (BossRooms places him): the chest
//   and the way out wait for both.
using UnityEngine;

namespace Solvenex.Host
{
	internal static class BossExtras
	{
		public const string VideoGateController = "VideoGate";
		public const string BigHeadPath = "Monsters/Bosses/big_head";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates(VideoGateController,
				new EngineHost.AnimState("opened", 1f, true),
				new EngineHost.AnimState("close", 0.5f, false, "closed"),
				new EngineHost.AnimState("closed", 1f, true));
			StageContents.Add("boss_goblin_king", GoblinKingVideos);
			EngineHost.RegisterAnimatorStates("BigHead", BossPrefabs.States(
				new EngineHost.AnimState("attack0", 1f, false, "idle").Event(0.5f, "EvtBornBullet")));
			EngineHost.RegisterPrefab(BigHeadPath, () =>
			{
				GameObject go = BossPrefabs.Boss<MonsterAnim>("big_head", "BigHead", new Vector2(2f, 2f), 450, 12, 0);
				AI_Boss_Big_Head ai = go.AddComponent<AI_Boss_Big_Head>();
				ai.born_PlantShooter_pos1 = Build.Child(go.transform, "shooter_pos1", 4f, 2f).transform;
				ai.born_PlantShooter_pos2 = Build.Child(go.transform, "shooter_pos2", 4f, -2f).transform;
				ai.born_PlantShooter_pos3 = Build.Child(go.transform, "shooter_pos3", 7f, 2.5f).transform;
				ai.born_PlantShooter_pos4 = Build.Child(go.transform, "shooter_pos4", 7f, -2.5f).transform;
				ai.BrambleAttacker_prefab = EngineHost.Prefab(PlantPrefabs.Bramble);
				ai.PlantShooter_prefab = EngineHost.Prefab(PlantPrefabs.Shooter);
				ai.boss_bullet_prefab = EngineHost.Prefab(Flying.BossSpit);
				return go;
			});
		}

		/// <summary>The goblin king's intro videos, far right of his hall.</summary>
		static void GoblinKingVideos(GameStage stage)
		{
			Transform videos = Build.Child(stage.transform, "videos", 200f, 0f).transform;

			GameObject gate = Build.Child(videos, "video_gate", 6f, 0f);
			gate.AddComponent<SpriteRenderer>().sprite = Build.Sprite("gate");
			Build.Animator(gate, VideoGateController);
			Animator king = BossPrefabs.GoblinCrew(videos, "video_goblin_king", 12f, 0f);
			king.gameObject.AddComponent<VideoGoblinKing>().gate = gate;
			BossPrefabs.GoblinCrew(videos, "video_defier", -2f, 1f).gameObject.AddComponent<VideoGoblinKingDefier>();

			// far off: the chase removes the stage's passing things right of the tank as it rolls left (3.5 a second)
			Transform chase = Build.Child(videos, "video_tank_chase", 3000f, 0f).transform;
			GameObject tank = Build.Child(chase, "tank");
			tank.AddComponent<SpriteRenderer>().sprite = Build.Sprite("goblin_tank");
			VideoGoblinTank video = tank.AddComponent<VideoGoblinTank>();
			video.tank_animator = Build.Animator(tank, "GoblinTank");
			video.king_animator = BossPrefabs.GoblinCrew(tank.transform, "king", 0f, 2f);
			video.d1_animator = BossPrefabs.GoblinCrew(tank.transform, "drudgery0", 2f, 0.4f);
			video.d2_animator = BossPrefabs.GoblinCrew(tank.transform, "drudgery1", 2f, 0f);
			video.d3_animator = BossPrefabs.GoblinCrew(tank.transform, "drudgery2", 2f, -0.4f);
			video.character_transform = Build.Child(chase, "fleeing_hero").transform;
			video.main_camera = Build.Child(chase, "video_camera", 0f, 0f).transform;
		}
	}
}
