using UnityEngine;

public class StateSyn : MonoBehaviour {

	public  int currentHealth;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log (GetComponent<NetworkView> ().isMine);
	}

	/// <summary>
	/// Legacy NetworkView sync. The owner writes currentHealth and other peers read it back. Both
	/// sides must serialize the same single int in the same order.
	/// </summary>
	void OnSerializeNetworkView(BitStream stream , NetworkMessageInfo info)
	{
		int Data = 0;//desired data , default  0
		if (stream.isWriting) 
		{
			Data = currentHealth;
			stream.Serialize (ref Data);
			Debug.Log ("in");
		} 
		else 
		{
			stream.Serialize(ref Data);
			currentHealth = Data;
			Debug.Log ("out");
		}
	}
}
