using UnityEngine;

namespace Solvenex
{
    public class AI_Skull : AI_Skull_Basic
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
                attack_target = MyAI.getNearestTransform(hero_layer.transform, base.transform, 15f);
            }
        }

        protected override void move()
        {
            base.move();
            if (MonsterAI.MonsterMoveType.None == m_moveType)
            {


                if (UnityEngine.Random.Range(0, 10) == 0)
                {
                    beginRest(UnityEngine.Random.Range(0.2f, 1.5f));
                }
                else
                {
                    beginMoveToTargetThreeWay(3f, 2.5f);
                }
  
            }

            // Checked on every call, even while a pattern runs, so a block always starts
            // beginBlockMove.
            if (monster.moveHandler.isBlock())
            {
                beginBlockMove(2f);
            }

        }

        protected override void attack()
        {
            base.attack();
			
			// The hero must be within AttackDis, within 0.2 vertically and farther than half of
			// AttackDis horizontally; with AttackDis 2 the x gap must exceed 1.
			if (dist_2_target < monster.AttackDis && diff_y_abs < 0.2f && diff_x_abs > monster.AttackDis / 2f && doAttack && monsterAnim.isCanAtk())
            {
                doAttack = false;
                turnToTarget();

                int atk = UnityEngine.Random.Range(0, 10);
                // attack1 needs both a 7-in-10 roll and a distance under 1.1; every other case
                // uses attack0.
                if (atk < 7 && dist_2_target < 1.1f)
                {
                    monsterAnim.attack1();
                }
                else
                {
                    monsterAnim.attack0();
                }

                // After an attack, 20 in 100 calls back away for 1–3 seconds and the rest pause
                // for 0.2–1 seconds.
                if (UnityEngine.Random.Range(0, 100) < 20)
                {
                    beginMoveAwayForTarget(UnityEngine.Random.Range(1f, 3f),
                                            UnityEngine.Random.Range(2f, 5f),
                                            0.12f);
                }
                else
                {
                    beginRest(UnityEngine.Random.Range(0.2f, 1f));
                }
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
