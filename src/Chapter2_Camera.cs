using UnityEngine;

namespace Solvenex{
	/// <summary>
	/// Empty camera behaviour with no logic of its own.
	/// </summary>
	public class Chapter2_Camera : MonoBehaviour {
		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
}
