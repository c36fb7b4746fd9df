/*
 * Instantiates the prefab and strips Unity's "(Clone)" suffix, so the instance's name matches the
 * prefab's.
 */
using UnityEngine;

namespace Solvenex
{
	public class PropsUseReceiver : MonoBehaviour {

		public GameObject instantiate_prefab;
		public void UseProps()
		{
			GameObject obj = Instantiate (instantiate_prefab) as GameObject;
			obj.transform.name = obj.transform.name.Replace ("(Clone)", string.Empty);
		}
	}
}
