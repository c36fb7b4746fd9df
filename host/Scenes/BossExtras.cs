// What the boss rooms hold beside their bosses: the boss-intro videos of the goblin king's hall (the video is
// inert here; its actors play their parts). Far to the right of the hall, out of the fight's way, under
// "videos": the king walking in, firing at a defier and walking out as his gate closes (VideoGoblinKing,
// VideoGoblinKingDefier), and the tank chase (VideoGoblinTank: the tank fires, rolls left pushed by three
// drudges while the king cheers, a fleeing hero stand-in ahead of it and the video's own camera panning).
using UnityEngine;

namespace Solvenex.Host
{
	internal static class BossExtras
	{
		public const string VideoGateController = "VideoGate";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates(VideoGateController,
				new EngineHost.AnimState("opened", 1f, true),
				new EngineHost.AnimState("close", 0.5f, false, "closed"),
				new EngineHost.AnimState("closed", 1f, true));
			StageContents.Add("boss_goblin_king", GoblinKingVideos);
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

			Transform chase = Build.Child(videos, "video_tank_chase", 40f, 0f).transform;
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
