// "UI/DialogBox" (Creature.Talking): the speech bubble over a creature: its text, its box, and the "press a
// key" prompt with the key's picture.
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex.Host
{
	internal static class DialogBoxPrefab
	{
		public const string Path = "UI/DialogBox";

		public static void Register()
		{
			EngineHost.RegisterPrefab(Path, Create);
		}

		static GameObject Create()
		{
			GameObject box = new GameObject("DialogBox");
			box.AddComponent<RectTransform>();
			DialogBox dialog = box.AddComponent<DialogBox>();
			GameObject bg = Build.Image(box.transform, "bg", "dialog_box").gameObject;
			dialog.bgTransform = bg.GetComponent<RectTransform>();
			dialog.contentText = Build.Text(bg.transform, "content", "");
			dialog.continue_string = Build.Lang("Press to go on", "按键继续");
			GameObject tips = Build.Child(box.transform, "tips", 0f, -60f, false);
			tips.AddComponent<RectTransform>();
			Build.Text(tips.transform, "tips_text", "");
			CharacterInfoPrefab.KeySprite(tips.transform, "key_image", 150f);
			return box;
		}
	}
}
