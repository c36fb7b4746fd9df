/*
 * Runs a monster through a short chair-push sequence before handing control to its MonsterAI.
 * Start switches MonsterAI off, and Update steps a state machine. It waits for a hero within 8
 * units, then plays a discover animation for 0.6 s while facing the hero. It then turns toward the
 * chair and moves itself and the chair along x for push_time seconds. When the push ends, or as
 * soon as the chair is missing or inactive, MonsterAI is re-enabled with the hero as target and
 * this component disables itself.
 */
using UnityEngine;

namespace Solvenex
{
public class AI_PushChair : MonoBehaviour
{
    public Transform chair;
    public float push_time = 0.45f;
    /// <summary>
    /// Units per second for both the monster and the chair. With the default push_time of 0.45,
    /// each moves about 0.45 units.
    /// </summary>
    private float push_speed = 1.0f;
    public string push_stateName;

    private DDSystem ddSystem;

    private MonsterAI monster_ai;
    private Monster monster;

    private Transform attack_target;
    private Animator animator;

    private Push_State state;
    private enum Push_State
    {
        NoTarget,
        Discover,
        Push,
        PushOver,
    }
    private float discover_timer;

    void Start()
    {
        monster = GetComponent<Monster>();
        monster_ai = GetComponent<MonsterAI>();
        monster_ai.enabled = false;
        ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (chair == null || !chair.gameObject.activeInHierarchy)
        {
            monster_ai.enabled = true;
            this.enabled = false;
            return;
        }
        if (state == Push_State.NoTarget)
        {
            attack_target = MyAI.getNearestTransform(ddSystem.stageCtrl.cur_stage.hero_layer, transform, 8);
            if (attack_target != null)
            {
                animator.CrossFade("discover", 0.1f);
                discover_timer = 0.6f;
                state = Push_State.Discover;
                float disX = attack_target.localPosition.x - transform.localPosition.x;
                // A negative product means the hero is on the side opposite the current facing, so
                // a turn is requested.
                if (disX * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }
            }
        }
        else if (state == Push_State.Discover)
        {
            discover_timer -= Time.deltaTime;
            if (discover_timer < 0)
            {
                animator.CrossFade(push_stateName, 0.1f);
                state = Push_State.Push;
                float disX = chair.localPosition.x - transform.localPosition.x;
                if (disX * monster.getDir() < 0)
                {
                    monster.moveHandler.needTurn = true;
                }
            }
        }
        else if (state == Push_State.Push)
        {
            // dir is the sign of chair x minus monster x, so both move away from the monster's
            // side.
            int dir = 1;
            if (chair.localPosition.x < transform.localPosition.x)
            {
                dir = -1;
            }
            Vector3 pos = transform.localPosition;
            pos.x += push_speed * dir * Time.deltaTime;
            transform.localPosition = pos;
            pos = chair.localPosition;
            pos.x += push_speed * dir * Time.deltaTime;
            chair.localPosition = pos;
            // push_time is used up in place and never reset.
            push_time -= Time.deltaTime;
            if (push_time < 0)
            {
                animator.CrossFade("idle", 0.1f);
                state = Push_State.PushOver;
                monster_ai.enabled = true;
                monster_ai.setAttackTarget(attack_target);
                this.enabled = false;
            }
        }
    }
}
}
