/*
 * A short-lived summon skill that, on the server, spawns skull_num networked skulls beside itself
 * after 0.1 s and then sets its own destroy timer. Each skull gets a random side offset that
 * avoids wall and movement colliders, and the vertical side alternates per skull. Each one gets
 * the owner as master, the summon's facing, a server spawn and a summon-effect RPC.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

namespace Solvenex {
public class Skill_Skull_Summon : ExtraObjInNet {
    public GameObject skull_prefab;
    public int skull_num = 1;
    public bool isNeedBorn = false;

	protected override void Start () {
        base.Start();
        // Spawning happens only on the server; clients receive the skulls through
        // NetworkServer.Spawn.
        if (isServer) {
            StartCoroutine(BornSkullAndDestroySelfDelay());
        }
    }
	

	protected override void Update () {
        base.Update();
	}

    IEnumerator BornSkullAndDestroySelfDelay() {
        yield return new WaitForSeconds(0.1f);
        BornSkull();
        // Destruction starts 1 s after the skulls are born.
        destroy_timer = 1.0f;
    }

    void BornSkull() {
        int born_child_dir = 1;
        // The starting vertical side is random, then flips for each skull.
        if (Random.Range(0, 2) == 0) born_child_dir = -1;

        BoxCollider2D[] bcs = ddSystem.stageCtrl.cur_stage.GetComponentsInChildren<BoxCollider2D>();
        System.Collections.Generic.List<BoxCollider2D> mustAvoidCols = new System.Collections.Generic.List<BoxCollider2D>();
        for (int i = 0; i < bcs.Length; i++) {
            if (bcs[i] != null) {
                // Only colliders tagged move_collider or wall are avoided; other box colliders are
                // ignored.
                if (bcs[i].tag.Equals("move_collider") || bcs[i].tag.Equals("wall"))
                mustAvoidCols.Add(bcs[i]);
            }
        }

        for (int i = 0; i < skull_num; i++) {
            Vector3 child_pos = transform.position;
            // Up to 10 tries per skull. If every try overlaps an avoided collider, the skull
            // spawns at the summon's own position.
            for (int j = 0; j < 10; j++) {
                Vector2 tmp_child_pos = child_pos;
                // x
                if (Random.Range(0, 2) == 0)
                    tmp_child_pos.x += Random.Range(-3.0f, -1.0f);
                else
                    tmp_child_pos.x += Random.Range(1.0f, 3.0f);
                // y
                tmp_child_pos.y += Random.Range(0.2f, 1.0f) * born_child_dir;

                bool lu_flag = true;
                for (int k = 0; k < mustAvoidCols.Count; k++) {
                    if (mustAvoidCols[k].OverlapPoint(tmp_child_pos)) { lu_flag = false; break; }
                }

                if (lu_flag) { child_pos = tmp_child_pos; break; }
            }
            // Flips the vertical side so successive skulls alternate above and below.
            born_child_dir *= -1;

            GameObject child = (GameObject)Instantiate(skull_prefab);
            child.transform.position = child_pos;
            AI_CharacterSummon_Monster monster_script = child.GetComponent<AI_CharacterSummon_Monster>();
            if (monster_script != null) {
                // Sets the master and isNeedBorn before Spawn, so the values are in place when the
                // object goes out.
                monster_script.isNeedBorn = true;
                monster_script.master = owner_net.GetComponent<Creature>();
            }
            child.GetComponent<Entity>().changeDir(getDir());
            NetworkServer.Spawn(child);
            // Sends the effect to the position actually used, after any fallback.
            CallRpcSummonEffect(child.transform.position);
        }
    }

    [ClientRpc]
    void RpcSummonEffect(Vector3 pos) {
        // Lowers the effect by 0.02 below the skull's spawn point.
        pos.y -= 0.02f;
        GameObject eff = ddSystem.effectsMgr.getEffectByName("summon_effect");
        eff.transform.position = pos;
    }

    #region UNET_ZONE
    void UNetVersion(){}

    private static int kRpcRpcSummonEffect;

    protected static void InvokeRpcRpcSummonEffect(NetworkBehaviour obj, NetworkReader reader)
    {
        // Skips dispatch unless a client is running; a host passes.
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSummonEffect called on server.");
            return;
        }
        ((Skill_Skull_Summon)obj).RpcSummonEffect(reader.ReadVector3());
    }

    public void CallRpcSummonEffect(Vector3 pos)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSummonEffect called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        // Hash, netId and position follow the header, and the position is read back by
        // InvokeRpcRpcSummonEffect.
        networkWriter.WritePackedUInt32((uint)Skill_Skull_Summon.kRpcRpcSummonEffect);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(pos);
        base.SendRPCInternal(networkWriter, 0, "RpcSummonEffect");
    }

    static Skill_Skull_Summon()
    {
        Skill_Skull_Summon.kRpcRpcSummonEffect = 1173943713;
        // Ties the hash to InvokeRpcRpcSummonEffect for this type.
        NetworkBehaviour.RegisterRpcDelegate(typeof(Skill_Skull_Summon), Skill_Skull_Summon.kRpcRpcSummonEffect, new NetworkBehaviour.CmdDelegate(Skill_Skull_Summon.InvokeRpcRpcSummonEffect));
        NetworkCRC.RegisterBehaviour("Skill_Skull_Summon", 0);
    }
    #endregion
}
}
