using UnityEngine;

namespace Solvenex
{
    public class AI_Skull_BronzeWarrior : AI_Skull_Basic
    {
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

        protected override void move()
        {
            base.move();

            if (MonsterAI.MonsterMoveType.None == m_moveType)
            {
                int rand = UnityEngine.Random.Range(0, 10);

                // rand 0 rests; beyond 2 units, 1–5 approach Y-preferred and 6–9 approach
                // three-way; within 2, 1–3 back away, 4–7 circle and 8–9 rest.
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

            // Checked after the pattern choice on every call, so a block starts beginBlockMove
            // even in the middle of a pattern.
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
                // With atk in 0..9, values 0–2 give attack0 (30%), 3–7 attack1 (50%) and 8–9 skill
                // (20%).
                int atk = UnityEngine.Random.Range(0, 10);
                if (atk < 3)
                {
                    monsterAnim.attack0();
                }
                else if (atk < 8)
                {
                    monsterAnim.attack1();
                }
                else
                {
                    monsterAnim.skill();
                }


                // The rest follows every attack, whichever was chosen.
                beginRest(UnityEngine.Random.Range(0.2f, 1f));
            }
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
