/*
 * Lays out copies of this background side by side and scrolls them with the camera for parallax.
 * Start clones the tiles from this object into one list, and Update shifts every tile by the
 * camera's x movement times v_rate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Solvenex
{
	public class DistantView : MonoBehaviour 
	{
		[NonSerialized]
		public int tile_num = 1;

		public float width;

		[SerializeField]
		private float init_y;		//场景windows init position 

		private List<GameObject> distanV_list;		//场景上所有远景views

		public float v_rate = 1;		//视角移动速率

		private Vector3 cam_last_pos = Vector3.zero;

		void Start ()
		{
			distanV_list = new List<GameObject>();
			distanV_list.Add(this.gameObject);

			// Tiles sit width - 0.01 apart, centred on x 0: width 10 and tile_num 3 give -9.99, 0
			// and 9.99.
			transform.localPosition = new Vector3(-(width - 0.01f) * (tile_num - 1) / 2, init_y, 0.5f);

			for( int index = 1; index < tile_num; ++ index ) {
				GameObject newV = Instantiate(this.gameObject) as GameObject;
				// Without this the clone would tile and scroll itself too.
				DestroyImmediate(newV.GetComponent<DistantView>());
				newV.transform.SetParent(transform.parent, false);
				newV.transform.localPosition = new Vector3((width - 0.01f) * (index - (tile_num - 1) / 2f), init_y, 0.5f + 0.002f * tile_num);

				distanV_list.Add(newV);
			}

			width = width * tile_num;
		}

		void Update ()
		{
			// A zero position means not yet recorded, so the first frame only captures the camera.
			if( Vector3.zero == cam_last_pos )
			{
				cam_last_pos = Camera.main.transform.localPosition;
				return;
			}

			if( cam_last_pos == Camera.main.transform.localPosition)
				return;

			float view_offset = (Camera.main.transform.localPosition.x - cam_last_pos.x) * v_rate;

			for(int i = 0; i < distanV_list.Count; i ++)
			{
				Vector3 temp = distanV_list[i].transform.localPosition;
				temp.x += view_offset;
				distanV_list[i].transform.localPosition = temp;
			}

			cam_last_pos = Camera.main.transform.localPosition;
			
		}
	}

}
