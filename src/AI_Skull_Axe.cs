using UnityEngine;

namespace Solvenex
{
    public class AI_Skull_Axe : AI_Skull_Basic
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
                attack_target = MyAI.getNearestTransform(hero_layer.transform, base.transform, 10f);
            }
            else
            {
                Transform target = MyAI.getRandomTransformDiscovered(hero_layer.transform, base.transform, 8f);
                if (null != target)
                {
                    attack_target = target;
                }
            }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            reset_target_time = 4f;
        }

        protected override void move()
        {
            base.move();
            // Tried in order: 1 in 10 rests; a target over 0.7 away vertically but under 2.5
            // horizontally is backed away from in x; a target over 3 away in x and over 5 in
            // distance starts a run; otherwise a coin flip between approaching and circling.
            if (MonsterAI.MonsterMoveType.None == m_moveType)
            {
                if (UnityEngine.Random.Range(0, 10) == 0)
                {
                    beginRest(UnityEngine.Random.Range(0.2f, 1.5f));
                }
                else if (diff_y_abs > 0.7f && diff_x_abs < 2.5f)
                {
                    beginMoveAwayTargetXAwayYNear(UnityEngine.Random.Range(0.5f, 3f));
                }
                else if (diff_x_abs > 3f && dist_2_target > 5f)
                {
                    beginRunToTargetYPrefered(6f, 3f, 5);
                }
                else if (UnityEngine.Random.Range(0, 10) < 5)
                {
                    beginMoveToTargetYPrefered(2f, 10, 1.2f);
                }
                else
                {
                    beginMoveToAround(2f, 1f, 3f);
                }
            }
            // Block handling is skipped while the run pattern is active, so a run is never
            // replaced by beginBlockMove.
            if (MonsterAI.MonsterMoveType.RunToTargetYPrefered != m_moveType)
            {
                if (monster.moveHandler.isBlock())
                {
                    beginBlockMove(2f);
                }
            }
            
        }

        protected override void attack()
        {
            base.attack();

            // Standing attacks need the target level within 0.3 and a 3-in-10 chance of a rest
            // afterward; during a run only a distance under 3 matters, and the dash attack is
            // always followed by a rest.
            if (!monsterAnim.isRun())
            {
                if (doAttack && dist_2_target < monster.AttackDis && diff_y_abs < 0.3f && monsterAnim.isCanAtk())
                {
                    doAttack = false;
                    monsterAnim.attack0();
                    // The product is negative only when the target is behind, so a turn is
                    // requested just then.
                    if (diff_x * monster.getDir() < 0)
                    {
                        monster.moveHandler.needTurn = true;
                    }

                    if (UnityEngine.Random.Range(0, 10) < 3)
                    {
                        beginRest(UnityEngine.Random.Range(0.2f, 1f));
                    }

                }
            }
            else
            {
                if (dist_2_target < 3f && monsterAnim.isCanAtk())
                {
                    doAttack = false;
                    monsterAnim.dashAttack();
                    if (diff_x * monster.getDir() < 0)
                    {
                        monster.moveHandler.needTurn = true;
                    }

                    beginRest(UnityEngine.Random.Range(0.2f, 1.5f));
                }

                
            }



            // dash_dir.x is ±1 from the facing and y is the raw world y gap, not normalized;
            // facing right with the target 0.5 higher gives (1, 0.5).
            if (monster.isDashFont)
            {
                Vector2 dash_dir = Vector2.zero;

                dash_dir.x = monster.getDir();
                dash_dir.y = attack_target.position.y - base.transform.position.y;
                monster.dash_dir = dash_dir;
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
