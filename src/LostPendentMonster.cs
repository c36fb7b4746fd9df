/*
 * Networked behaviour with no members of its own.
 */
using UnityEngine;

using UnityEngine.Networking;
namespace Solvenex
{
public class LostPendentMonster : NetworkBehaviour {

}
}
