/*
 * Stores the local IP on Awake and rebuilds a status string each frame from the legacy network
 * peer type. connect() starts a connection to the set address and port and logs the result.
 */
using UnityEngine;

public class TestNetClient : MonoBehaviour {

	public string  ServerIpToConnect;
	public int port;
	public string clientInfo;
	private string clientIp;

	void Awake()
	{
		clientIp = Network.player.ipAddress;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		clientInfo = "" + Network.peerType + "   clientIp: " + clientIp;
	}

	public void connect()
	{
		NetworkConnectionError error = Network.Connect ( ServerIpToConnect, port);
		Debug.Log ("client start connect . " + error);
	}
}
