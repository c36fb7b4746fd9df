/*
 * Defines UNET message ids 48 to 53 and the MessageBase payloads sent with them. Each payload's
 * Serialize writes its fields in a fixed order, and Deserialize reads them back in that same
 * order. The short constants and the Type enum carry the same numbers, so a handler can register
 * with either one.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class MyNetworkMessage
	{ 
		/// <summary>
		/// These values must stay equal to the matching Type members below, because both forms are
		/// used as message ids.
		/// </summary>
		public const short SetParent = 48;
		public const short PickUpItem = 49;
		public const short UIInput = 50;
		public const short GetGameData = 51;
		public const short GetData = 52;
		public const short SetPrepare = 53;

		public enum Type
		{
			/// <summary>
			/// The enum starts at 48 and counts up, so PickUpItem is 49 and SetPrepare is 53,
			/// matching the constants.
			/// </summary>
			SetParent = 48,
			PickUpItem,
			UIInput,
			GetGameData,
			GetData,
			SetPrepare
		}
	}

	/// <summary>
	/// Message Class
	/// </summary>
	public class SetParentMessage : MessageBase
	{
		public NetworkInstanceId netID;
		public NetworkInstanceId parentID;

		/// <summary>
		/// ReadMessage&lt;T&gt; needs a parameterless constructor to create the instance before
		/// Deserialize fills it in.
		/// </summary>
		public SetParentMessage()
		{
		}

		public SetParentMessage(GameObject gameObj, GameObject parent)
		{
			this.netID = GetNetId(gameObj);
			this.parentID = GetNetId(parent);
		}

		/// <summary>
		/// The object must carry a NetworkIdentity; otherwise the .netId access on a null component
		/// throws.
		/// </summary>
		public static NetworkInstanceId GetNetId(GameObject gameObj)
		{
			NetworkInstanceId result = gameObj.GetComponent<NetworkIdentity>().netId;
			return result;
		}

		/// <summary>
		/// netID is written before parentID; Deserialize must read them in the same order.
		/// </summary>
		public override void Serialize(NetworkWriter writer)
		{
			writer.Write(netID);
			writer.Write(parentID);
		}

		public override void Deserialize(NetworkReader reader)
		{
			netID = reader.ReadNetworkId();
			parentID = reader.ReadNetworkId();
		}
	}

	public class PickUpItemMessage : MessageBase
	{
		public NetworkInstanceId player_id;
		public NetworkInstanceId item_id;
			
		public PickUpItemMessage() {}

		public PickUpItemMessage(NetworkInstanceId player_id, NetworkInstanceId item_id)
		{
			this.player_id = player_id;
			this.item_id = item_id;
		}

		public override void Serialize(NetworkWriter writer)
		{
			writer.Write(player_id);
			writer.Write(item_id);
		}

		public override void Deserialize(NetworkReader reader)
		{
			player_id = reader.ReadNetworkId();
			item_id = reader.ReadNetworkId();
		}
	}

	public class UIInputMessage : MessageBase
	{
		public int connection_id;
		public InputController.KeyType input_key;
		public NetworkInstanceId net_id;
			
		public UIInputMessage() {}

		public UIInputMessage(int connection_id, InputController.KeyType input, NetworkInstanceId net_id)
		{
			this.connection_id = connection_id;
			this.input_key = input;
			this.net_id = net_id;
		}

		public override void Serialize(NetworkWriter writer)
		{
			// The id is cast to uint for packed encoding and cast back on read. With C#'s default
			// unchecked casts, this round-trips negative ids too, such as -1.
			writer.WritePackedUInt32((uint)connection_id);
			// The key is sent as a plain 32-bit int and cast back, so any int arrives even if
			// KeyType does not define it.
			writer.Write((int)input_key);
			writer.Write(net_id);
		}

		public override void Deserialize(NetworkReader reader)
		{
			connection_id = (int)reader.ReadPackedUInt32();
			input_key = (InputController.KeyType)reader.ReadInt32();
			net_id = reader.ReadNetworkId();
		}
	}

	public class DataMessage : MessageBase
	{
		public int connection_id;
		public string data;

		public DataMessage() { }

		public DataMessage(int connection_id, string data)
		{
			this.connection_id = connection_id;
			this.data = data;
		}

		public override void Serialize(NetworkWriter writer)
		{
			writer.WritePackedUInt32((uint)connection_id);
			writer.Write(data);
		}

		public override void Deserialize(NetworkReader reader)
		{
			connection_id = (int)reader.ReadPackedUInt32();
			data = reader.ReadString();
		}
	}

	/// <summary>
	/// This holds the same payload as DataMessage plus a leading net_id that names the receiving
	/// object.
	/// </summary>
	public class StringMessage : MessageBase
	{
		public NetworkInstanceId net_id;
		public int connection_id;
		public string data;

		public StringMessage() { }

		public StringMessage(NetworkInstanceId net_id, int connection_id, string data)
		{
			this.net_id = net_id;
			this.connection_id = connection_id;
			this.data = data;
		}

		public override void Serialize(NetworkWriter writer)
		{
			writer.Write(net_id);
			writer.WritePackedUInt32((uint)connection_id);
			writer.Write(data);
		}

		public override void Deserialize(NetworkReader reader)
		{
			net_id = reader.ReadNetworkId();
			connection_id = (int)reader.ReadPackedUInt32();
			data = reader.ReadString();
		}
	}

	/// <summary>
	/// This pairs a target object id with a string payload; it has no connection id.
	/// </summary>
	public class SetPrepareMessage : MessageBase
	{
		public NetworkInstanceId net_id;
		public string data;

		public SetPrepareMessage() { }

		public SetPrepareMessage(NetworkInstanceId net_id, string data)
		{
			this.net_id = net_id;
			this.data = data;
		}

		public override void Serialize(NetworkWriter writer)
		{
			writer.Write(net_id);
			writer.Write(data);
		}

		public override void Deserialize(NetworkReader reader)
		{
			net_id = reader.ReadNetworkId();
			data = reader.ReadString();
		}
	}
}
