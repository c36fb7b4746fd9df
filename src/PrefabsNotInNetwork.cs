/*
 * Holds inspector-assigned arrow and ball prefabs for fire, ice, poison and electric imbues; none
 * of them is registered with ClientScene.
 */
using UnityEngine;

namespace Solvenex
{
	public class PrefabsNotInNetwork : MonoBehaviour
	{
		public GameObject ImbueFireArrow_prefab;
		public GameObject ImbueIceArrow_prefab;
		public GameObject ImbuePoisonArrow_prefab;
		public GameObject ImbueElectricArrow_prefab;

		public GameObject ImbueFireBall_prefab;
		public GameObject ImbueIceBall_prefab;
		public GameObject ImbuePoisonBall_prefab;
		public GameObject ImbueElectricBall_prefab;
	}
}
