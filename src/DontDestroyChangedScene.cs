/*
 * Keeps the attached object alive across scene loads and records it in a single shared list, so
 * that DontDestroyObjMgr.destroyAllObj can later remove every such object at once with
 * DestroyImmediate and empty the list.
 */
using UnityEngine;

namespace Solvenex
{
	public class DontDestroyChangedScene : MonoBehaviour {

		// Use this for initialization
		void Start () {
			DontDestroyOnLoad (gameObject);
			// save
			DontDestroyObjMgr.getSingleton ().addObj (gameObject);
		}
	}

	/// <summary>
	/// destroy all objects as need
	/// </summary>
	public class DontDestroyObjMgr
	{
		private static DontDestroyObjMgr mgr;
		private System.Collections.Generic.List<GameObject> objs;

		private DontDestroyObjMgr()
		{
			objs = new System.Collections.Generic.List<GameObject> ();
		}

		public static DontDestroyObjMgr getSingleton()
		{
			if (mgr == null) {
				mgr = new DontDestroyObjMgr ();
			}
			return mgr;
		}

		public void addObj(GameObject obj)
		{
			objs.Add (obj);
		}

		public void destroyAllObj()
		{
			foreach (GameObject go in objs) {
				// Destroyed Unity objects compare equal to null, so entries already destroyed
				// elsewhere are skipped.
				if (null != go) {
					Object.DestroyImmediate (go);
				}
			}
			objs.Clear ();
		} 
	}
}
