/*
 * Controls a monster whose own movement only turns it toward its target, and which fires when the
 * target is in range and nearly level. After discovery it rechecks targets every 0.1 seconds, and
 * each attack sets the Extra_DamageObject fly height and broadcasts the target to this object's
 * components and children.
 */
using UnityEngine;

namespace Solvenex
{
    public class AI_PlantShooter : MonsterAI
    {
        protected override void Start()
        {
            base.Start();
            StartCoroutine(toOtherLayer(0.5f));
        }
        protected override void resetTarget()
        {
            base.resetTarget();
            if (null == attack_target)
            {
                attack_target = MyAI.getNearesTransformLimitY(hero_layer.transform, base.transform, 8.5f, 2f);
            }
            else
            {
                // While a target is held, a null result from the wider radius-15 search keeps the
                // old target.
                Transform temp = MyAI.getNearesTransformLimitY(hero_layer.transform, base.transform, 15f, 2f);
                if (null != temp)
                {
                    attack_target = temp;
                }
            }
        }
        protected override void discoverTarget()
        {
            base.discoverTarget();
            reset_target_time = 0.1f;
        }
        protected override void move()
        {
            base.move();
            // The 0.2 horizontal dead zone keeps it from flipping back and forth while the target
            // is almost straight above or below, and it never turns mid-attack.
            if (diff_x_abs > 0.2f && diff_x * monster.getDir() < 0 && !monsterAnim.isAttacking())
            {
                monster.moveHandler.needTurn = true;
            }
        }
        protected override void attack()
        {
            base.attack();
            if (dist_2_target < monster.AttackDis && diff_y_abs < 0.8f && doAttack)
            {
                doAttack = false;
                monsterAnim.attack0();
                turnToTarget();
                GetComponent<Extra_DamageObject>().fly_height = 0.85f;
                // BroadcastMessage reaches every component on this object and its children, so
                // listeners receive the following flag first and then the target.
                BroadcastMessage("MsgSetupIsFollowing", true);
                BroadcastMessage("MsgSetupAttackTarget", attack_target);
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
