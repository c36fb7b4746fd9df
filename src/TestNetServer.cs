using UnityEngine;

public class TestNetServer : MonoBehaviour {

	public int serverPort;
	public string serverInfo;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		serverInfo = Network.peerType.ToString () + "  ip: " + Network.player.ipAddress + 
			" connections:" + Network.connections.Length;
	}

	public void startServer()
	{
		// Accepts up to 12 client connections; false turns off NAT punchthrough.
		NetworkConnectionError error = Network.InitializeServer (12,serverPort, false);
		Debug.Log ("start server : " + error.ToString());
	}
}
