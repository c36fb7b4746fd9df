/*
 * Moves an outside sky layer and tree layer with the camera at their own speeds for parallax.
 * After a 0.2 second delay, Update compares the camera's world x with last frame's and shifts each
 * layer by that change times its factor.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{

	public class StageOutsideView : MonoBehaviour 
	{
		public GameObject outside_sky;

		public GameObject outside_tree;

		public float sky_move_speed_factor;

		public float tree_move_speed_factor;

		private bool isBegin;

		private Vector3 cam_pos_lastFrame;

		void Start ()
		{
			StartCoroutine(beginDelay());
		}

		IEnumerator beginDelay()
		{
			yield return new WaitForSeconds(0.2f);

			isBegin = true;
		}

		void Update ()
		{
			if( !isBegin ) {
				return;
			}

			float cam_offset = Camera.main.transform.position.x - cam_pos_lastFrame.x;

			if( cam_offset != 0 )
			{
				float move_offset = cam_offset * tree_move_speed_factor;
				Vector3 tree_pos = outside_tree.transform.position;
				tree_pos.x += move_offset;
				outside_tree.transform.position = tree_pos;

				move_offset = cam_offset * sky_move_speed_factor;
				Vector3 sky_pos = outside_sky.transform.position;
				sky_pos.x += move_offset;
				outside_sky.transform.position = sky_pos;
			}

			// Recorded every active frame, even without movement, so each offset covers one frame
			// only.
			cam_pos_lastFrame = Camera.main.transform.position;
		}
	}

}
