using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Skull_Rider : AI_Skull_Basic
    {

        protected override void Start()
        {
            base.Start();
        }

        protected override void resetTarget()
        {
            base.resetTarget();

            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, base.transform, 9f);
            }
            else
            {
                Transform target = MyAI.getRandomTransformDiscovered(hero_layer.transform, base.transform, 15f);
                if (null != target)
                {
                    attack_target = target;
                }
            }
        }
        protected override void discoverTarget()
        {
            base.discoverTarget();
            reset_target_time = 5f;
        }
        protected override void move()
        {
            base.move();
            // Block handling runs only when no pattern is active, so a charge in progress is never
            // replaced by beginBlockMove.
            if (MonsterAI.MonsterMoveType.None == m_moveType)
            {
                if (monster.moveHandler.isBlock())
                {
                    beginBlockMove(2f);
                }
                else
                {
                    int rest = UnityEngine.Random.Range(0, 10);
                    if (rest == 0)
                    {
                        beginRest(UnityEngine.Random.Range(0.3f, 1f));
                    }
                    else if (diff_x_abs > 5f)
                    {
                        // The run animation is requested through monster.CallRpcDoAttack just
                        // before beginRunToTargetAndForward starts the charge.
                        monster.CallRpcDoAttack("run");
                        beginRunToTargetAndForward(6f, 4f, 2f,
                                                    1.2f,
                                                    0.4f,
                                                    1f);
                    }
                    else if (diff_x_abs < 1f && diff_y_abs > 0.5f)
                    {
                        // A target nearly straight above or below (x gap under 1, y gap over 0.5)
                        // is backed away from, with a random third argument between −0.1 and 0.1.
                        beginMoveAwayForTarget(UnityEngine.Random.Range(1f, 3f),
                                                UnityEngine.Random.Range(4f, 7f),
                                                UnityEngine.Random.Range(-0.1f, 0.1f));
                    }
                    else
                    {
                        beginMoveToTargetYPrefered(2f,
                                                   5,
                                                   1.3f);
                        
                    }
                }
            }
        }
        protected override void attack()
        {
            base.attack();

            if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.3f && !monsterAnim.isRun() && monsterAnim.isCanAtk())
            {
                doAttack = false;
                turnToTarget();
                monsterAnim.attack0();
               
                beginRest(UnityEngine.Random.Range(0.3f, 1f));
            }
        }

        [ServerAttribute]
        private void spawnRider()
        {
            // Outside an active server it only logs a warning and spawns nothing.
            if (!NetworkServer.active) {
                Debug.LogWarning("[Server] function 'System.Void Solvenex.AI_Skull_Rider::spawnRider()' called on client");
            }
            else {
                
                // The rider starts 0.1 above this object's world position, with this object's
                // target, marked as discovered and facing the same way.
                GameObject prefab = Instantiate(skull_riderSelf_prefab);

                Vector3 p_pos = transform.position;
                p_pos.y += 0.1f;
                prefab.transform.position = p_pos;
                prefab.GetComponent<MonsterAI>().setAttackTarget(attack_target);
                prefab.GetComponent<MonsterAI>().IsDiscover = true;

                Monster m_m = prefab.GetComponent<Monster>();
                m_m.changeDir(monster.getDir());

                // The coroutine runs on this component, so it stops if this object is destroyed or
                // deactivated before two frames pass.
                StartCoroutine(riderFell(m_m));
                
                NetworkServer.Spawn(prefab);
            }
        }

        /// <summary>
        /// Only the server instance spawns the rider; on clients the call does nothing.
        /// </summary>
        void riderFellDown()
        {
            if (isServer)
            {
                spawnRider();
            }
        }

        /// <summary>
        /// Waits for the end of two frames, then applies a hard value of 100 pushing the rider
        /// opposite its facing; facing 1 gives a push vector of (−1, 0, 0).
        /// </summary>
        IEnumerator riderFell(Monster rider_m)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            rider_m.HardValueHandle(100,
                                        (float)-rider_m.getDir(),
                                        new Vector3((float)-rider_m.getDir(),
                                                    0,
                                                    0),
                                        2.5f,
                                        20);
        }

        /// <summary>
        /// Prefab for the rider spawned by spawnRider; it needs MonsterAI and Monster components.
        /// </summary>
        public GameObject skull_riderSelf_prefab;

        // Unity 5.x New Network Framework Stuff
        void UNetVersion() { }
        public override bool OnSerialize(UnityEngine.Networking.NetworkWriter writer, bool forceAll)
        {
            bool retVal = false;
            bool baseRetVal = base.OnSerialize(writer, forceAll);
            return retVal || baseRetVal;
        }
        public override void OnDeserialize(UnityEngine.Networking.NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
