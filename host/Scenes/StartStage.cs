// The start stage (SceneChange.startStageName), where every run begins: a small room and the hall above it,
// in one scene. SpawnPlayer adds a hero per controller; the heroes fall in, stand up and speak; StartStageCtrl
// opens the room's gate and its twin in the hall (their "open" clips), then enables the gate's way out
// (StartStageGateCollide), which takes everyone up to the hall once all heroes stand in it. The hall's exit to
// the right leads to a stage that GameStageCtrl picks from Stages_List; the entry, on the room's left, has no
// way back; the room and the hall each have their walls (StagesScene.Bounds). "stage" carries GameStartStage,
// which places the heroes; GameSceneChange moves them into the stage.
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex.Host
{
	internal static class StartStageScene
	{
		public const string Name = "level_1_start";
		public const string GateController = "StartGate";

		/// <summary>Where the room's way out and the hall's gate stand.</summary>
		public static readonly Vector3 GatePosition = new Vector3(3f, 0f, 0f);
		public static readonly Vector3 HallGatePosition = new Vector3(0f, 12f, 0f);

		/// <summary>The hall's back wall, where its keepers stand: the stage's upper ground.</summary>
		public const float HallBackY = 14.5f;

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates(GateController,
				new EngineHost.AnimState("closed", 1f, true),
				new EngineHost.AnimState("open", 0.5f, false, "opened"),
				new EngineHost.AnimState("opened", 1f, true));
			EngineHost.RegisterScene(Name, Create);
		}

		static void Create()
		{
			LoadDataScene.GameCamera();

			GameStage stage = LoadDataScene.Stage("stage", Build.Lang("The castle hall", "城堡大厅"));
			stage.up_ground_y = HallBackY;
			// the room's walls, with room to spare around its way in (left) and its gate (right), and the hall's, up to its back
			StagesScene.Bounds(stage.transform, -8f, 8f, -3f, 3f);
			StagesScene.Bounds(stage.transform, -10f, 8.5f, HallGatePosition.y - 1f, HallBackY + 0.5f);
			GameStartStage start = stage.gameObject.AddComponent<GameStartStage>();
			start.player_pos_list = new List<GameObject>
			{
				Build.Child(stage.transform, "player_pos_1", 0f, 0f),
				Build.Child(stage.transform, "player_pos_2", 0f, -0.6f)
			};
			// where the heroes came in from: no way back
			stage.entry_way = Build.Child(stage.transform, "entry_way", -4f, 0f).AddComponent<StageWay>();
			stage.entry_way.inputToMove = DIR.LEFT;
			GameObject exit = Build.Child(stage.transform, "exit_right", 8f, HallGatePosition.y);
			BoxCollider2D exitArea = exit.AddComponent<BoxCollider2D>();
			exitArea.isTrigger = true;
			exitArea.size = new Vector2(0.5f, 2f);
			StageWay way = exit.AddComponent<StageWay>();
			way.wayType = StageWayType.StageExit;
			way.inputToMove = DIR.RIGHT;
			stage.exit_ways.Add(way);

			GameObject ctrlObj = new GameObject("StartStageCtrl");
			StartStageCtrl ctrl = ctrlObj.AddComponent<StartStageCtrl>();
			ctrl.room1_gate = Gate(stage.transform, "room1_gate", GatePosition + new Vector3(0.5f, 0f, 0f));
			ctrl.room1_gate_exit = Gate(stage.transform, "room1_gate_exit", HallGatePosition);
			GameObject wayOut = Build.Child(stage.transform, "gate_way_1", GatePosition.x, GatePosition.y);
			ctrl.gate_way_1 = wayOut.AddComponent<BoxCollider2D>();
			ctrl.gate_way_1.isTrigger = true;
			ctrl.gate_way_1.size = new Vector2(0.6f, 1.5f);
			ctrl.gate_way_1.enabled = false;
			StartStageGateCollide gate = wayOut.AddComponent<StartStageGateCollide>();
			gate.startStageCtrl = ctrl;
			gate.room_index = 1;
			ctrl.spawnPlayer = new GameObject("SpawnPlayer");
			ctrl.spawnPlayer.AddComponent<SpawnPlayer>();
			ctrl.start_player_dialog = Build.Lang("Where... am I?", "我……这是在哪？");

			new GameObject("GameSceneChange").AddComponent<GameSceneChange>();
			StageContents.Fill(Name, stage);
		}

		static Animator Gate(Transform stage, string name, Vector3 position)
		{
			GameObject gate = Build.Child(stage, name, position.x, position.y);
			gate.AddComponent<SpriteRenderer>().sprite = Build.Sprite("gate");
			return Build.Animator(gate, GateController);
		}
	}
}
