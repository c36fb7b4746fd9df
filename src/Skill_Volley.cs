/*
 * A volley skill: the server scatters up to arrow_num landing points in a flattened ellipse ahead
 * of the caster. It then drops one falling arrow per point at short random intervals. Once the
 * list is empty it marks itself over and starts its destroy timer.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex {
public class Skill_Volley : ExtraObjInNet {
    public GameObject fall_arrow_prefab;
    /// <summary>
    /// Compared against the list count, so the arrow count is this value rounded up.
    /// </summary>
    public float arrow_num = 10;
    public float center_x = 9.0f;
    public float radius = 8.0f;
    public float damage_factor = 1.0f;

    private float arrow_min_dist = 0.4f;
    /// <summary>
    /// Filled only on the server, where Update consumes it front to back.
    /// </summary>
    private List<Vector3> arrow_pos_list;
    private float cast_timer;
    private bool isOver = false;
    private int atk_damage;

    protected override void Start () {
        base.Start();
        if (isServer) {
            setupArrowPosList();
        }
        cast_timer = 0.5f;
        // Damage is truncated, e.g. attack 33 with factor 1.5 gives 49.
        atk_damage = (int)(owner_net.GetComponent<Creature>().propertiesInspector.attack * damage_factor);
    }

	protected override void Update () {
        base.Update();

        if (!isServer) return;

        if (isOver) return;

        // The first arrow drops 0.5 s after Start, and each later one after 0.01 to 0.1 s.
        cast_timer -= Time.deltaTime;
        if (cast_timer < 0) {
            cast_timer = Random.Range(0.01f, 0.1f);
            Vector3 pos = arrow_pos_list[0];

            RpcCastArrow(pos);
            // Remove deletes the first equal element, which is the one just taken from index 0.
            arrow_pos_list.Remove(pos);
            if (arrow_pos_list.Count == 0) {
                isOver = true;
                destroy_timer = 1.0f;
            }
        }
	}



    /// <summary>
    /// A plain method called from Update, so the arrow is created where Update reaches it, on the
    /// server.
    /// </summary>
    void RpcCastArrow(Vector3 pos) {
        GameObject arrow = (GameObject)Instantiate(fall_arrow_prefab);
        arrow.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
        arrow.transform.position = pos;
        arrow.GetComponent<Entity>().changeDir(getDir());

        DamageInfo dmg_info = arrow.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
        dmg_info.tag = damageInfo.tag;
        dmg_info.damage = atk_damage;
    }

    void setupArrowPosList() {
        arrow_pos_list = new List<Vector3>();
        int dir = getDir();
        int lor = 1;
        if (Random.Range(0, 2) == 0) lor = -1;

        int try_count = 0;
        Vector3 center = transform.position;
        // The ellipse is centred center_x units ahead in the facing direction.
        center.x += center_x * dir;
        for (; ; ) {
            Vector2 rand_vec = Random.insideUnitCircle;
            rand_vec *= radius;
            // Halving y flattens the circle, e.g. radius 8 gives up to ±8 horizontally and ±4
            // vertically.
            rand_vec.y *= 0.5f;

            Vector3 start_pos = center + (Vector3)rand_vec;
            bool borm = true;
            // Rejects points more than 0.5 above the stage's up_ground_y.
            if (start_pos.y > ddSystem.stageCtrl.cur_stage.up_ground_y + 0.5f ) {
                borm = false;
            }
            else
                for (int i = 0; i < arrow_pos_list.Count; i++) {
                    // Keeps arrows at least arrow_min_dist apart.
                    if (MyMath.Distance(start_pos, arrow_pos_list[i]) < arrow_min_dist) { borm = false; break; }
                }

            if (borm) {
                lor *= -1;
                arrow_pos_list.Add(start_pos);
                if (arrow_pos_list.Count >= arrow_num) break;
            }

            try_count++;
            // Caps the loop at 51 attempts, accepted ones included, so fewer than arrow_num points
            // may be produced.
            if (try_count > 50) break;
        }
    }

    #region UNET_ZONE
    void UNetVersion(){}
    #endregion
}
}
