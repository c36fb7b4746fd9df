/*
 * Spawns a set number of goblins on the server at timed intervals, and plays a fade-in entrance
 * for each one before its own AI takes over. Update runs only on the server. It can first wait for
 * a hero to come near, then counts down and calls bornGoblin. bornGoblin picks a random goblin
 * type, spawns it with AI and body collision switched off, and sends its network id to clients.
 * Clients queue that id. LateUpdate finds the object, hides its sprites, then sinks it a little
 * and raises their alpha each frame until it is fully visible. At that point it re-enables
 * collision and AI and aims the goblin at a random hero.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
public class AI_Goblin_Gate : NetworkBehaviour
{
    public float discover_dist = 10;
    public int born_goblin_number = 4;
    public float born_goblin_interval = 5;

    public GameObject goblin_rogue_prefab;
    public GameObject goblin_shooter_prefab;
    public GameObject goblin_berserker_prefab;
    public GameObject goblin_mage_prefab;
    /// <summary>
    /// 需要由玩家接近后触发
    /// </summary>
    public bool isNeedDiscover = false;
    /// <summary>
    /// Set once a hero comes within discover_dist. While isNeedDiscover is on and this is still
    /// false, no spawn countdown runs.
    /// </summary>
    private bool isDiscover = false;

    private float born_goblin_timer;
    /// <summary>
    /// Alpha rises by deltaTime / 0.8 each frame, so a goblin is fully visible after about 0.8 s.
    /// </summary>
    private const float goblin_appear_time = 0.8f;

    private DDSystem ddSystem;

    /// <summary>
    /// Ids reported by RpcAddNetId that are still fading in. An id stays here until its fade
    /// completes.
    /// </summary>
    private List<NetworkInstanceId> monster_born_list;
    private Dictionary<NetworkInstanceId, List<SpriteRenderer>> monster_spriteRenderer_list;
    private Dictionary<NetworkInstanceId, float> monster_spriteRenderer_alpha;

    /// <summary>
    /// Set after the first berserker spawns. bornGoblin then draws from a narrower range, so no
    /// further berserker can be picked.
    /// </summary>
    private bool isBornBerserker = false;

    void Start()
    {
        ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        monster_born_list = new List<NetworkInstanceId>();
        monster_spriteRenderer_list = new Dictionary<NetworkInstanceId, List<SpriteRenderer>>();
        monster_spriteRenderer_alpha = new Dictionary<NetworkInstanceId, float>();
        // The first delay uses the inspector interval before the hero-count change below, so only
        // later spawns use the changed interval.
        born_goblin_timer = born_goblin_interval;
        // Example with the defaults 4 and 5: with two or more heroes, 5 goblins spawn, the first
        // after 5 s and then every 4.5 s. With one hero, 3 spawn, the first after 5.5 s and then
        // every 5 s.
        if (ddSystem.heros.Count > 1)
        {
            born_goblin_number += 1;
            born_goblin_interval -= 0.5f;
        }
        else
        {
            born_goblin_number -= 1;
            born_goblin_timer += 0.5f;
            if (born_goblin_number < 1)
            {
                born_goblin_number = 1;
            }
        }
    }

    [ServerCallback]
    private void Update()
    {   
        // Returns every frame while waiting, including the frame the hero is found, so the
        // countdown starts on the next frame.
        if (isNeedDiscover && !isDiscover)
        {
            Transform target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer.transform, transform, discover_dist);
            if (target != null)
            {
                isDiscover = true;
            }
            return;
        }

        // born_goblin_number is used up as the remaining spawn count. Once it reaches 0, no more
        // spawns follow.
        if (born_goblin_number > 0)
        {
            born_goblin_timer -= Time.deltaTime;
            if (born_goblin_timer < 0)
            {
                born_goblin_number-=1;
                born_goblin_timer = born_goblin_interval;
                bornGoblin();
            }
        }
    }

    /// <summary>
    /// Runs on every instance, not only the server, because it reads the local ClientScene.objects
    /// table. Ids whose object has not arrived yet are skipped and retried next frame.
    /// </summary>
    private void LateUpdate()
    {
        NetworkInstanceId over_id = NetworkInstanceId.Invalid;
        for (int i = 0; i < monster_born_list.Count; i++)
        {
            NetworkInstanceId netid = monster_born_list[i];
            if (ClientScene.objects.ContainsKey(netid))
            {
                NetworkIdentity identity = ClientScene.objects[netid];
                // On the first sighting, the renderer list and alpha entry must exist before
                // getSpriteRendererAndSetAlpha0 runs, because that method adds into the list.
                if (!monster_spriteRenderer_list.ContainsKey(netid))
                {
                    List<SpriteRenderer> spriteRenderer_list = new List<SpriteRenderer>();
                    monster_spriteRenderer_list.Add(netid, spriteRenderer_list);
                    monster_spriteRenderer_alpha.Add(netid, 0);
                    getSpriteRendererAndSetAlpha0(netid, identity.transform);
                    identity.GetComponent<Animator>().Play("move");
                }  
                Vector3 pos = identity.transform.position;
                // Sinks 0.5 units per second. Over the 0.8 s fade that is about 0.4 units,
                // starting from 0.15 above the gate.
                pos.y -= 0.5f * Time.deltaTime;
                identity.transform.position = pos;
                bool isOver = setSpriteRendererAlpha(netid);
                if (isOver)
                {
                    over_id = netid;
                }
            }
        }
        // Only the last goblin that finished this frame is handed over. Any other finished one
        // stays at alpha 1, returns true again next frame, and is handed over then.
        if (over_id != NetworkInstanceId.Invalid)
        {
            monster_born_list.Remove(over_id);
            monster_spriteRenderer_list[over_id].Clear();
            monster_spriteRenderer_list.Remove(over_id);
            monster_spriteRenderer_alpha.Remove(over_id);
            NetworkIdentity identity = ClientScene.objects[over_id];
            identity.transform.FindChild("noumenon").GetComponent<BodyCollideDetector>().enabled = true;
            identity.GetComponent<MonsterAI>().enabled = true;
            identity.GetComponent<MonsterAI>().IsDiscover = true;
            // The int overload excludes the upper bound, so the index runs from 0 to heros.Count -
            // 1.
            int targetid = UnityEngine.Random.Range(0, ddSystem.heros.Count);
            Hero target = ddSystem.heros[targetid];
            identity.GetComponent<MonsterAI>().setAttackTarget(target.transform);   
        }
    }

    [Server]
    private void bornGoblin()
    {
        // The draw is 0-99: below 30 gives a rogue, 30-59 a shooter, 60-79 a mage and 80-99 a
        // berserker, i.e. 30/30/20/20 percent. After a berserker the draw is 0-79, giving 3/8, 3/8
        // and 1/4, with no second berserker.
        int ran = UnityEngine.Random.Range(0, 100);
        if (isBornBerserker)
        {
            ran = UnityEngine.Random.Range(0, 80);
        }
        GameObject born_monster_prefab = null;
        if (ran < 30)
        {
            born_monster_prefab = goblin_rogue_prefab;
        }
        else if (ran < 60)
        {
            born_monster_prefab = goblin_shooter_prefab;
        }
        else if(ran < 80)
        {
            born_monster_prefab = goblin_mage_prefab;
        }
        else
        {
            isBornBerserker = true;
            born_monster_prefab = goblin_berserker_prefab;
        }
        GameObject born_monster = (GameObject)Instantiate(born_monster_prefab);
        NetworkServer.Spawn(born_monster);
        Vector3 new_pos = transform.position;
        new_pos.y += 0.15f;
        born_monster.transform.position = new_pos;
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            born_monster.GetComponent<Entity>().changeDir(1);
        }
        else
        {
            born_monster.GetComponent<Entity>().changeDir(-1);
        }
        born_monster.GetComponent<MonsterAI>().enabled = false;
        born_monster.GetComponent<Animator>().Play("move");
        born_monster.transform.FindChild("noumenon").GetComponent<BodyCollideDetector>().enabled = false;
        RpcAddNetId(born_monster.GetComponent<NetworkIdentity>().netId);
    }

    [ClientRpc]
    private void RpcAddNetId(NetworkInstanceId netId)
    {
        monster_born_list.Add(netId);
    }

    /// <summary>
    /// Walks the transform tree depth first, setting alpha 0 on each SpriteRenderer and recording
    /// it. A node matching the name filter is skipped together with its whole subtree, so those
    /// sprites keep their alpha.
    /// </summary>
    private void getSpriteRendererAndSetAlpha0(NetworkInstanceId netId, Transform transform)
    {
        if (transform.name.Contains("effect") || transform.name.Contains("Effect") || transform.name.Contains("shadow") || transform.name.Contains("dialog") 
            || transform.name.Equals("hair") || transform.name.Equals("faceFeature"))
        {
            return;
        }
        SpriteRenderer sprite_renderer = transform.GetComponent<SpriteRenderer>();
        if(null != sprite_renderer)
        {
            Color color = sprite_renderer.color;
            color.a = 0;
            sprite_renderer.color = color;
            monster_spriteRenderer_list[netId].Add(sprite_renderer);
        }
        if (transform.childCount == 0)
        {
            return;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            getSpriteRendererAndSetAlpha0(netId, transform.GetChild(i));
        }
    }

    /// <summary>
    /// Adds one frame's share of goblin_appear_time, applies the new alpha to every recorded
    /// renderer, and returns true at 1. The clamp is what makes the equality test reachable.
    /// </summary>
    private bool setSpriteRendererAlpha(NetworkInstanceId netId)
    {
        List<SpriteRenderer> spritelist = monster_spriteRenderer_list[netId];
        float sprite_alpha = monster_spriteRenderer_alpha[netId];
        sprite_alpha += Time.deltaTime / goblin_appear_time;
        if (sprite_alpha > 1)
        {
            sprite_alpha = 1;
        }
        monster_spriteRenderer_alpha[netId] = sprite_alpha;
        for (int i = 0; i < spritelist.Count; i++)
        {
            SpriteRenderer spriteRenderer = spritelist[i];
            Color color = spriteRenderer.color;
            color.a = sprite_alpha;
            spriteRenderer.color = color;
        }
        if (sprite_alpha == 1)
        {
            return true;
        }
        return false;
    }
}
}
