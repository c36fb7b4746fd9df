/*
 * Tiles this foreground layer across the stage and builds invisible side walls at its ends. Start
 * places this object and tile_num - 1 clones in a row, without the 0.01 overlap the other view
 * scripts use. It then adds a "wall" object holding two box colliders and a kinematic body;
 * nothing scrolls afterwards.
 */
using UnityEngine;
using System;

namespace Solvenex
{
	public class NearbyView : MonoBehaviour 
	{
		[NonSerialized]
		public int tile_num = 1;

		public float width;			//此stage的宽度

		public float height;		//此stage的高度

		private float init_y;		//场景windows init position 

		public float top_blank = 1;		//场景最上面预留的空间

		void Start ()
		{
			transform.localPosition = new Vector3(-width * (tile_num - 1) / 2, init_y, 0.5f);

			for( int index = 1; index < tile_num; ++ index ) {
				GameObject newV = Instantiate(this.gameObject) as GameObject;
				DestroyImmediate(newV.GetComponent<NearbyView>());
				newV.transform.localPosition = new Vector3(width * (index - (tile_num - 1) / 2f), init_y, 0.5f + 0.002f * tile_num);
				newV.transform.parent = transform.parent;
			}

			float total_width = width * tile_num;

			GameObject wall = new GameObject("wall");
			wall.transform.parent = transform.parent;
			wall.transform.localPosition = new Vector3(0, 0, 0);
			wall.tag = "wall";
			wall.AddComponent<BoxCollider2D>();
			wall.AddComponent<BoxCollider2D>();

			BoxCollider2D[] bcs = wall.GetComponents<BoxCollider2D>();
			
			// With width 10 and tile_num 3 the strip spans ±15, so the 1-wide walls centre at
			// ±15.4 and cover 14.9 to 15.9 on each side.
			bcs[0].offset = new Vector2(-total_width/2 - 0.4f, 0);
			bcs[0].size = new Vector2(1, height + 1);
			
			bcs[1].offset = new Vector2(total_width/2 + 0.4f, 0);
			bcs[1].size = new Vector2(1, height + 1);

			wall.AddComponent<Rigidbody2D>();
			wall.GetComponent<Rigidbody2D>().isKinematic = true;
		}

		void Update ()
		{
		}
	}
}
