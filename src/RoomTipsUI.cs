using UnityEngine;

/// <summary>
/// Empty component, used only as a marker.
/// </summary>
public class RoomTipsUI : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
