using UnityEngine;

namespace Solvenex
{
    public class AI_Skull_Mage : AI_Skull_Basic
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
                attack_target = MyAI.getNearestTransform(hero_layer.transform, base.transform, 11f);
            }
            else
            {
                attack_target = MyAI.getNearestTransform(hero_layer.transform, base.transform, 20f);
            }
        }

        protected override void move()
        {
            base.move();

            if (MonsterAI.MonsterMoveType.None == m_moveType)
            {
                int rest = UnityEngine.Random.Range(0, 10);

                // rest is 0..9: 0–1 always rest, and when nearly level (y gap under 0.2) even
                // values rest too, so 6 of 10 values rest then; otherwise a target under 3 away is
                // retreated from, 2–4 circle three-way, 5–7 circle one side and 8–9 approach.
                if (rest < 2 || (diff_y_abs < 0.2f && rest % 2 == 0))
                {
                    beginRest(UnityEngine.Random.Range(0.2f, 1.5f));
                }
                else if (dist_2_target < 3f)
                {
                    beginMoveAwayTargetXAwayYNear(2f);
                }
                else if (rest < 5)
                {
                    beginMoveAroundTargetThreeWay(5f, 6f, 8f);
                }
                else if (rest < 8)
                {
                    beginMoveAroundForTargetOneSideAnotherWay(5f, 5.5f, 0.12f);
                }
                else
                {
                    beginMoveToTargetYPrefered(UnityEngine.Random.Range(1f, 3f),
                                               10,
                                               2.8f);
                }
            }

            if (monster.moveHandler.isBlock())
            {
                beginBlockMove(2f);
            }

        }

        /// <summary>
        /// Flipped after each cast; when true, the next cast accepts a vertical gap under 0.8, and
        /// otherwise under 0.2.
        /// </summary>
        bool isScreenBullet;
        protected override void attack()
        {
            base.attack();

            bool mage_same_y = false; ;
            if (isScreenBullet && diff_y_abs < 0.8f)
            {
                mage_same_y = true;
            }
            else if (diff_y_abs < 0.2f)
            {
                mage_same_y = true;
            }

            if (doAttack && dist_2_target < monster.AttackDis && mage_same_y && monsterAnim.isCanAtk())
            {
                doAttack = false;

                // The target is sent before attack0 starts; 3 in 10 casts are followed by a short
                // rest.
                GetComponent<Extra_DamageObject>().BroadcastMessage("MsgSetupAttackTarget", attack_target);

                monsterAnim.attack0();
                turnToTarget();

                isScreenBullet = !isScreenBullet;

                if (UnityEngine.Random.Range(0, 10) < 3)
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
