/*
 * Component with no members of its own beyond MonoBehaviour.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class GoblinKing_BodyCollideDetector : MonoBehaviour {

	}
}
