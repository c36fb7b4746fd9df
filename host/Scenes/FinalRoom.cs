// What the final room ("chapterFinal_dukeSecretRoom_firstRound", after the demon lord) holds: the networked
// ChapterFinal_DukeSecretRoom_FirstRound, which walks the heroes in, throws a dagger at each, walks a hooded
// figure in from the left, turns it into the earl, who taunts them; then the round goes up, the record is
// saved and the ending screens show (ClearOverMenu then goes back to the main menu). The figure and the earl
// wait off screen; the dagger is a prefab; the blood and the earl's summoning are effects EffectsMgr hands out
// (BossPrefabs' effects).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex.Host
{
	internal static class FinalRoom
	{
		public const string Scene = "chapterFinal_dukeSecretRoom_firstRound";
		public const string DaggerPath = "Items/flying_dagger";
		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("FlyingDagger",
				new EngineHost.AnimState("fly", 1f, true),
				new EngineHost.AnimState("hit", 0.5f, true));
			EngineHost.RegisterAnimatorStates("HoodedFigure",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("move", 0.8f, true));
			EngineHost.RegisterAnimatorStates("FinalEarl",
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("talking", 1f, false, "idle"));
			EngineHost.RegisterPrefab(DaggerPath, Dagger);
			StageContents.Add(Scene, Fill);
		}

		static void Fill(GameStage stage)
		{
			// the blood of the daggers, the dust where a struck hero falls, the earl's summoning
			BossPrefabs.GiveEffects();
			GameObject go = new GameObject("ChapterFinal_DukeSecretRoom_FirstRound");
			go.AddComponent<NetworkIdentity>();
			ChapterFinal_DukeSecretRoom_FirstRound room = go.AddComponent<ChapterFinal_DukeSecretRoom_FirstRound>();
			room.flying_dagger = EngineHost.Prefab(DaggerPath);
			room.npcMysterious = Build.Child(stage.transform, "hooded_figure", 50f, 30f);
			room.npcMysterious.AddComponent<SpriteRenderer>().sprite = Build.Sprite("hooded_figure");
			Build.Animator(room.npcMysterious, "HoodedFigure");
			// the earl: a story NPC, off screen until he is summoned
			room.npcEarl = Chapter0Scene.EarlBody(stage.transform, "final_earl", new Vector3(50f, 30f, 0f), "FinalEarl");
			room.npcEarl.AddComponent<StoryNPC>();
			room.earl_dialog = Build.Langs(
				"You came all this way for a crown of ash.", "你们千辛万苦，只为了一顶灰烬之冠。",
				"This castle is mine, and so are you. Again!", "这座城堡是我的，你们也是。再来一次吧！");
		}

		static GameObject Dagger()
		{
			GameObject go = new GameObject("flying_dagger");
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite("flying_dagger");
			Build.Animator(go, "FlyingDagger");
			return go;
		}
	}
}
