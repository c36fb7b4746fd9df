/*
 * A demon-orb crystal that, on the server, fires an exploding bullet at a random discovered enemy
 * until its duration runs out. Start takes the owner from the client object table and adds the
 * hero's attack to a base damage. Update runs both timers only on the server and sends each shot
 * as an RPC. Every client then spawns the bullet locally, aims it and stamps the damage on it.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
public class MagicCrystal_DemonOrb : ExtraObjInNet {
    public float duration = 3.0f;
    public float cast_interval = 1.0f;
    public GameObject cast_bullet_prefab;
    public float bullet_born_height = 3.0f;

    private float duration_timer = 0;
    private float cast_timer = 0;
    private bool isOver = false;
    /// <summary>
    /// Damage stamped on every bullet; computed on each instance in Start.
    /// </summary>
    private int explode_damage;


	protected override void Start () {
        base.Start();
        // Delays the first possible shot by 0.8 s.
        cast_timer = 0.8f;

        explode_damage = 35;
        // Looks up the owner by ownerNetId in the client-side object table.
        NetworkIdentity owner = ClientScene.objects[ownerNetId];
        if (owner != null) {
            Hero owner_script = owner.GetComponent<Hero>();
            if (owner_script != null) {
                // E.g. Attack 20 gives 25 + 20 = 45. No damage factor is applied here, and
                // non-hero owners keep 35.
                explode_damage = 25 + owner_script.Attribute.Attack;
            }
        }
    }
	

	protected override void Update () {
        base.Update();
        if (!isServer) return;
        if (isOver) return;

        // The cast block still runs on the expiry frame, since isOver is only checked at the top.
        if (duration_timer < duration) duration_timer += Time.deltaTime;
        else {
            isOver = true;
            animator.CrossFade("disappear", 0.1f);
        }

        if (cast_timer > 0) cast_timer -= Time.deltaTime;
        else {
            Transform target = null;
            // A player-owned orb searches the monster layer within 8.5 units, any other owner the
            // hero layer within 9.
            if (ownerType == Creature.CreatureType.Player) {
                target = MyAI.getRandomTransformDiscovered(ddSystem.stageCtrl.cur_stage.monster_layer, transform, 8.5f);
            }
            else {
                target = MyAI.getRandomTransformDiscovered(ddSystem.stageCtrl.cur_stage.hero_layer, transform, 9.0f);
            }
            if (target != null) {
                // The next shot comes after 0.8 to 1.2 times cast_interval. On a miss the timer
                // stays non-positive and the search retries every frame.
                cast_timer = Random.Range(0.8f, 1.2f) * cast_interval;
                CallRpcCastBullet(target.position);
            }
        }
    }


    [ClientRpc]
    void RpcCastBullet(Vector3 atk_pos) {
        GameObject bullet_obj = (GameObject)Instantiate(cast_bullet_prefab);
        bullet_obj.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
        bullet_obj.transform.position = transform.position;
        Anim_DemonOrb_Bullet tscript = bullet_obj.GetComponent<Anim_DemonOrb_Bullet>();
        tscript.SendMessage("MsgSetupAttackPos", atk_pos);
        tscript.born_height = bullet_born_height;
        // Turns the bullet toward the target side; an equal x counts as left.
        if (atk_pos.x > transform.position.x) {
            bullet_obj.GetComponent<Entity>().changeDir(+1);
        }
        else {
            bullet_obj.GetComponent<Entity>().changeDir(-1);
        }

        DamageInfo dmg_info = bullet_obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
        // Shares the orb's damage tag so hits land on the same side as the orb.
        dmg_info.tag = damageInfo.tag;
        dmg_info.damage = explode_damage;
    }

    #region UNET_ZONE
    void UNetVersion(){}

    private static int kRpcRpcCastBullet;

    protected static void InvokeRpcRpcCastBullet(NetworkBehaviour obj, NetworkReader reader)
    {
        // Only dispatches while a client is running, which includes a host.
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcCastBullet called on server.");
            return;
        }
        ((MagicCrystal_DemonOrb)obj).RpcCastBullet(reader.ReadVector3());
    }

    public void CallRpcCastBullet(Vector3 atk_pos)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcCastBullet called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        // The argument written after the netId must match the ReadVector3 in the invoke handler.
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)MagicCrystal_DemonOrb.kRpcRpcCastBullet);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(atk_pos);
        base.SendRPCInternal(networkWriter, 0, "RpcCastBullet");
    }

    static MagicCrystal_DemonOrb()
    {
        MagicCrystal_DemonOrb.kRpcRpcCastBullet = -672565400;
        // Registers this type's RPC hash so received messages reach InvokeRpcRpcCastBullet.
        NetworkBehaviour.RegisterRpcDelegate(typeof(MagicCrystal_DemonOrb), MagicCrystal_DemonOrb.kRpcRpcCastBullet, new NetworkBehaviour.CmdDelegate(MagicCrystal_DemonOrb.InvokeRpcRpcCastBullet));
        NetworkCRC.RegisterBehaviour("MagicCrystal_DemonOrb", 0);
    }
    #endregion
}
}
