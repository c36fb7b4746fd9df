/*
 * Shared base for networked boss AIs. StartAnim puts every hero into idle. BossDie, on the server,
 * broadcasts RpcBossDie so each client runs BossDieOnLocal, which reports the kill, makes living
 * heroes unattackable, restores them about four seconds later through ResetCanBeAttacked, and
 * saves game data. PaintingEnd and BeAttackedManyTimes are empty virtual hooks here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class BossAI : NetworkBehaviour
    {
        public virtual void StartAnim()
        {
            // Looks up the "system" object on every call instead of caching it.
            DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            for(int i = 0;i < ddSystem.heros.Count; i++)
            {
                ddSystem.heros[i].GetComponent<HeroAnim>().idle();
            }
        }

        public virtual void PaintingEnd()
        {

        }

        protected virtual void BeAttackedManyTimes()
        {

        }

        /// <summary>
        /// The [Server] attribute limits this to the server; the RPC is what carries the death to
        /// the clients.
        /// </summary>
        [Server]
        public virtual void BossDie()
        {
            CallRpcBossDie();
        }

        [ClientRpc]
        protected void RpcBossDie()
        {
            BossDieOnLocal();
        }

        protected virtual void BossDieOnLocal()
        {
            BossKilledSub.GetInstance().BossKilled(GetComponent<Monster>());

            DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            foreach (var hero in ddSystem.heros)
            {
                // Skips null entries and dead heroes. A coroutine starts for each living hero, but
                // every one resets all living heroes, so the extra runs only repeat the same
                // reset.
                if (hero != null && hero.isAlive)
                {
                    hero.SetIsCanBeAttacked(false);
                    // ResetCanBeAttacked waits 4.1 s, slightly longer than this 4-second value.
                    hero.CanBeAtackedLockTimer = 4;
                    StartCoroutine(ResetCanBeAttacked());
                }
            }
            ddSystem.gameDataMgr.SaveData();
        }

        protected IEnumerator ResetCanBeAttacked()
        {
            yield return new WaitForSeconds(4.1f);
            DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            foreach (var hero in ddSystem.heros)
            {
                // Heroes that died during the wait are left unattackable.
                if (hero != null && hero.isAlive)
                {
                    hero.SetIsCanBeAttacked(true);
                }
            }
        }

        protected void StateChange()
        {
            UIMgr uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            uiMgr.bossUICtrl.StateChange();
        }

        /// <summary>
        /// RPC id shared by CallRpcBossDie and the handler registered in the static constructor.
        /// </summary>
        private static int kRpcRpcBossDie;

        /// <summary>
        /// Rejects the call when no client is active; the message carries no arguments beyond the
        /// header.
        /// </summary>
        protected static void InvokeRpcRpcBossDie(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBossDie called on server.");
                return;
            }
            ((BossAI)obj).RpcBossDie();
        }

        /// <summary>
        /// Server-only sender: writes two short header values, the packed RPC id and this object's
        /// netId, then sends on channel 0.
        /// </summary>
        public void CallRpcBossDie()
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcBossDie called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)BossAI.kRpcRpcBossDie);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            base.SendRPCInternal(networkWriter, 0, "RpcBossDie");
        }

        /// <summary>
        /// Registers InvokeRpcRpcBossDie under kRpcRpcBossDie once, before the type is first used.
        /// </summary>
        static BossAI()
        {
            BossAI.kRpcRpcBossDie = -741663439;
            NetworkBehaviour.RegisterRpcDelegate(typeof(BossAI), BossAI.kRpcRpcBossDie, new NetworkBehaviour.CmdDelegate(BossAI.InvokeRpcRpcBossDie));
            NetworkCRC.RegisterBehaviour("BossAI", 0);
        }
    }
}
