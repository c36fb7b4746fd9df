/*
 * Draws a fading sprite cover that sticks to an owner transform and feeds up to four players'
 * screen positions into its material every frame. Start hides the "noumenon" child sprite by
 * setting its alpha to 0. Update then fades it in, writes one shader vector per tracked player,
 * and fades it out once ToOver has been called. The cover destroys itself when the fade-out ends
 * or when its owner is gone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
	public class BlindCoverCtrl : MonoBehaviour
	{
		/// <summary>
		/// The cover copies this transform's position each frame. Once it becomes null, the cover
		/// destroys itself on the next Update.
		/// </summary>
		[System.NonSerialized] public Transform owner;

		private SpriteRenderer sr;

		/// <summary>
		/// Each of the four player transforms feeds one shader vector. A null entry sends (10, 10)
		/// instead of a screen position.
		/// </summary>
		[System.NonSerialized] public Transform f_player;
		[System.NonSerialized] public Transform s_player;
		[System.NonSerialized] public Transform _3_player;
		[System.NonSerialized] public Transform _4_player;

		/// <summary>
		/// Set in Start and cleared once the fade-in reaches full alpha.
		/// </summary>
		private bool isBegin = false;

		private bool isOver = false;

		/// <summary>
		/// Set by ToOver. While it is true, the fade-in is skipped and the fade-out runs.
		/// </summary>
		private bool toOver = false;
		// Use this for initialization
		void Start ()
		{

			// The "noumenon" child must exist. Its alpha starts at 0 so the cover can fade in from
			// invisible.
			sr = transform.FindChild("noumenon").GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = 0f;
			sr.color = c;
			isOver = false;
			toOver = false;
			isBegin = true;
			GameObject g = GameObject.Find("system");
			if (g != null)
			{
				// Reparents the cover under the "system" object only when that object is found.
				transform.parent = g.transform;
			}
		}

		// Update is called once per frame
		void Update ()
		{
			// After the cover has been destroyed or marked finished, Update does nothing more, so
			// Destroy is not called again.
			if (isOver)
			{
				return;
			}
			if (owner != null)
			{
				transform.position = owner.transform.position;
			}
			else
			{
				isOver = true;
				Destroy(gameObject);
				return;
			}

			if (isBegin && !toOver)
			{
				Color c = sr.color;
				// At 1.5 alpha per second, a fade from 0 reaches 1 in about 0.67 s. The value is
				// then clamped to 1.
				c.a += Time.deltaTime * 1.5f;
				if (c.a >= 1f)
				{
					c.a = 1f;
					isBegin = false;
				}
				sr.color = c;
			}


			if (f_player != null)
			{
				Vector3 fp = f_player.position;
				// Samples a point 0.5 world units above the player's position.
				fp.y += 0.5f;
				Vector2 fp2D = Camera.main.WorldToScreenPoint(fp);
				// Divides by the pixel size to get 0..1 coordinates. For example, x = 960 on a
				// 1920-pixel-wide camera gives 0.5.
				fp2D.x = fp2D.x / (Camera.main.pixelWidth);
				fp2D.y = fp2D.y / (Camera.main.pixelHeight);
				sr.material.SetVector("_FP_Pos", new Vector4(fp2D.x, fp2D.y, 0f, 0f));
			}
			else
			{
				// (10, 10) lies far outside the 0..1 range that on-screen points produce.
				sr.material.SetVector("_FP_Pos", new Vector4(10f, 10f, 0f, 0f));
			}

			if (s_player != null)
			{
				Vector3 sp = s_player.position;
				sp.y += 0.5f;
				Vector2 sp2D = Camera.main.WorldToScreenPoint(sp);
				sp2D.x = sp2D.x / (Camera.main.pixelWidth);
				sp2D.y = sp2D.y / (Camera.main.pixelHeight);
				sr.material.SetVector("_SP_Pos", new Vector4(sp2D.x, sp2D.y, 0f, 0f));
			}
			else
			{
				sr.material.SetVector("_SP_Pos", new Vector4(10f, 10f, 0f, 0f));
			}

			if (_3_player != null)
			{
				Vector3 _3p = _3_player.position;
				_3p.y += 0.5f;
				Vector2 _3p2D = Camera.main.WorldToScreenPoint(_3p);
				_3p2D.x = _3p2D.x / (Camera.main.pixelWidth);
				_3p2D.y = _3p2D.y / (Camera.main.pixelHeight);
				sr.material.SetVector("_3P_Pos", new Vector4(_3p2D.x, _3p2D.y, 0f, 0f));
			}
			else
			{
				sr.material.SetVector("_3P_Pos", new Vector4(10f, 10f, 0f, 0f));
			}

			if (_4_player != null)
			{
				Vector3 _4p = _4_player.position;
				_4p.y += 0.5f;
				Vector2 _4p2D = Camera.main.WorldToScreenPoint(_4p);
				_4p2D.x = _4p2D.x / (Camera.main.pixelWidth);
				_4p2D.y = _4p2D.y / (Camera.main.pixelHeight);
				sr.material.SetVector("_4P_Pos", new Vector4(_4p2D.x, _4p2D.y, 0f, 0f));
			}
			else
			{
				sr.material.SetVector("_4P_Pos", new Vector4(10f, 10f, 0f, 0f));
			}

			if (toOver)
			{
				Color c = sr.color;
				// The fade-out starts from the current alpha, so a cover still fading in shortens
				// its fade-out.
				c.a -= Time.deltaTime * 1.5f;
				if (c.a <= 0f)
				{
					c.a = 0f;
					toOver = false;
					isOver = true;
					Destroy(gameObject);
				}
				sr.color = c;
			}
		}

		/// <summary>
		/// Can be called at any time. It overrides any fade-in still running.
		/// </summary>
		public void ToOver()
		{
			toOver = true;
		}

		/// <summary>
		/// Only the first two players have setters. The third and fourth are assigned through their
		/// public fields.
		/// </summary>
		public void SetFp(Transform fp)
		{
			f_player = fp;
		}

		public void SetSp(Transform sp)
		{
			s_player = sp;
		}
    }
}
