// The tutorial's prefabs of UI and signs:
// - "UI/TutorUI", a hint line the tutorial's parts put on the UI root: "Press", the key's picture and name,
//   the pad button's picture, and what the key does.
// - "UI/question_tip" and "UI/astonish_tip", the "?" and "!" that pop up over a hero (clip
//   "dialogBox_appear").
using UnityEngine;

namespace Solvenex.Host
{
	internal static class TutorUIPrefab
	{
		public const string Path = "UI/TutorUI";
		public const string QuestionTipPath = "UI/question_tip";
		public const string AstonishTipPath = "UI/astonish_tip";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("TipBubble",
				new EngineHost.AnimState("dialogBox_hidden", 1f, true),
				new EngineHost.AnimState("dialogBox_appear", 0.3f, false, "dialogBox_shown"),
				new EngineHost.AnimState("dialogBox_shown", 1f, true));
			EngineHost.RegisterPrefab(Path, Create);
			EngineHost.RegisterPrefab(QuestionTipPath, () => Tip("question_tip"));
			EngineHost.RegisterPrefab(AstonishTipPath, () => Tip("astonish_tip"));
		}

		static GameObject Create()
		{
			GameObject go = new GameObject("TutorUI");
			go.AddComponent<RectTransform>();
			TutorUI tutor = go.AddComponent<TutorUI>();
			tutor.press_text = Build.Text(go.transform, "press", "", -200f, 0f);
			tutor.keyboard_image = Build.Image(go.transform, "key_image", "key", -100f, 0f);
			tutor.keyboard_text = Build.Text(tutor.keyboard_image.transform, "key_name", "");
			tutor.joystick_image = Build.Image(go.transform, "pad_image", "pad", -20f, 0f);
			tutor.action_text = Build.Text(go.transform, "action", "", 100f, 0f);
			return go;
		}

		static GameObject Tip(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
			Build.Animator(go, "TipBubble");
			return go;
		}
	}
}
