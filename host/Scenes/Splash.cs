// The first scene (build index 0): the studio logo, whose clip's end event (SyncSceneLoad.LoadAnimEnd) shows
// the loading animation while "MainMenu" loads behind it; the "ResolutionMgr" that SyncSceneLoad asks for the
// best resolution; SteamScript, which stays for the whole run.
using UnityEngine;

namespace Solvenex.Host
{
	internal static class SplashScene
	{
		public const string Name = "Splash";

		public static void Register()
		{
			EngineHost.RegisterAnimatorStates("StudioLogo", new EngineHost.AnimState("studioLogo", 1f).Event(1f, "LoadAnimEnd"));
			EngineHost.RegisterAnimatorStates("Loading", new EngineHost.AnimState("loading", 1f, true));
			EngineHost.RegisterScene(Name, Create);
		}

		static void Create()
		{
			GameObject canvas = new GameObject("Canvas");
			GameObject logo = Build.Image(canvas.transform, "logo", "studio_logo").gameObject;
			Build.Animator(logo, "StudioLogo");
			SyncSceneLoad load = logo.AddComponent<SyncSceneLoad>();
			load.loading_anim = logo;
			load.loading = Build.Image(canvas.transform, "loading", "loading", 0f, -400f).gameObject;
			load.loading.SetActive(false);
			Build.Animator(load.loading, "Loading");

			new GameObject("ResolutionMgr").AddComponent<ResolutionMgr>();
			new GameObject("SteamScript").AddComponent<SteamScript>();
		}
	}
}
