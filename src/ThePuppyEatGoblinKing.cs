/*
 * Plays a boss cutscene driven from the server. After a delay taken from bossStageCtrl, a
 * coroutine steps the goblin king and drudgery animators through timed clips and flips their
 * facing. It has the puppy attack, spawns blood on clients through an RPC, destroys the king, then
 * walks every drudgery to goblin_gate. Each arrival is announced by RpcAddArriveGoblin, which
 * fills arrive_goblin_list. LateUpdate fades the arrived drudgeries using drudgery_alpha, and the
 * coroutine waits for all of them to arrive before the puppy's second attack and their removal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    public class ThePuppyEatGoblinKing : NetworkBehaviour
    {
        public Animator the_puppy;
        public Animator goblin_king;
        public List<Animator> drudgery_list;

        public Transform goblin_gate;

        public BossStageCtrl bossStageCtrl;

        /// <summary>
        /// Found by the object name "system" in Start; it supplies effectsMgr for the blood
        /// effects.
        /// </summary>
        DDSystem ddSystem;

        /// <summary>
        /// Holds indices into drudgery_list that reached goblin_gate and is filled only by
        /// RpcAddArriveGoblin; drudgery_alpha keeps one fade value for each drudgery at the same
        /// index.
        /// </summary>
        List<int> arrive_goblin_list;
        List<float> drudgery_alpha;

        /// <summary>
        /// These are the ids the static constructor registers the two RPC handlers under, and each
        /// Call method writes its id into the message.
        /// </summary>
        private static int kRpcRpcBornBlood;
        private static int kRpcRpcAddArriveGoblin;

        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();

            arrive_goblin_list = new List<int>();
            drudgery_alpha = new List<float>();
            // Every drudgery starts fully opaque, so drudgery_alpha has an entry for each index
            // LateUpdate may read.
            for(int i = 0; i < drudgery_list.Count; i++)
            {
                drudgery_alpha.Add(1);
            }

            // Only the server runs the cutscene coroutine.
            if (isServer)
            {
                StartCoroutine(StartAnimProcess());
            }
        }

        void Update()
        {

        }

        IEnumerator StartAnimProcess()
        {
            // Waits out bossStageCtrl's timer before the first clip.
            yield return new WaitForSeconds(bossStageCtrl.can_show_boss_start_anim_timer);

            Vector3 goblin_king_pos = goblin_king.transform.position;
            // The king's y is set 0.01 below the puppy's here and 0.01 above it later, while its x
            // is kept.
            goblin_king_pos.y = the_puppy.transform.position.y - 0.01f;
            
            goblin_king.transform.position = goblin_king_pos;
            goblin_king.Play("discover");
            goblin_king.GetComponent<Entity>().changeDir(-1);

            yield return new WaitForSeconds(0.8f);
            goblin_king.Play("silence");

            yield return new WaitForSeconds(2);
            goblin_king.GetComponent<Entity>().changeDir(1);
            goblin_king.Play("idle");

            yield return new WaitForSeconds(0.2f);
            goblin_king.Play("excited");

            yield return new WaitForSeconds(1.4f);
            goblin_king.Play("idle");
            goblin_king.GetComponent<Entity>().changeDir(-1);

            yield return new WaitForSeconds(0.2f);
            goblin_king.Play("fire");
            yield return new WaitForSeconds(0.5f);
            for(int i = 0; i < drudgery_list.Count; i++)
            {
                drudgery_list[i].Play("fire");
            }
            yield return new WaitForSeconds(0.5f);
            // Playing with normalizedTime 0 on layer 0 restarts the fire clip even if it is still
            // running.
            goblin_king.Play("fire", 0, 0);
            
            yield return new WaitForSeconds(1.5f);
            for (int i = 0; i < drudgery_list.Count; i++)
            {
                drudgery_list[i].Play("idle");
            }

            goblin_king.Play("angry");
            goblin_king.GetComponent<Entity>().changeDir(1);

            yield return new WaitForSeconds(1.0f);
            goblin_king.Play("fire");

            goblin_king.GetComponent<Entity>().changeDir(-1);
            goblin_king_pos = goblin_king.transform.position;
            goblin_king_pos.y = the_puppy.transform.position.y + 0.01f;
            goblin_king.transform.position = goblin_king_pos;
            

            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < drudgery_list.Count; i++)
            {
                drudgery_list[i].Play("fire");
            }
            yield return new WaitForSeconds(0.5f);
            goblin_king.Play("fire", 0, 0);

            yield return new WaitForSeconds(1.0f);
            goblin_king.Play("fire", 0, 0);

            yield return new WaitForSeconds(0.2f);
            the_puppy.Play("attack0");

            yield return new WaitForSeconds(0.66f);
            // RpcBornBlood reads goblin_king's position, so it is sent 0.1 s before the king is
            // destroyed.
            CallRpcBornBlood();

            yield return new WaitForSeconds(0.1f);
            goblin_king.GetComponent<Entity>().DestorySelf();

            for (int i = 0; i < drudgery_list.Count; i++)
            {
                drudgery_list[i].Play("shocked");
            }

            yield return new WaitForSeconds(0.65f);
            for (int i = 0; i < drudgery_list.Count; i++)
            {
                drudgery_list[i].Play("run");
                drudgery_list[i].GetComponent<Entity>().changeDir(-1);
            }

            // Runs once per frame until arrive_goblin_list holds as many entries as there are
            // drudgeries; that list grows only when the RpcAddArriveGoblin handler runs on this
            // instance.
            int goblin_number = drudgery_list.Count;
            while (arrive_goblin_list.Count < goblin_number)
            {
                for (int i = 0; i < drudgery_list.Count; i++)
                {
                    // Arrived drudgeries stay still and are not announced again from this loop.
                    if (arrive_goblin_list.Contains(i))
                        continue;

                    // Moves at 5 units per second toward the gate. At a deltaTime of 0.02 a goblin
                    // steps 0.1 units, split by the normalized direction, so (0.6, 0.8) gives 0.06
                    // in x and 0.08 in y.
                    Vector2 diff_temp = (goblin_gate.position - drudgery_list[i].transform.position);
                    diff_temp = diff_temp.normalized;
                    Vector3 drudgery_pos = drudgery_list[i].transform.position;
                    drudgery_pos.x += diff_temp.x * 5 * Time.deltaTime;
                    drudgery_pos.y += diff_temp.y * 5 * Time.deltaTime;
                    drudgery_list[i].transform.position = drudgery_pos;

                    // Being within 0.1 units of the gate counts as arrival.
                    float dist = MyMath.Distance(goblin_gate.position, drudgery_list[i].transform.position);
                    if(dist < 0.1f)
                    {
                        CallRpcAddArriveGoblin(i);
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            the_puppy.CrossFade("attack1", 0.1f);

            yield return new WaitForSeconds(1);
            
            // Cleared before the drudgeries are destroyed, so LateUpdate stops fading them.
            arrive_goblin_list.Clear();

            for(int i = 0; i < drudgery_list.Count; i++)
            {
                drudgery_list[i].GetComponent<Entity>().DestorySelf();
            }
        }

        [ClientRpc]
        void RpcBornBlood()
        {
            // Five blood effects are placed around the king. Two sit 0.5 to each side and 0.03
            // down, one sits 0.3 straight down, and two sit 0.25 to each side and 0.15 down.
            GameObject blood1 = ddSystem.effectsMgr.getEffectByName("blood_spread_effect");
            Vector3 blood_pos = goblin_king.transform.position;
            blood_pos.y -= 0.03f;
            blood_pos.x -= 0.5f;
            blood1.transform.position = blood_pos;

            GameObject blood2 = ddSystem.effectsMgr.getEffectByName("blood_spread_effect");
            blood_pos = goblin_king.transform.position;
            blood_pos.y -= 0.03f;
            blood_pos.x += 0.5f;
            blood2.transform.position = blood_pos;

            GameObject blood3 = ddSystem.effectsMgr.getEffectByName("blood_spread_effect");
            blood_pos = goblin_king.transform.position;
            blood_pos.y -= 0.3f;
            blood3.transform.position = blood_pos;

            GameObject blood6 = ddSystem.effectsMgr.getEffectByName("blood_spread_effect");
            blood_pos = goblin_king.transform.position;
            blood_pos.y -= 0.15f;
            blood_pos.x -= 0.25f;
            blood6.transform.position = blood_pos;

            GameObject blood7 = ddSystem.effectsMgr.getEffectByName("blood_spread_effect");
            blood_pos = goblin_king.transform.position;
            blood_pos.y -= 0.15f;
            blood_pos.x += 0.25f;
            blood7.transform.position = blood_pos;
        }

        void LateUpdate()
        {
            // Each arrived drudgery loses 3 alpha per second, clamped at 0, so starting from 1 it
            // is fully faded after about 0.33 s.
            for(int i = 0; i < arrive_goblin_list.Count; i++)
            {
                int index = arrive_goblin_list[i];
                Animator drudgery = drudgery_list[index];
                float alpha = drudgery_alpha[index];
                alpha -= 3 * Time.deltaTime;
                if (alpha < 0)
                    alpha = 0;

                drudgery_alpha[index] = alpha;
                
                // The stored alpha keeps falling even when the Animator is gone; only the renderer
                // update is skipped.
                if (drudgery != null)
                    setSpriteRendererAlpha(drudgery.transform, alpha);
            }
        }

        [ClientRpc]
        void RpcAddArriveGoblin(int index)
        {
            arrive_goblin_list.Add(index);
        }

        void setSpriteRendererAlpha(Transform drudgery, float alpha)
        {
            // Covers every SpriteRenderer in the drudgery's hierarchy. A renderer is only made
            // more transparent and never raised, so one already below alpha keeps its own value.
            SpriteRenderer[] srs = drudgery.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in srs)
            {
                Color c = sr.color;
                if (c.a > alpha)
                    c.a = alpha;
                
                sr.color = c;
            }
        }

        private void UNetVersion()
        {
        }

        protected static void InvokeRpcRpcBornBlood(NetworkBehaviour obj, NetworkReader reader)
        {
            // The handler runs only where a client is active. It then reads the arguments in the
            // order the Call method wrote them, with the index arriving as a packed uint that is
            // cast back to int.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBornBlood called on server.");
                return;
            }
            ((ThePuppyEatGoblinKing)obj).RpcBornBlood();
        }

        protected static void InvokeRpcRpcAddArriveGoblin(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcAddArriveGoblin called on server.");
                return;
            }
            ((ThePuppyEatGoblinKing)obj).RpcAddArriveGoblin((int)reader.ReadPackedUInt32());
        }

        public void CallRpcBornBlood()
        {
            // Sending works only on an active server. The message holds a header, the registered
            // id, this object's netId and any argument, and it goes out on channel 0.
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcBornBlood called on client.");
                return;
            }
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)kRpcRpcBornBlood);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(writer, 0, "RpcBornBlood");
        }

        public void CallRpcAddArriveGoblin(int index)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcAddArriveGoblin called on client.");
                return;
            }
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)kRpcRpcAddArriveGoblin);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)index);
            SendRPCInternal(writer, 0, "RpcAddArriveGoblin");
        }

        static ThePuppyEatGoblinKing()
        {
            // Registers each RPC id with its handler for this type, so incoming messages carrying
            // those ids reach the InvokeRpc methods.
            kRpcRpcBornBlood = 916851800;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ThePuppyEatGoblinKing), kRpcRpcBornBlood, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcBornBlood));
            kRpcRpcAddArriveGoblin = 1590322102;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ThePuppyEatGoblinKing), kRpcRpcAddArriveGoblin, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcAddArriveGoblin));
            NetworkCRC.RegisterBehaviour("ThePuppyEatGoblinKing", 0);
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            // Writes nothing and reports no change, so all state shared with clients travels by
            // RPC.
            bool flag = false;
            return flag;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }
}
