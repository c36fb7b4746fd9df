/*
 * Adds one local network player per configured controller when the scene starts and binds each
 * controller to the input controller. The player count follows GameSettingMgr's type_list, and
 * existing bindings are cleared first so only the current list is bound. The behaviour serializes
 * no network state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;	
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using InControl;

namespace Solvenex
{
	public class SpawnPlayer :  NetworkBehaviour
	{
		DDSystem ddSystem;
        // Use this for initialization
		void Start ()
		{
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();

			List<ControllerType> list = GameSettingMgr.singleton.type_list;
			ddSystem.inputCtrl.ClearBind();
			for (int i = 0; i < list.Count; i++) 
			{
				// Player controller ids step by 8, so list index i maps to id i*8: 0, 8 and 16 for
				// three controllers.
				ClientScene.AddPlayer((short)(i*8));
				// With more than one controller, false is passed as the second argument; a single
				// controller uses SetInputDevice's default for it.
				if (list.Count > 1) 
				{
					ddSystem.inputCtrl.SetInputDevice(list [i], false);
				} 
				else 
				{
					ddSystem.inputCtrl.SetInputDevice(list [i]);
				}
			}
		}

		public override void OnStartClient()
		{
			base.OnStartClient ();
			// Reads NetworkManager.singleton.client, which must already be set when the client
			// starts.
			Debug.Log ("client connet to server .   Client connection id : " + NetworkManager.singleton.client.connection.connectionId);
		}

        // Update is called once per frame
		void Update()
		{

		}







		//---------------------UNET--------

		private void UNetVersion()
		{
		}

		public override bool OnSerialize (NetworkWriter writer, bool forceAll)
		{
			bool dirty = false;
			return dirty;
		}


		public override void OnDeserialize (NetworkReader reader, bool initialState)
		{
		}
	}

}
