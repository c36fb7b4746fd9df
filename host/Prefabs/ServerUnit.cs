// The LAN screen's server row (LanCoopUI.server_unit_prefab): the server's name, its player count, and the
// marks for the clicked and the selected row; a click on it picks that server.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Solvenex.Host
{
	internal static class ServerUnitPrefab
	{
		public const string Path = "UI/ServerUnit";

		public static void Register()
		{
			EngineHost.RegisterPrefab(Path, Create);
		}

		static GameObject Create()
		{
			GameObject row = new GameObject("ServerUnit");
			ServerUnitUI unit = row.AddComponent<ServerUnitUI>();
			unit.name_text = Build.Text(row.transform, "name", "");
			unit.num_text = Build.Text(row.transform, "num", "", 300f, 0f);
			unit.clicked_img = Build.Image(row.transform, "clicked", "clicked");
			unit.clicked_img.enabled = false;
			unit.selected_img = Build.Image(row.transform, "selected", Build.HighlightSprite);
			unit.selected_img.enabled = false;
			// a copy's click goes to the copy's own row
			Pointer.On(row, EventTriggerType.PointerClick, data => ((PointerEventData)data).pointerPress.GetComponent<ServerUnitUI>().OnClickItem());
			return row;
		}
	}
}
