// Stand-in for SteamManager, the MonoBehaviour that starts the Steam API and that the game reads as
// SteamManager.Initialized. Initialized is what SteamAPI.Init() answered, asked once; here that is false,
// since the Steam client is absent, and nothing can set it otherwise.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
	private static readonly bool s_Initialized = SteamAPI.Init();

	public static bool Initialized
	{
		get
		{
			return s_Initialized;
		}
	}
}
