using UnityEngine;
using Steamworks;

public class Test_Steamworks : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Steam is only queried once SteamManager reports it is initialized; otherwise only a
		// notice is logged.
		if (SteamManager.Initialized) {
			string name = SteamFriends.GetPersonaName ();
			Debug.Log (name);
		}
		else {
			Debug.Log ("steamManager no init");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
