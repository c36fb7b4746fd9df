/*
 * Repeats this middle-ground layer across the stage and scrolls it with the camera. Start keeps
 * this object as the first tile and clones the others beside it into middleV_list. Each Update
 * adds the camera's x change, times v_rate, to every tile.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Solvenex
{
	public class MiddleView : MonoBehaviour 
	{
		[NonSerialized]
		public int tile_num = 1;

		public float width;

		[SerializeField]
		private float init_y;		//场景windows init position 

		private List<GameObject> middleV_list;		//场景上所有中景views

		public float v_rate = 1;		//视角移动速率

		private Vector3 cam_last_pos = Vector3.zero;

		void Start ()
		{
			middleV_list = new List<GameObject>();
			middleV_list.Add(this.gameObject);

			transform.localPosition = new Vector3(-(width - 0.01f) * (tile_num - 1) / 2, init_y, 0.5f);

			for( int index = 1; index < tile_num; ++ index ) {
				GameObject newV = Instantiate(this.gameObject) as GameObject;
				DestroyImmediate(newV.GetComponent<MiddleView>());
				newV.transform.SetParent(transform.parent, false);
				// Index 1 with width 8 and tile_num 2 lands at 7.99 * 0.5 = 3.995, while the
				// original sits at -3.995. Clones sit 0.002 * tile_num further along z.
				newV.transform.localPosition = new Vector3((width - 0.01f) * (index - (tile_num - 1) / 2f), init_y, 0.5f + 0.002f * tile_num);

				middleV_list.Add(newV);
			}		

			// From here width holds the whole strip, e.g. 8 * 2 = 16.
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

			for(int i = 0; i < middleV_list.Count; i ++)
			{
				Vector3 temp = middleV_list[i].transform.localPosition;
				temp.x += view_offset;
				middleV_list[i].transform.localPosition = temp;
			}

			cam_last_pos = Camera.main.transform.localPosition;
			
		}
	}

}
