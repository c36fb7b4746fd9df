/*
 * Hunter trap use: on the server only, spawns a networked trap from the shared prefab at the
 * owner's position in the item layer, then destroys this item.
 */
using UnityEngine;

using UnityEngine.Networking;
namespace Solvenex
{
public class HunterTrap : PropActive {

	public float control_time = 4.0f;

	// Use this for initialization
	public override void Start () 
	{
		base.Start ();

	}
	public override void Use ()
	{
		if (!isServer) {
			return;
		}
		base.Use ();
		GameObject trap = Instantiate (ddSystem.prefabsInNet.hunter_trap_prefab) as GameObject;
		trap.transform.parent = ddSystem.stageCtrl.cur_stage.item_layer;
		trap.transform.localPosition = props.owner.transform.localPosition;
		{
			HunterTrapInGround inScript = trap.GetComponent<HunterTrapInGround> ();
			// Set before NetworkServer.Spawn, so the SyncVar values go out with the spawn.
			inScript.SettingInGround (control_time);
		}
		NetworkServer.Spawn (trap);

		Destroy (gameObject);
	}

}
}
