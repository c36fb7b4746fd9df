using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    /// <summary>
    /// The player character's networked part that HeroAnim and HumanAppearance talk to: the hands'
    /// weapon imbue effects and the action command. HeroAnim sends the clip name of every attack,
    /// skill or special move it enters; the server relays it to every client, where DoAction sets
    /// up the hit.
    /// </summary>
    public class HeroBase : Creature
    {
        /// <summary>
        /// Set by HumanAppearance.changeWeapon from the weapon objects in each hand; null when the
        /// hand holds nothing or its weapon has no WeaponImbue.
        /// </summary>
        [System.NonSerialized]
        public WeaponImbue weaponImbue_lHand;
        [System.NonSerialized]
        public WeaponImbue weaponImbue_rHand;

        private static int kCmdCmdDoAction;
        private static int kRpcRpcDoAction;

        public HeroBase()
        {
            m_creatureType = CreatureType.Player;
        }

        /// <summary>
        /// clip_name is the override clip playing in the state the hero has just entered.
        /// </summary>
        [Command]
        public void CmdDoAction(string clip_name)
        {
            CallRpcDoAction(clip_name);
        }

        [ClientRpc]
        void RpcDoAction(string clip_name)
        {
            DoAction(clip_name);
        }

        /// <summary>
        /// Runs on every client when the hero starts an action.
        /// </summary>
        protected virtual void DoAction(string clip_name)
        {
        }

        private void UNetVersion()
        {
        }

        protected static void InvokeCmdCmdDoAction(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdDoAction called on client.");
                return;
            }
            ((HeroBase)obj).CmdDoAction(reader.ReadString());
        }

        protected static void InvokeRpcRpcDoAction(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcDoAction called on server.");
                return;
            }
            ((HeroBase)obj).RpcDoAction(reader.ReadString());
        }

        public void CallCmdDoAction(string clip_name)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdDoAction called on server.");
                return;
            }
            if (isServer)
            {
                CmdDoAction(clip_name);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdDoAction);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(clip_name);
            SendCommandInternal(networkWriter, 0, "CmdDoAction");
        }

        public void CallRpcDoAction(string clip_name)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcDoAction called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcDoAction);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(clip_name);
            SendRPCInternal(networkWriter, 0, "RpcDoAction");
        }

        static HeroBase()
        {
            kCmdCmdDoAction = 1873524710;
            NetworkBehaviour.RegisterCommandDelegate(typeof(HeroBase), kCmdCmdDoAction, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdDoAction));
            kRpcRpcDoAction = -820394651;
            NetworkBehaviour.RegisterRpcDelegate(typeof(HeroBase), kRpcRpcDoAction, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcDoAction));
            NetworkCRC.RegisterBehaviour("HeroBase", 0);
        }
    }
}
