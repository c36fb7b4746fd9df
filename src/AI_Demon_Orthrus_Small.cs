/*
 * Controls a small orthrus that fights beside a tamer and changes into a big orthrus once the
 * tamer enters its die state. The tamer's MonsterAnim is cached at start, and each attack call
 * watches it; on first seeing die, the skill animation plays once. turnBigOrthrus runs on the
 * server only and spawns the big form at this position with the same target and facing. Otherwise
 * it stays close and melee attacks, steering any forward dash toward the target.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Demon_Orthrus_Small : MonsterAI
    {
        public AI_Demon_Tamer tamer;
        public GameObject Big_Orthrus_prefab;
        

        /// <summary>
        /// This stays null when no tamer is assigned, and then the shape change never triggers.
        /// </summary>
        private MonsterAnim tamter_anim;

        /// <summary>
        /// This is a latch: once set, the die check and the skill call are skipped from then on, so
        /// the skill plays only once.
        /// </summary>
        private bool isShapeChange = false;

        protected override void Start()
        {
            base.Start();

            if(null != tamer)
            {
                tamter_anim = tamer.GetComponent<MonsterAnim>();
            }

        }

        protected override void resetTarget()
        {
            base.resetTarget();

            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform, 9f);
            }
            else
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, transform);
            }
        }

        protected override void move()
        {
            base.move();

            if (MonsterMoveType.None == m_moveType)
            {
                int ran = UnityEngine.Random.Range(0, 10);

                if (ran < 2)
                {
                    beginRest(Random.Range(0.5f, 1.5f));
                }
                else if (dist_2_target < 0.6f)
                {
                    // It only backs off when nearly on top of the target, under 0.6.
                    beginMoveAwayTargetXAwayYNear(1f);
                }
                else
                {
                    beginMoveToTargetYPrefered(2f, 5, 1.2f);
                }
            }

            if (monster.moveHandler.isBlock())
            {
                beginBlockMove(2f);
            }
        }

        protected override void attack()
        {
            base.attack();

            if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < .2f && monsterAnim.isCanAtk())
            {
                doAttack = false;

                turnToTarget();

                monsterAnim.attack0();

                if (UnityEngine.Random.Range(0, 10) < 5)
                {
                    beginRest(Random.Range(0.3f, 1f));
                }
            }

            if (!isShapeChange)
            {
                //tamer die
                if (null != tamter_anim && !tamter_anim.isNotInState("die"))
                {
                    isShapeChange = true;
                }

                if(isShapeChange)
                {
                    //shape change
                    monsterAnim.skill();
                }
            }
            // While dashing, the direction follows the target's Y each frame. The dash stops when
            // the target is under 1.2 away and level within 0.2.
            if (monster.isDashFont)
            {
                Vector2 dir = Vector2.zero;
                dir.x = monster.getDir();
                dir.y = attack_target.position.y - transform.position.y;

                monster.dash_dir = dir;

                if (dist_2_target < 1.2f && diff_y_abs < .2f)
                {
                    monster.dashFront_speed = 0f;
                }
            }
        }

        private void turnBigOrthrus()
        {
            // Only the server creates the networked big form.
            if (!isServer)
            {
                return;
            }

            // The big form spawns 0.05 higher and receives attack_target through setAttackTarget
            // and the current facing. NetworkServer.Spawn then creates it on clients.
            GameObject bigOrthrus = Instantiate(Big_Orthrus_prefab);
            Vector3 newPos = transform.position;
            newPos.y += 0.05f;
            bigOrthrus.transform.position = newPos;
            bigOrthrus.GetComponent<MonsterAI>().setAttackTarget(attack_target);
            bigOrthrus.GetComponent<Monster>().changeDir(monster.getDir());
            NetworkServer.Spawn(bigOrthrus);
        }
    }
}
