/*
 * Networked test component. ChangeColor sets every child sprite's alpha to alpha / 255, and Update
 * takes no action.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
	public class TestNetTransform : NetworkBehaviour {

		public bool isChange;
		
		public GameObject prefab;

		public int alpha = 65;

		public TestNetTransform () 
		{}

		// Use this for initialization
		void Start () 
		{

		}
		
		// Update is called once per frame
		void Update () 
		{
			if( isChange ) {
			}
		}

		void ChangeColor()
		{
			SpriteRenderer[] sprs = GetComponentsInChildren<SpriteRenderer>();
			
			foreach(SpriteRenderer spr in sprs)
			{
				Color temp = spr.color;
				// The float divisor keeps 65 from becoming 0; it gives about 0.255.
				temp.a = alpha / 255.0f;
				spr.color = temp;
			}
		}
	}
}
