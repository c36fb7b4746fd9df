/*
 * Server-side trigger that waits for all heroes to stand in the gate area and then tells every
 * client to move to the hall. Enter and Stay add a hero whose "hero_shadow" collider touches the
 * trigger, and Exit removes it. Only Enter compares the count with DDSystem's hero list, and
 * isBeginTranslate makes the RPC fire once. The RPC is written and dispatched by hand through
 * UNET's RPC API, with the receiver registered in the static constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex
{
	public class StartStageGateCollide : NetworkBehaviour
	{
		public StartStageCtrl startStageCtrl;
		public int room_index;
		private bool isBeginTranslate;
		private DDSystem ddSystem;
		/// <summary>
		/// Heroes currently overlapping the trigger, each held once thanks to the Contains checks.
		/// </summary>
		private List<Hero> hero_list;
		private static int kRpcRpcTranslateToHall;
		void Start ()
		{
			hero_list = new List<Hero>();
			ddSystem = GameObject.Find ("system").GetComponent<DDSystem> ();
		}
			
		void Update () {
		}

		[ServerCallback]
		void OnTriggerEnter2D(Collider2D other) {
			if(!NetworkServer.active)
			{
				return;
			}

			if (!other.tag.Equals("hero_shadow")) {
				return;
			}
			// The Hero is read from the collider's attached rigidbody object, not from the shadow
			// collider's own object.
			Hero hero = other.attachedRigidbody.GetComponent<Hero> ();
			if (!hero_list.Contains (hero)) {
				hero_list.Add (hero);
			}
			// With two heroes, the first entry makes the count 1 and nothing happens, and the
			// second makes it 2 and fires the RPC; after an exit, the count must be reached again
			// on a later entry.
			if (hero_list.Count == ddSystem.heros.Count && isBeginTranslate == false) {
				isBeginTranslate = true;
				CallRpcTranslateToHall(room_index);
			}
		}

		[ServerCallback]
		void OnTriggerStay2D(Collider2D other) {
			if(!NetworkServer.active)
			{
				return;
			}

			if (other.tag.Equals("hero_shadow")) {
				Hero hero = other.attachedRigidbody.GetComponent<Hero> ();
				if (!hero_list.Contains (hero)) {
					hero_list.Add (hero);
				}
			}
		}

		[ServerCallback]
		void OnTriggerExit2D(Collider2D other) {
			if(!NetworkServer.active)
			{
				return;
			}

			if (other.tag.Equals("hero_shadow")) {
				Hero hero = other.attachedRigidbody.GetComponent<Hero> ();
				hero_list.Remove (hero);
			}
		}

		//-------------RPC--------------


		[ClientRpc]
		void RpcTranslateToHall(int index)
		{
			startStageCtrl.TranslateToHall (room_index);
		}

		//-----------UNET-----

		private void UNetVersion()
		{
		}

		/// <summary>
		/// Client-side receiver: reads the index in the packed form CallRpcTranslateToHall wrote
		/// and invokes RpcTranslateToHall on the target behaviour.
		/// </summary>
		protected static void InvokeRpcRpcTranslateToHall(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcTranslateToHall called on server.");
				return;
			}
			((StartStageGateCollide)obj).RpcTranslateToHall((int)reader.ReadPackedUInt32());
		}

		public void CallRpcTranslateToHall(int index)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("RPC Function RpcTranslateToHall called on client.");
				return;
			}
			// Message layout: a short 0, message type 2, the RPC hash, this object's netId, then
			// the index as a packed uint, in the order the receiver reads it back.
			NetworkWriter writer = new NetworkWriter();
			writer.Write((short)0);
			writer.Write((short)2);
			writer.WritePackedUInt32((uint)kRpcRpcTranslateToHall);
			writer.Write(GetComponent<NetworkIdentity>().netId);
			writer.WritePackedUInt32((uint)index);
			SendRPCInternal(writer, 0, "RpcTranslateToHall");
		}

		static StartStageGateCollide()
		{
			// The receiver is registered under kRpcRpcTranslateToHall, which must match the hash
			// CallRpcTranslateToHall writes into each message.
			kRpcRpcTranslateToHall = -933008651;
			NetworkBehaviour.RegisterRpcDelegate(typeof(StartStageGateCollide), kRpcRpcTranslateToHall, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTranslateToHall));
			NetworkCRC.RegisterBehaviour("StartStageGateCollide", 0);
		}

		/// <summary>
		/// Reports nothing dirty and writes nothing, so this behaviour carries no synced state.
		/// </summary>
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
