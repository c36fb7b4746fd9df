// The death screens of LoadData's UI_Root. Under Menu_Canvas: the "game over" banner (GameOverAnim), shown once
// every hero is down, then the game-over menu sliding up from below the screen, its restart entry with the key
// that picks it (the picture and name InputMapping gives). Under GameUI_Canvas: the revive bar (ReviveUI) with the
// tip over a fallen hero, and the red edge of the screen (BloodEdg) when a hero is low on hp. (The game over also
// hides the boss screen and the tip boxes, which the bosses' and items' builders make.)
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class GameOverUI
	{
		public static void Add(Transform uiRoot)
		{
			// UI positions are pixels: the UI camera is as high as the screen in them, so a point of the
			// stage turns into the UI point over it (the revive bar over a hero)
			uiRoot.Find("UI_Camera").GetComponent<Camera>().orthographicSize = 540f;

			Transform menuCanvas = uiRoot.Find("Menu_Canvas");
			GameObject banner = Build.Child(menuCanvas, "GameOverAnim", 0f, 200f, false);
			Build.Text(banner.transform, "text", "Game over");
			banner.AddComponent<GameOverAnim>();
			GameOverMenu(menuCanvas);

			Transform gameCanvas = uiRoot.Find("GameUI_Canvas");
			ReviveUI(gameCanvas);
			GameObject blood = Build.Child(gameCanvas, "BloodEdg");
			blood.AddComponent<RectTransform>();
			Image edge = Build.Image(blood.transform, "edg", "blood_edge");
			edge.gameObject.AddComponent<RectTransform>();
			edge.color = Color.clear;
			blood.AddComponent<BloodEdg>();
		}

		/// <summary>The game-over menu, below the screen until every hero is down: the restart entry with
		/// its key.</summary>
		static void GameOverMenu(Transform canvas)
		{
			GameObject panel = Build.Child(canvas, "GameOverMenu", 0f, -744f);
			GameOverMenu over = panel.AddComponent<GameOverMenu>();
			over.menu_sprite_list = Build.Sprites("restart_en", "restart_zh");
			Image entry = Build.Image(panel.transform, "restart", "restart_en");
			Build.Text(entry.transform, "text", "Press to try again", 0f, -60f);
			CharacterInfoPrefab.KeySprite(entry.transform, "key", 250f, -60f);
			over.menuList = new List<GameObject> { entry.gameObject };
		}

		/// <summary>The revive bar, off screen until a hero falls: the tip with its bobbing arrow over the
		/// fallen hero, and the bar the saver's arrow runs along, with the zone where a second press revives.</summary>
		static void ReviveUI(Transform canvas)
		{
			GameObject panel = Build.Child(canvas, "ReviveUI");
			ReviveUI revive = panel.AddComponent<ReviveUI>();
			Transform tip = Build.Child(panel.transform, "tips_ui", -10000f, -10000f).transform;
			Build.Text(tip, "text", "Help me up", 0f, 40f);
			Build.Image(tip, "arrow", "revive_arrow");
			Transform bar = Build.Child(panel.transform, "saving_ui", -10000f, -10000f).transform;
			Build.Image(bar, "bar", "revive_bar");
			Build.Text(bar, "text", "Press again in the zone", 0f, 90f);
			revive.activeArea = Build.Image(bar, "active_area", "revive_zone").gameObject;
			revive.stateArrow = Build.Image(bar, "state_arrow", "revive_state").gameObject;
		}
	}
}
