/*
 * Spawns the prefab and strips Unity's "(Clone)" suffix, so the instance carries the prefab's
 * name.
 */
using UnityEngine;

namespace Solvenex
{
	public class PropsPickupReceiver : MonoBehaviour {

		public GameObject instantiate_prefab;
		public void PickupProps()
		{
			GameObject obj = Instantiate (instantiate_prefab) as GameObject;
			obj.transform.name = obj.transform.name.Replace ("(Clone)", string.Empty);
		}
	}
}
