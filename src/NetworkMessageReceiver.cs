/*
 * Registers handlers for the custom message ids when the client starts. SetParent is registered on
 * the client connection and the rest on NetworkServer. Each handler reads its message type, finds
 * the target object in ClientScene.objects by network id, and forwards the payload, either to a
 * component method or by BroadcastMessage to that object and its children.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class NetworkMessageReceiver : NetworkBehaviour
	{
		public override void OnStartClient()
		{
			base.OnStartClient ();
			NetworkManager.singleton.client.RegisterHandler((short)MyNetworkMessage.Type.SetParent, OnSetParent);

			NetworkServer.RegisterHandler((short)MyNetworkMessage.Type.PickUpItem, OnPickUpCallBack);
			NetworkServer.RegisterHandler((short)MyNetworkMessage.Type.GetGameData, OnGetDataCallBack);
			NetworkServer.RegisterHandler((short)MyNetworkMessage.Type.UIInput, OnUIInputCallBack);
			NetworkServer.RegisterHandler((short)MyNetworkMessage.Type.GetData, OnGetStringCallBack);
			NetworkServer.RegisterHandler((short)MyNetworkMessage.Type.SetPrepare, OnGetPrepareDataCallBack);
		}

		private static void OnSetParent(NetworkMessage netMsg)
		{
			var msg = netMsg.ReadMessage<SetParentMessage>();
			// This reparents only on the local peer; both ids must already be present in
			// ClientScene.objects here.
			ClientScene.objects[msg.netID].transform.parent = ClientScene.objects[msg.parentID].transform;
		}

		private static void OnPickUpCallBack(NetworkMessage msg)
		{
			var netMsg = msg.ReadMessage<PickUpItemMessage>();

			Item item = ClientScene.objects[netMsg.item_id].GetComponent<Item>();

			item.PickUpOnLocal(netMsg.player_id);
		}

		private static void OnGetDataCallBack(NetworkMessage msg)
		{
			var netMsg = msg.ReadMessage<DataMessage>();

			// The "system" object is looked up again on every message rather than cached.
			DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			ddSystem.gameDataMgr.GetDataFormClient(netMsg);
		}

		private static void OnUIInputCallBack(NetworkMessage msg)
		{
			var netMsg = msg.ReadMessage<UIInputMessage>();

			// BroadcastMessage calls HandleInputOnNet on every component of the object and its
			// descendants that defines it.
			ClientScene.objects[netMsg.net_id].BroadcastMessage("HandleInputOnNet", netMsg.input_key);
		}

		private static void OnGetStringCallBack(NetworkMessage msg)
		{
			var netMsg = msg.ReadMessage<StringMessage>();

			// The whole StringMessage is passed on, so receivers see both connection_id and data.
			ClientScene.objects[netMsg.net_id].BroadcastMessage("GetData", netMsg);
		}

		private static void OnGetPrepareDataCallBack(NetworkMessage msg)
		{
			var netMsg = msg.ReadMessage<SetPrepareMessage>();

			ClientScene.objects[netMsg.net_id].BroadcastMessage("GetPrepareData", netMsg);
		}
	}
}
