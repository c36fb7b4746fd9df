/*
 * A thrown wallet attack whose damage is a fraction of the owner's attack. It listens for attack
 * events, and on its first hit on a creature it plays a hit effect. On the server it then drops
 * coins in front of the hit.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
public class Skill_Wallet_Atk : ExtraObjInNet, Observer {
    public int coin_num;
    public float damage_factor = 0.2f;
    public ParticleSystem hit_ps;

    private bool isOver = false;



	protected override void Start () {
        base.Start();

        Creature owner = owner_net.GetComponent<Creature>();
        DamageInfo dmg_info = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
        // E.g. owner attack 50 times 0.2 gives 10 damage, truncated.
        dmg_info.damage = (int)(owner.propertiesInspector.attack * damage_factor);

        // Without a hit, the object is removed after 3 s.
        destroy_timer = 3.0f;
        // Must be paired with ClearSelfFromSub, which DestroyObj calls, so the subject stops
        // notifying a destroyed object.
        CharacterAttackSub.GetInstance().addObserver(this);
    }


    protected override void DestroyObj() {
        base.DestroyObj();
        ClearSelfFromSub();
    }

    public void onNotify(ObEvent obEvent) {
        if (isOver) return;

        switch (obEvent.type) {
            case ObEventType.CharacterAttack: {
                    AttackInfo ainfo = (AttackInfo)obEvent.obj;
                    // Reacts only to hits dealt by this wallet on an object carrying a Creature.
                    if (ainfo.attacker == transform && ainfo.injurer.GetComponent<Creature>() != null) {
                        // Set before anything else so later events are ignored and only one hit
                        // counts.
                        isOver = true;
                        hit_ps.Play();
                        if (isServer) {
                            // Half the time one extra coin drops, e.g. coin_num 3 yields 3 or 4
                            // coins.
                            if (Random.Range(0, 2) == 0) coin_num += 1;
                            Vector3 born_pos = transform.position;
                            // Coins appear 1.8 units ahead in the facing direction.
                            born_pos.x += getDir() * 1.8f;
                            for (int i = 0; i < coin_num; i++)
                                ddSystem.itemDropSys.coin_dropSys.GetCoin(born_pos);
                        }
                    }
                }
                break;
        }
    }

    public void ClearSelfFromSub() {
        CharacterAttackSub.GetInstance().removeObserver(this);
    }



    #region UNET_ZONE
    void UNetVersion(){}
    #endregion
}
}
