using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Skull_BronzeGuard : AI_Skull_Basic
    {
        /// <summary>
        /// Spawned in place of this guard; it needs Animator and Monster components, since both are
        /// fetched from the new instance.
        /// </summary>
        public GameObject BronzeWarrior_prefab;
        bool isCastWarrior;
        /// <summary>
        /// Threshold for the summed hard value; Start scales it by 1.5 with more than one hero and
        /// truncates, so 10 becomes 15 and 7 becomes 10.
        /// </summary>
        public int hardValue_forShield;
        int hardValue_total;
        protected override void Start()
        {
            base.Start();
            // Scaled once at start, so heroes joining later do not change the threshold.
            if (ddSystem.heros.Count > 1)
            {
                hardValue_forShield = (int)(hardValue_forShield * 1.5f);
            }
        }
        protected override void resetTarget()
        {
            base.resetTarget();

            if (null == attack_target)
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, base.transform, 8f);
            }
            else
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, base.transform, 18f);
            }
        }

        protected override void Update()
        {
            // Only the server checks, and each path sets isCastWarrior before spawning, so
            // whichever check fires first is the only one.
            if (!isCastWarrior)
            {
                if (isServer)
                {
                    if (!monster.isAlive)
                    {
                        if (monster.propertiesInspector.CurrentHp <= 0)
                        {//死了

                            // Setting the flag first stops the threshold check later in this same
                            // Update from spawning a second warrior.
                            isCastWarrior = true;
                            hardValue_total = 0;
                            
                            GameObject prefab = Instantiate(BronzeWarrior_prefab);
                            // The warrior takes this guard's parent, local position and facing,
                            // and starts by blending into beAttackedA over 0.1 seconds.
                            prefab.transform.parent = this.transform.parent;
                            prefab.transform.localPosition = this.transform.localPosition;
                            prefab.GetComponent<Animator>().CrossFade("beAttackedA", 0.1f);
                            prefab.GetComponent<Monster>().changeDir(monster.getDir());
                            // NetworkServer.Spawn creates the instance on connected clients, and
                            // the guard then breaks in its facing direction.
                            NetworkServer.Spawn(prefab);

                            GetComponent<BreakableEntity>().Break(monster.getDir(), 1);
                        }
                    }
                }
            }


            base.Update();
            if (!isCastWarrior)
            {
                if (isServer)
                {
                    if (hardValue_total >= hardValue_forShield)
                    {
                        isCastWarrior = true;
                        hardValue_total = 0;

                        GameObject prefab = Instantiate(BronzeWarrior_prefab);
                        prefab.transform.parent = this.transform.parent;
                        prefab.transform.localPosition = this.transform.localPosition;
                        prefab.GetComponent<Animator>().CrossFade("beAttackedA", 0.1f);
                        prefab.GetComponent<Monster>().changeDir(monster.getDir());
                        NetworkServer.Spawn(prefab);

                        GetComponent<BreakableEntity>().Break(monster.getDir(), 1);
                    }
                }
            }
        }
        protected override void move()
        {
            base.move();

            if (MonsterAI.MonsterMoveType.None == m_moveType)
            {
                int rand = UnityEngine.Random.Range(0, 10);

                // rand 0 rests; from farther than 2, values 1–5 approach Y-preferred and 6–9 use
                // the three-way approach; up close, 1–3 back away, 4–7 circle and 8–9 rest.
                if (rand == 0 )
                {
                    beginRest(UnityEngine.Random.Range(0.5f, 1.5f));
                }
                else if (dist_2_target > 2f)
                {
                    if (rand < 6)
                    {
                        beginMoveToTargetYPrefered(4f, 5, 1.2f);
                    }
                    else
                    {
                        beginMoveToTargetThreeWay(6f, 2.5f);
                    }
         
                }
                else
                {
                    if (rand < 4)
                    {
                        beginMoveAwayForTarget(UnityEngine.Random.Range(1f, 2f),
                                                4f,
                                                0.2f);
                    }
                    else if (rand < 8)
                    {
                        beginMoveToAround(UnityEngine.Random.Range(0.5f, 2f), 
                                             4f, 
                                             3f);
                    }
                    else
                    {
                        beginRest(UnityEngine.Random.Range(0.5f, 1f));
                    }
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

            if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.3f && monsterAnim.isCanAtk())
            {
                doAttack = false;
                turnToTarget();
                int atk = UnityEngine.Random.Range(0, 10);
                if (atk < 5)
                {
                    monsterAnim.attack0();
                }
                else
                {
                    monsterAnim.attack1();
                }

                beginRest(UnityEngine.Random.Range(0.2f, 1f));
            }
        }

        /// <summary>
        /// Adds each reported hard value to the total that Update compares with
        /// hardValue_forShield; the total is reset only when the warrior spawns.
        /// </summary>
        private void CreatureBeAttackedHardValue(int hard_value)
        {
            hardValue_total += hard_value;
        }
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
