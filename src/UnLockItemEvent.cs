/*
 * Saves Time.timeScale and freezes time when the unlock animation starts, restoring the saved
 * scale when it ends.
 */
using UnityEngine;

public class UnLockItemEvent : MonoBehaviour {

	private float oldTimeSacle;
	void Start () {

	}
	
	void StartUnLockAnim(){
	
		oldTimeSacle = Time.timeScale;
		Time.timeScale = 0;
	}

	public void EndUnLockAnim(){
	
		Time.timeScale = oldTimeSacle;
	}


	void DestroySelf () {
		GameObject.Destroy (gameObject);
	}
}
