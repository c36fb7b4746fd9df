/*
 * Carries the hero's networked actions between peers. A Call Cmd method runs the command at once
 * on a host; otherwise it writes a header, the command's id, the hero's netId and the arguments,
 * and on the server the matching Invoke method reads the arguments back in the same order and runs
 * the Cmd body. Commands either act on server objects (pick-ups, gates, npcs, scene items) or pass
 * straight on to every client through a Call Rpc method. The key count and the connection id
 * change only through their Network properties, whose dirty bits OnSerialize and OnDeserialize
 * read in step. The static constructor ties every id to its Invoke method.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.InteropServices;

namespace Solvenex
{
    /// <summary>
    /// Hero's commands, rpcs and synced values, with the UNet weaver's Invoke/Call methods.
    /// </summary>
    public partial class Hero
    {
        /// <summary>
        /// The owner's client connection id, which GameDataMgr matches against its list.
        /// </summary>
        [System.NonSerialized]
        [SyncVar]
        public int conn_id = -1;

        /// <summary>
        /// Keys picked up; one opens a locked gate.
        /// </summary>
        [System.NonSerialized]
        [SyncVar]
        private int gate_key_num = 0;

        #region Commands

        /// <summary>
        /// Runs on the server. An unknown id or an object without an Item is ignored.
        /// PickUpOnServer is tried for every item, and only when it succeeds and the item is a
        /// GateKey does the key count rise.
        /// </summary>
        [Command]
        public void CmdPickUp(NetworkInstanceId item_id)
        {
            // Without this check, an id that is not in ClientScene.objects would make the lookup
            // below throw.
            if (!ClientScene.objects.ContainsKey(item_id))
                return;
            Item item = ClientScene.objects[item_id].GetComponent<Item>();
            if (null == item)
                return;
            if (item.PickUpOnServer(netId) && item is GateKey)
            {
                // A key is not kept in the bag: the hero counts it and it goes away.
                Networkgate_key_num = gate_key_num + 1;
                // The focus is cleared before the key is destroyed, so the hero is no longer
                // focused on an object that is going away.
                FocusItemOnGround = null;
                item.DestorySelf();
            }
        }

        /// <summary>
        /// The npc's deal (pay, buy, open...) with the npc this hero is talking with.
        /// </summary>
        [Command]
        public void CmdInteractionWithNpc()
        {
            // CmdTalkWithNpc sets interaction_npc_func. A deal asked for before any talk finds
            // null here and does nothing.
            if (null != interaction_npc_func)
            {
                interaction_npc_func.Interaction(netId);
            }
        }

        /// <summary>
        /// An open gate is skipped. A locked gate costs one key: with 1 key the count drops to 0
        /// and the gate opens, and the next locked gate is refused while the count is 0. Other gate
        /// types open without a key.
        /// </summary>
        [Command]
        public void CmdOpenGate(NetworkInstanceId gate_id)
        {
            Gate gate = ClientScene.objects[gate_id].GetComponent<Gate>();
            if (null == gate || gate.isOpen)
                return;
            if (gate.gateType == Gate.GateType.Locked)
            {
                if (gate_key_num <= 0)
                    return;
                // The key is taken through the Network setter, so bit 64 is marked dirty and
                // clients receive the new count.
                Networkgate_key_num = gate_key_num - 1;
            }
            gate.OpenGate();
        }

        [Command]
        public void CmdReborn(float hp_percent)
        {
            // The server only relays. Every client, the host's own included, then runs Revived
            // with the same hp_percent.
            CallRpcReborn(hp_percent);
        }

        [Command]
        public void CmdRestart()
        {
            // The server only relays. RpcRestart then decides, on each peer, which scene it loads.
            CallRpcRestart();
        }

        [Command]
        void CmdSetConnId(int id)
        {
            // The owner's reported id goes through the setter, so every client gets it; until then
            // conn_id stays at -1.
            Networkconn_id = id;
        }

        /// <summary>
        /// The npc takes this hero as the one it talks with.
        /// </summary>
        [Command]
        void CmdTalkWithNpc(NetworkInstanceId npc_id)
        {
            NpcFunction npc_func = ClientScene.objects[npc_id].GetComponent<NpcFunction>();
            if (null == npc_func)
                return;
            // The server keeps this npc for CmdInteractionWithNpc, and a later talk with another
            // npc replaces it.
            interaction_npc_func = npc_func;
            // Set through the npc's Network setter, so the npc's focus hero is updated through
            // that setter as well.
            npc_func.Networkfocus_hero_netId = netId;
        }

        [Command]
        void CmdInteractionWithSceneItem(NetworkInstanceId item_id)
        {
            SceneItem item = ClientScene.objects[item_id].GetComponent<SceneItem>();
            // IsCanInteraction is checked on the server, so a scene item that cannot be used right
            // now ignores the request.
            if (null != item && item.IsCanInteraction())
            {
                item.Interaction(netId);
            }
        }

        [Command]
        void CmdUseItem(int index, int seed)
        {
            // The seed is passed on unchanged, so every other client hands BagMgr.UseItem the same
            // seed that the owner's command carried.
            CallRpcUseItem(index, seed);
        }

        [Command]
        void CmdDiscardItem(int index)
        {
            // Only the slot index travels; each other client discards from the bag it holds for
            // this hero.
            CallRpcDiscardItem(index);
        }

        [Command]
        void CmdDestroyOtherCharacter(NetworkInstanceId character_id)
        {
            // Unknown ids and objects without an Entity are ignored; any Entity with a known id is
            // removed.
            if (!ClientScene.objects.ContainsKey(character_id))
                return;
            Entity character = ClientScene.objects[character_id].GetComponent<Entity>();
            if (null != character)
            {
                character.DestorySelf();
            }
        }

        [Command]
        void CmdChangeDifficultyMode(int mode)
        {
            // The mode travels as an int and becomes the enum again only in the rpc.
            CallRpcChangeDifficultyMode(mode);
        }

        #endregion

        #region Rpcs

        /// <summary>
        /// Heals the hero on every client (talents that steal or protect life).
        /// </summary>
        [ClientRpc]
        public void RpcRecoverHp(int value)
        {
            // A dead hero is not healed, so this cannot bring one back; a dead hero returns
            // through RpcReborn and Revived.
            if (!isAlive)
                return;
            propertiesInspector.CurrentHp += value;
            // When EffectsMgr returns an effect, it is parented to the hero at its origin so it
            // follows the hero. When there is none, only the number is shown.
            GameObject effect = ddSystem.effectsMgr.getEffectByName("getSupplyEffect");
            if (null != effect)
            {
                effect.transform.parent = transform;
                effect.transform.localPosition = Vector3.zero;
            }
            DamageValueShow(value, -getDir(), false, Vector3.zero);
        }

        [ClientRpc]
        public void RpcNotEnoughMoneyTalk()
        {
            // Nothing is said when the dialog is missing or has no line for the language set in
            // GameSettingMgr.
            if (null != notEnoughMoneyDialog && notEnoughMoneyDialog.ContainsKey(GameSettingMgr.singleton.language))
            {
                Talking(notEnoughMoneyDialog[GameSettingMgr.singleton.language]);
            }
        }

        [ClientRpc]
        void RpcReborn(float hp_percent)
        {
            Revived(hp_percent);
        }

        /// <summary>
        /// After the game over: the server goes to the talent screen, the clients follow it.
        /// </summary>
        [ClientRpc]
        void RpcRestart()
        {
            // The cover is moved on screen first, then the scene to load is set, and Cover starts
            // the change.
            uiMgr.sceneChange.transform.localPosition = Vector3.zero;
            // isServer is true on the host's own copy, so the host leads into GeniusUI while pure
            // clients load nothing themselves.
            if (isServer)
            {
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.GeniusUI;
            }
            else
            {
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.NUll;
            }
            uiMgr.sceneChange.Cover();
        }

        /// <summary>
        /// The owner has already used the item; the other clients use the same slot.
        /// </summary>
        [ClientRpc]
        void RpcUseItem(int index, int seed)
        {
            // The owner skips this rpc because its bag has already done the use; running it again
            // would use the slot a second time.
            if (isLocalPlayer)
                return;
            // Bags are looked up by the hero's transform.name, so that name has to be the same on
            // every peer.
            ddSystem.bagMgr.UseItem(transform.name, index, seed);
        }

        [ClientRpc]
        void RpcDiscardItem(int index)
        {
            // As with use, the owner has already discarded the item and skips the rpc.
            if (isLocalPlayer)
                return;
            ddSystem.bagMgr.DiscardItem(transform.name, index);
        }

        /// <summary>
        /// The starting gear goes into the bag on every client.
        /// </summary>
        [ClientRpc]
        void RpcGetEquipment(NetworkInstanceId equip_id)
        {
            // Each client finds the gear by its id and puts it in this hero's bag through
            // GetWithoutPick, not the pick-up path.
            Item equipment = ClientScene.objects[equip_id].GetComponent<Item>();
            if (null != equipment)
            {
                equipment.GetWithoutPick(netId);
            }
        }

        [ClientRpc]
        void RpcChangeDifficultyMode(int mode)
        {
            // The int from the wire is cast back to the enum; an int outside the enum gives a
            // value with no name.
            GameDifficultyMode.DifficultyMode difficulty = (GameDifficultyMode.DifficultyMode)mode;
            GameDifficultyMode.getSingleton().Mode = difficulty;
            ddSystem.gameDataMgr.SetGameMode(difficulty);
            // Each peer keeps its own record's choice.
            ddSystem.gameDataMgr.SaveData();
            // Every hero with a status follows the new mode, not only this one, and heroes whose
            // status is null are skipped.
            foreach (Hero h in ddSystem.heros)
            {
                if (null != h.status)
                {
                    h.status.ChangeDifficultMode(difficulty);
                }
            }
        }

        #endregion

        #region UNET

        private void UNetVersion()
        {
        }

        /// <summary>
        /// Reads return the field. Writes go through SetSyncVar with bit 32, which stores the value
        /// and marks that bit dirty for OnSerialize. Assigning conn_id directly would change only
        /// the local copy.
        /// </summary>
        public int Networkconn_id
        {
            get
            {
                return conn_id;
            }
            [param: In]
            set
            {
                SetSyncVar<int>(value, ref conn_id, 32u);
            }
        }

        /// <summary>
        /// Same as Networkconn_id, with bit 64. CmdPickUp and CmdOpenGate change the key count only
        /// through this property.
        /// </summary>
        public int Networkgate_key_num
        {
            get
            {
                return gate_key_num;
            }
            [param: In]
            set
            {
                SetSyncVar<int>(value, ref gate_key_num, 64u);
            }
        }

        /// <summary>
        /// With forceAll, both values are written with no mask, in the order that OnDeserialize
        /// reads them when initialState is set. The base class serializes its own state first.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool baseWrote = base.OnSerialize(writer, forceAll);
            if (forceAll)
            {
                // -1 cast to uint is 4294967295. It is written packed and cast back to -1 on
                // reading, so an unset conn_id survives the trip.
                writer.WritePackedUInt32((uint)conn_id);
                writer.WritePackedUInt32((uint)gate_key_num);
                return true;
            }
            bool wroteSyncVar = false;
            // For a change, the dirty mask is written once, before the first changed value. If
            // only the key count changed, the stream is mask 64 followed by gate_key_num.
            if ((syncVarDirtyBits & 32u) != 0u)
            {
                if (!wroteSyncVar)
                {
                    writer.WritePackedUInt32(syncVarDirtyBits);
                    wroteSyncVar = true;
                }
                writer.WritePackedUInt32((uint)conn_id);
            }
            if ((syncVarDirtyBits & 64u) != 0u)
            {
                if (!wroteSyncVar)
                {
                    writer.WritePackedUInt32(syncVarDirtyBits);
                    wroteSyncVar = true;
                }
                writer.WritePackedUInt32((uint)gate_key_num);
            }
            // With nothing dirty, the mask is still written because OnDeserialize always reads
            // one. The method then returns false unless the base class wrote.
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
            }
            return wroteSyncVar | baseWrote;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
            if (initialState)
            {
                // The same order as the forceAll branch: conn_id first, then gate_key_num.
                conn_id = (int)reader.ReadPackedUInt32();
                gate_key_num = (int)reader.ReadPackedUInt32();
                return;
            }
            // This is the mask that OnSerialize wrote. Each set bit means its value follows, in
            // the order 32 then 64.
            int num = (int)reader.ReadPackedUInt32();
            if ((num & 32) != 0)
            {
                conn_id = (int)reader.ReadPackedUInt32();
            }
            if ((num & 64) != 0)
            {
                gate_key_num = (int)reader.ReadPackedUInt32();
            }
        }

        /// <summary>
        /// Command ids, set once in the static constructor. Each Call method writes its id, and the
        /// server finds the registered Invoke method by that id.
        /// </summary>
        private static int kCmdCmdPickUp;
        private static int kCmdCmdInteractionWithNpc;
        private static int kCmdCmdOpenGate;
        private static int kCmdCmdReborn;
        private static int kCmdCmdRestart;
        private static int kCmdCmdSetConnId;
        private static int kCmdCmdTalkWithNpc;
        private static int kCmdCmdInteractionWithSceneItem;
        private static int kCmdCmdUseItem;
        private static int kCmdCmdDiscardItem;
        private static int kCmdCmdDestroyOtherCharacter;
        private static int kCmdCmdChangeDifficultyMode;
        /// <summary>
        /// Rpc ids, set and registered the same way as the command ids above.
        /// </summary>
        private static int kRpcRpcRecoverHp;
        private static int kRpcRpcNotEnoughMoneyTalk;
        private static int kRpcRpcReborn;
        private static int kRpcRpcRestart;
        private static int kRpcRpcUseItem;
        private static int kRpcRpcDiscardItem;
        private static int kRpcRpcGetEquipment;
        private static int kRpcRpcChangeDifficultyMode;

        /// <summary>
        /// Runs on the server only; a peer without an active NetworkServer logs and drops the
        /// message. It reads the item id that CallCmdPickUp wrote after the hero's netId.
        /// </summary>
        protected static void InvokeCmdCmdPickUp(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdPickUp called on client.");
                return;
            }
            ((Hero)obj).CmdPickUp(reader.ReadNetworkId());
        }

        /// <summary>
        /// No arguments follow; the npc comes from the hero's own interaction_npc_func.
        /// </summary>
        protected static void InvokeCmdCmdInteractionWithNpc(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdInteractionWithNpc called on client.");
                return;
            }
            ((Hero)obj).CmdInteractionWithNpc();
        }

        /// <summary>
        /// Reads the gate id. CmdOpenGate itself looks the gate up and checks its keys.
        /// </summary>
        protected static void InvokeCmdCmdOpenGate(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdOpenGate called on client.");
                return;
            }
            ((Hero)obj).CmdOpenGate(reader.ReadNetworkId());
        }

        /// <summary>
        /// Reads hp_percent as a float, matching the Write(float) in CallCmdReborn.
        /// </summary>
        protected static void InvokeCmdCmdReborn(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdReborn called on client.");
                return;
            }
            ((Hero)obj).CmdReborn(reader.ReadSingle());
        }

        /// <summary>
        /// No arguments; the restart is relayed as it is.
        /// </summary>
        protected static void InvokeCmdCmdRestart(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdRestart called on client.");
                return;
            }
            ((Hero)obj).CmdRestart();
        }

        /// <summary>
        /// The connection id arrives packed as a uint and is cast back to int, so -1 comes through
        /// unchanged.
        /// </summary>
        protected static void InvokeCmdCmdSetConnId(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetConnId called on client.");
                return;
            }
            ((Hero)obj).CmdSetConnId((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the npc's id for CmdTalkWithNpc.
        /// </summary>
        protected static void InvokeCmdCmdTalkWithNpc(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdTalkWithNpc called on client.");
                return;
            }
            ((Hero)obj).CmdTalkWithNpc(reader.ReadNetworkId());
        }

        /// <summary>
        /// Reads the scene item's id; whether it can be used is checked in the command.
        /// </summary>
        protected static void InvokeCmdCmdInteractionWithSceneItem(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdInteractionWithSceneItem called on client.");
                return;
            }
            ((Hero)obj).CmdInteractionWithSceneItem(reader.ReadNetworkId());
        }

        /// <summary>
        /// Reads index, then seed, in the order that CallCmdUseItem wrote them; swapping either
        /// side would swap the two values.
        /// </summary>
        protected static void InvokeCmdCmdUseItem(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdUseItem called on client.");
                return;
            }
            ((Hero)obj).CmdUseItem((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the slot index only.
        /// </summary>
        protected static void InvokeCmdCmdDiscardItem(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdDiscardItem called on client.");
                return;
            }
            ((Hero)obj).CmdDiscardItem((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the id of the character to remove.
        /// </summary>
        protected static void InvokeCmdCmdDestroyOtherCharacter(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdDestroyOtherCharacter called on client.");
                return;
            }
            ((Hero)obj).CmdDestroyOtherCharacter(reader.ReadNetworkId());
        }

        /// <summary>
        /// Reads the mode as a packed uint and casts it to int for the command.
        /// </summary>
        protected static void InvokeCmdCmdChangeDifficultyMode(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdChangeDifficultyMode called on client.");
                return;
            }
            ((Hero)obj).CmdChangeDifficultyMode((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Runs on clients only; a peer without an active NetworkClient logs and drops the rpc. It
        /// reads the heal amount.
        /// </summary>
        protected static void InvokeRpcRpcRecoverHp(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcRecoverHp called on server.");
                return;
            }
            ((Hero)obj).RpcRecoverHp((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// No arguments; each client chooses the line in its own language.
        /// </summary>
        protected static void InvokeRpcRpcNotEnoughMoneyTalk(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcNotEnoughMoneyTalk called on server.");
                return;
            }
            ((Hero)obj).RpcNotEnoughMoneyTalk();
        }

        /// <summary>
        /// Reads hp_percent as a float, as CallRpcReborn wrote it.
        /// </summary>
        protected static void InvokeRpcRpcReborn(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcReborn called on server.");
                return;
            }
            ((Hero)obj).RpcReborn(reader.ReadSingle());
        }

        /// <summary>
        /// No arguments; each peer decides its scene inside RpcRestart.
        /// </summary>
        protected static void InvokeRpcRpcRestart(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcRestart called on server.");
                return;
            }
            ((Hero)obj).RpcRestart();
        }

        /// <summary>
        /// Reads index, then seed, matching CallRpcUseItem.
        /// </summary>
        protected static void InvokeRpcRpcUseItem(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcUseItem called on server.");
                return;
            }
            ((Hero)obj).RpcUseItem((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the slot index that CallRpcDiscardItem wrote.
        /// </summary>
        protected static void InvokeRpcRpcDiscardItem(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcDiscardItem called on server.");
                return;
            }
            ((Hero)obj).RpcDiscardItem((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the equipment id that CallRpcGetEquipment wrote.
        /// </summary>
        protected static void InvokeRpcRpcGetEquipment(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcGetEquipment called on server.");
                return;
            }
            ((Hero)obj).RpcGetEquipment(reader.ReadNetworkId());
        }

        /// <summary>
        /// Reads the mode that CallRpcChangeDifficultyMode wrote.
        /// </summary>
        protected static void InvokeRpcRpcChangeDifficultyMode(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcChangeDifficultyMode called on server.");
                return;
            }
            ((Hero)obj).RpcChangeDifficultyMode((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Needs an active client. On a host (isServer) the command runs at once with no message. A
        /// plain client writes the header, the id, its own netId and item_id, then sends them on
        /// channel 0.
        /// </summary>
        public void CallCmdPickUp(NetworkInstanceId item_id)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdPickUp called on server.");
                return;
            }
            if (isServer)
            {
                CmdPickUp(item_id);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            // The two shorts open the header. Every command writer here writes 5 as the second
            // short, and every rpc writer writes 2.
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdPickUp);
            // The hero's netId comes before the arguments so that the receiving side knows which
            // hero's Invoke to run.
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(item_id);
            SendCommandInternal(networkWriter, 0, "CmdPickUp");
        }

        /// <summary>
        /// Sends only the header, the id and the netId; the npc is already known on the server.
        /// </summary>
        public void CallCmdInteractionWithNpc()
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdInteractionWithNpc called on server.");
                return;
            }
            if (isServer)
            {
                CmdInteractionWithNpc();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdInteractionWithNpc);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdInteractionWithNpc");
        }

        /// <summary>
        /// Writes gate_id after the netId, for InvokeCmdCmdOpenGate to read.
        /// </summary>
        public void CallCmdOpenGate(NetworkInstanceId gate_id)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdOpenGate called on server.");
                return;
            }
            if (isServer)
            {
                CmdOpenGate(gate_id);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdOpenGate);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(gate_id);
            SendCommandInternal(networkWriter, 0, "CmdOpenGate");
        }

        /// <summary>
        /// hp_percent is written as a plain float, not packed.
        /// </summary>
        public void CallCmdReborn(float hp_percent)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdReborn called on server.");
                return;
            }
            if (isServer)
            {
                CmdReborn(hp_percent);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdReborn);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(hp_percent);
            SendCommandInternal(networkWriter, 0, "CmdReborn");
        }

        /// <summary>
        /// A host runs the restart directly; a client sends an empty command.
        /// </summary>
        public void CallCmdRestart()
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdRestart called on server.");
                return;
            }
            if (isServer)
            {
                CmdRestart();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdRestart);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdRestart");
        }

        /// <summary>
        /// id is written packed as a uint, and the cast keeps -1 intact.
        /// </summary>
        public void CallCmdSetConnId(int id)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetConnId called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetConnId(id);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdSetConnId);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)id);
            SendCommandInternal(networkWriter, 0, "CmdSetConnId");
        }

        /// <summary>
        /// Writes npc_id for CmdTalkWithNpc.
        /// </summary>
        public void CallCmdTalkWithNpc(NetworkInstanceId npc_id)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdTalkWithNpc called on server.");
                return;
            }
            if (isServer)
            {
                CmdTalkWithNpc(npc_id);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdTalkWithNpc);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(npc_id);
            SendCommandInternal(networkWriter, 0, "CmdTalkWithNpc");
        }

        /// <summary>
        /// Writes item_id for CmdInteractionWithSceneItem.
        /// </summary>
        public void CallCmdInteractionWithSceneItem(NetworkInstanceId item_id)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdInteractionWithSceneItem called on server.");
                return;
            }
            if (isServer)
            {
                CmdInteractionWithSceneItem(item_id);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdInteractionWithSceneItem);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(item_id);
            SendCommandInternal(networkWriter, 0, "CmdInteractionWithSceneItem");
        }

        /// <summary>
        /// Writes index before seed; InvokeCmdCmdUseItem reads them back in that order.
        /// </summary>
        public void CallCmdUseItem(int index, int seed)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdUseItem called on server.");
                return;
            }
            if (isServer)
            {
                CmdUseItem(index, seed);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdUseItem);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)index);
            networkWriter.WritePackedUInt32((uint)seed);
            SendCommandInternal(networkWriter, 0, "CmdUseItem");
        }

        /// <summary>
        /// Writes the slot index only.
        /// </summary>
        public void CallCmdDiscardItem(int index)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdDiscardItem called on server.");
                return;
            }
            if (isServer)
            {
                CmdDiscardItem(index);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdDiscardItem);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)index);
            SendCommandInternal(networkWriter, 0, "CmdDiscardItem");
        }

        /// <summary>
        /// Writes the id of the character to remove.
        /// </summary>
        public void CallCmdDestroyOtherCharacter(NetworkInstanceId character_id)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdDestroyOtherCharacter called on server.");
                return;
            }
            if (isServer)
            {
                CmdDestroyOtherCharacter(character_id);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdDestroyOtherCharacter);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(character_id);
            SendCommandInternal(networkWriter, 0, "CmdDestroyOtherCharacter");
        }

        /// <summary>
        /// Writes the mode packed; the enum is rebuilt only in RpcChangeDifficultyMode.
        /// </summary>
        public void CallCmdChangeDifficultyMode(int mode)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdChangeDifficultyMode called on server.");
                return;
            }
            if (isServer)
            {
                CmdChangeDifficultyMode(mode);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdChangeDifficultyMode);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)mode);
            SendCommandInternal(networkWriter, 0, "CmdChangeDifficultyMode");
        }

        /// <summary>
        /// Server only. SendRPCInternal sends the rpc to clients, so on a host the hero's own
        /// client runs it as well.
        /// </summary>
        public void CallRpcRecoverHp(int value)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcRecoverHp called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcRecoverHp);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            // A negative value is cast to uint here and back to int on reading, so its sign
            // survives.
            networkWriter.WritePackedUInt32((uint)value);
            SendRPCInternal(networkWriter, 0, "RpcRecoverHp");
        }

        /// <summary>
        /// Only the header, the id and the netId; the line itself is chosen on each client.
        /// </summary>
        public void CallRpcNotEnoughMoneyTalk()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcNotEnoughMoneyTalk called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcNotEnoughMoneyTalk);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcNotEnoughMoneyTalk");
        }

        /// <summary>
        /// Sends hp_percent as a float to every client's RpcReborn.
        /// </summary>
        public void CallRpcReborn(float hp_percent)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcReborn called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcReborn);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(hp_percent);
            SendRPCInternal(networkWriter, 0, "RpcReborn");
        }

        /// <summary>
        /// No arguments; each peer chooses its own scene.
        /// </summary>
        public void CallRpcRestart()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcRestart called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcRestart);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcRestart");
        }

        /// <summary>
        /// Writes index then seed; the owner's own client ignores the rpc.
        /// </summary>
        public void CallRpcUseItem(int index, int seed)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcUseItem called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcUseItem);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)index);
            networkWriter.WritePackedUInt32((uint)seed);
            SendRPCInternal(networkWriter, 0, "RpcUseItem");
        }

        /// <summary>
        /// Writes the slot index; the owner's own client ignores the rpc.
        /// </summary>
        public void CallRpcDiscardItem(int index)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcDiscardItem called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcDiscardItem);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)index);
            SendRPCInternal(networkWriter, 0, "RpcDiscardItem");
        }

        /// <summary>
        /// Sends the id of equipment that already exists on the clients, so that each one can find
        /// it in ClientScene.objects.
        /// </summary>
        public void CallRpcGetEquipment(NetworkInstanceId equip_id)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcGetEquipment called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcGetEquipment);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(equip_id);
            SendRPCInternal(networkWriter, 0, "RpcGetEquipment");
        }

        /// <summary>
        /// Sends the mode to every client, and each client saves it in its own record.
        /// </summary>
        public void CallRpcChangeDifficultyMode(int mode)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcChangeDifficultyMode called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcChangeDifficultyMode);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)mode);
            SendRPCInternal(networkWriter, 0, "RpcChangeDifficultyMode");
        }
        /// <summary>
        /// Ties every id to its Invoke delegate for Hero, commands through RegisterCommandDelegate
        /// and rpcs through RegisterRpcDelegate. The Call methods write these same static fields,
        /// so the sender and the receiver agree once this has run.
        /// </summary>
        static Hero()
        {
            kCmdCmdPickUp = 1259886079;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdPickUp, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdPickUp));
            kCmdCmdInteractionWithNpc = 317054953;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdInteractionWithNpc, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdInteractionWithNpc));
            kCmdCmdOpenGate = 1382782103;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdOpenGate, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdOpenGate));
            kCmdCmdReborn = -1801439894;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdReborn, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdReborn));
            kCmdCmdRestart = -64275777;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdRestart, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdRestart));
            kCmdCmdSetConnId = 1126212724;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdSetConnId, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSetConnId));
            kCmdCmdTalkWithNpc = -1023827910;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdTalkWithNpc, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTalkWithNpc));
            kCmdCmdInteractionWithSceneItem = -1989331144;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdInteractionWithSceneItem, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdInteractionWithSceneItem));
            kCmdCmdUseItem = -2145543543;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdUseItem, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdUseItem));
            kCmdCmdDiscardItem = -1522230840;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdDiscardItem, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdDiscardItem));
            kCmdCmdDestroyOtherCharacter = 699300405;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdDestroyOtherCharacter, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdDestroyOtherCharacter));
            kCmdCmdChangeDifficultyMode = 371447760;
            NetworkBehaviour.RegisterCommandDelegate(typeof(Hero), kCmdCmdChangeDifficultyMode, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdChangeDifficultyMode));
            kRpcRpcRecoverHp = -127757021;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Hero), kRpcRpcRecoverHp, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcRecoverHp));
            kRpcRpcNotEnoughMoneyTalk = 1999383591;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Hero), kRpcRpcNotEnoughMoneyTalk, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcNotEnoughMoneyTalk));
            kRpcRpcReborn = 1115534573;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Hero), kRpcRpcReborn, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcReborn));
            kRpcRpcRestart = 1008614082;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Hero), kRpcRpcRestart, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcRestart));
            kRpcRpcUseItem = -544772046;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Hero), kRpcRpcUseItem, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcUseItem));
            kRpcRpcDiscardItem = -775732655;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Hero), kRpcRpcDiscardItem, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcDiscardItem));
            kRpcRpcGetEquipment = 1160241786;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Hero), kRpcRpcGetEquipment, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcGetEquipment));
            kRpcRpcChangeDifficultyMode = -2053467678;
            NetworkBehaviour.RegisterRpcDelegate(typeof(Hero), kRpcRpcChangeDifficultyMode, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcChangeDifficultyMode));
            NetworkCRC.RegisterBehaviour("Hero", 0);
        }

        #endregion
    }
}
