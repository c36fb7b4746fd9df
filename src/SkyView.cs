/*
 * Spreads the sky across the stage width and drags it along with the camera. Start makes this
 * object the first of tile_num tiles and clones the rest into skyV_list under the same parent.
 * Update moves each listed tile by the camera's local x change times v_rate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Solvenex
{
	public class SkyView : MonoBehaviour 
	{
		[NonSerialized]
		public int tile_num = 1;

		public float width;

		[SerializeField]
		private float init_y;		//场景windows init position 

		private List<GameObject> skyV_list;		//场景上所有天空views

		public float v_rate = 1;		//视角移动速率

		private Vector3 cam_last_pos = Vector3.zero;

		void Start ()
		{
			skyV_list = new List<GameObject>();
			skyV_list.Add(this.gameObject);

			transform.localPosition = new Vector3(-(width - 0.01f) * (tile_num - 1) / 2, init_y, 0.5f);

			for( int index = 1; index < tile_num; ++ index ) {
				GameObject newV = Instantiate(this.gameObject) as GameObject;
				DestroyImmediate(newV.GetComponent<SkyView>());
				newV.transform.SetParent(transform.parent, false);
				// Clone z is 0.5 + 0.002 * tile_num, so with 4 tiles the clones sit at 0.508 while
				// the original stays at 0.5.
				newV.transform.localPosition = new Vector3((width - 0.01f) * (index - (tile_num - 1) / 2f), init_y, 0.5f + 0.002f * tile_num);

				skyV_list.Add(newV);
			}

			// After this, width is the full strip width, not the width of one tile.
			width = width * tile_num;
		}

		void Update ()
		{
			if( Vector3.zero == cam_last_pos )
			{
				cam_last_pos = Camera.main.transform.localPosition;
				return;
			}

			if( cam_last_pos == Camera.main.transform.localPosition)
				return;

			float view_offset = (Camera.main.transform.localPosition.x - cam_last_pos.x) * v_rate;

			for(int i = 0; i < skyV_list.Count; i ++)
			{
				Vector3 temp = skyV_list[i].transform.localPosition;
				temp.x += view_offset;
				skyV_list[i].transform.localPosition = temp;
			}

			cam_last_pos = Camera.main.transform.localPosition;
			
		}
}
}
