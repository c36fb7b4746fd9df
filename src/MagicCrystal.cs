/*
 * A timed crystal that, on the server, fires a bullet at a random discovered enemy about once per
 * cast_interval until duration elapses. Start works out the bullet damage from the owning hero,
 * and Update counts down both timers and picks a layer by owner type. Each shot goes out as an
 * RPC, so every client spawns its own bullet locally. The network section registers the RPC
 * handler in the static constructor and serialises the target position.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
public class MagicCrystal : ExtraObjInNet {
    public float duration = 3.0f;
    public GameObject bullet_prefab;
    public float born_bullet_height = 3.0f;
    public float cast_interval = 1.0f;
    public int damage = 35;

    /// <summary>
    /// Counts up to duration; isOver then stops all server logic.
    /// </summary>
    private float duration_timer = 0;
    private float cast_timer = 0;
    private bool isOver = false;
    private int bullet_damage;


	protected override void Start () {
        base.Start();
        // First shot can come no earlier than 0.8 s after spawning.
        cast_timer = 0.8f;
        bullet_damage = 25;
        if (owner_net != null) {
            Hero owner = owner_net.GetComponent<Hero>();
            if (owner != null) {
                // E.g. damage 35, hero Attack 15, factor 1.2 gives (35+15)*1.2 = 60. With no hero
                // owner the 25 default stays.
                bullet_damage = (int)((damage + owner.Attribute.Attack) * owner.actPropsDamageFactor);
            }
        }
    }
	

	protected override void Update () {
        base.Update();
        if (!isServer) return;
        if (isOver) return;

        // The cast block below still runs on the frame the crystal expires, so one last shot is
        // possible then.
        if (duration_timer < duration) duration_timer += Time.deltaTime;
        else {
            isOver = true;
            animator.CrossFade("disappear", 0.1f);
        }

        // If no target is found the timer stays at or below zero, so the search repeats every
        // frame until one appears.
        if (cast_timer > 0) cast_timer -= Time.deltaTime;
        else {
            Transform target = null;
            // A hero-owned crystal searches the monster layer within 8.5 units, any other owner
            // the hero layer within 9.
            if (ownerType == Creature.CreatureType.Player) {
                target = MyAI.getRandomTransformDiscovered(ddSystem.stageCtrl.cur_stage.monster_layer, transform, 8.5f);
            }
            else {
                target = MyAI.getRandomTransformDiscovered(ddSystem.stageCtrl.cur_stage.hero_layer, transform, 9.0f);
            }
            if (target != null) {
                // E.g. cast_interval 1.0 gives a random gap of 0.8 to 1.2 s between shots.
                cast_timer = Random.Range(0.8f, 1.2f) * cast_interval;
                CallRpcCastBullet(target.position);
            }
        }
    }


    [ClientRpc]
    void RpcCastBullet(Vector3 atk_pos) {
        GameObject bullet_obj = (GameObject)Instantiate(bullet_prefab);
        bullet_obj.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
        bullet_obj.transform.position = transform.position;
        Anim_MagicCrystal_Bullet tscript = bullet_obj.GetComponent<Anim_MagicCrystal_Bullet>();
        tscript.SendMessage("MsgSetupAttackPos", atk_pos);
        tscript.born_height = born_bullet_height;
        // Faces the bullet toward the target: right when the target is to the right, otherwise
        // left, including equal x.
        if (atk_pos.x > transform.position.x) {
            bullet_obj.GetComponent<Entity>().changeDir(+1);
        }
        else {
            bullet_obj.GetComponent<Entity>().changeDir(-1);
        }


        DamageInfo dmg_info = bullet_obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
        // Copying the crystal's damage tag makes the bullet hit the same side the crystal would.
        dmg_info.tag = damageInfo.tag;
        dmg_info.damage = bullet_damage;
    }

    #region UNET_ZONE
    void UNetVersion(){}

    private static int kRpcRpcCastBullet;

    protected static void InvokeRpcRpcCastBullet(NetworkBehaviour obj, NetworkReader reader)
    {
        // Host clients also pass this check because a client is active there.
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcCastBullet called on server.");
            return;
        }
        ((MagicCrystal)obj).RpcCastBullet(reader.ReadVector3());
    }

    public void CallRpcCastBullet(Vector3 atk_pos)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcCastBullet called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        // Header of a leading short and message type 2, then the RPC hash and this object's netId,
        // then the argument. The invoke handler reads the argument back in that order.
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)MagicCrystal.kRpcRpcCastBullet);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(atk_pos);
        base.SendRPCInternal(networkWriter, 0, "RpcCastBullet");
    }

    static MagicCrystal()
    {
        MagicCrystal.kRpcRpcCastBullet = 1729244754;
        // Maps the hash to the invoke handler so that incoming RPCs carrying it reach
        // RpcCastBullet on this type.
        NetworkBehaviour.RegisterRpcDelegate(typeof(MagicCrystal), MagicCrystal.kRpcRpcCastBullet, new NetworkBehaviour.CmdDelegate(MagicCrystal.InvokeRpcRpcCastBullet));
        NetworkCRC.RegisterBehaviour("MagicCrystal", 0);
    }
    #endregion
}
}
