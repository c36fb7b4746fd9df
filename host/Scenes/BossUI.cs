// The boss and ending screens of LoadData's UI_Root, and the boss status prefabs:
// - GameUI_Canvas/BossUI (BossUICtrl): the boss's intro and painting, which its "actived" clip shows when a boss
//   fight starts (the clip ends with the PaintingEnd event, which gives the heroes their input back); the boss
//   status is put under it.
// - "UI/Game/BossStatus" (one boss) and "UI/Game/BossStatus_1" (two): BossStatusUI with a portrait, an
//   hp bar per boss (the screen shows a bar's fill) and the shaking line a boss says when it changes its ways.
// - Menu_Canvas/ClearOverAnim and ClearOverMenu: the ending banner and the line under it, hidden until the final
//   room is cleared; ClearOverMenu then takes the game back to the main menu.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class BossUI
	{
		public const string StatusPath = "UI/Game/BossStatus";
		public const string StatusManyPath = "UI/Game/BossStatus_1";
		public const string Controller = "BossUI";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates(Controller,
				new EngineHost.AnimState("idle", 1f, true),
				new EngineHost.AnimState("actived", 3f, false, "idle").Event(2.9f, "PaintingEnd"));
			EngineHost.RegisterPrefab(StatusPath, () => Status("BossStatus", 1));
			EngineHost.RegisterPrefab(StatusManyPath, () => Status("BossStatus_1", 2));
		}

		/// <summary>Adds the boss screen and the ending screens to UI_Root.</summary>
		public static void Add(Transform uiRoot)
		{
			Transform gameCanvas = uiRoot.Find("GameUI_Canvas");
			GameObject boss = Build.At(gameCanvas, "BossUI");
			boss.AddComponent<RectTransform>();
			BossUICtrl ctrl = boss.GetComponent<BossUICtrl>() ?? boss.AddComponent<BossUICtrl>();
			Build.Animator(boss, Controller);
			ctrl.boss_intro = Build.Image(boss.transform, "boss_intro", "boss_intro", 500f, -300f).rectTransform;
			ctrl.boss_painting = Build.Image(boss.transform, "boss_painting", "boss_painting").rectTransform;

			Transform menuCanvas = uiRoot.Find("Menu_Canvas");
			GameObject banner = Build.Child(menuCanvas, "ClearOverAnim", 0f, 200f, false);
			Build.Text(banner.transform, "text", "The end");
			Build.Text(banner.transform, "thanks", "You have cleared the game. Thank you for playing!", 0f, -80f);
			banner.AddComponent<ClearOverAnim>();
			GameObject menu = Build.Child(menuCanvas, "ClearOverMenu", 0f, -200f, false);
			Build.Text(menu.transform, "text", "A new round awaits...");
			menu.AddComponent<ClearOverMenu>();
		}

		/// <summary>A boss status: the portrait, count hp bars and the dialog line.</summary>
		static GameObject Status(string name, int count)
		{
			GameObject panel = new GameObject(name);
			panel.AddComponent<RectTransform>();
			BossStatusUI status = panel.AddComponent<BossStatusUI>();
			status.head_portrait = Build.Image(panel.transform, "head_portrait", "boss_portrait", -100f, 0f);
			status.hpBar_list = new List<Image>();
			for (int i = 0; i < count; i++)
				status.hpBar_list.Add(Build.Image(panel.transform, count == 1 ? "boss hp" : "boss " + (i + 1) + " hp", Screenshot.BarSprite, 300f, -40f * i));
			GameObject dialog = Build.Child(panel.transform, "dialog_bg", 0f, 80f, false);
			dialog.AddComponent<RectTransform>();
			Build.Image(dialog.transform, "dialog", "boss_dialog");
			status.change_stage_dialog = Build.Sprites("boss_dialog_1", "boss_dialog_2");
			return panel;
		}
	}
}
