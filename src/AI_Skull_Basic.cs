using UnityEngine;

namespace Solvenex
{
    public class AI_Skull_Basic : MonsterAI
    {
        /// <summary>
        /// Set per instance; cleared on the first discovery so born plays only once.
        /// </summary>
        public bool isSkullNeedBorn;

        protected override void Start()
        {
            base.Start();
            if (isSkullNeedBorn)
            {
                needNotFoundTargetMove = false;
                monsterAnim.unactivated();
              
            }
        }

        protected override void discoverTarget()
        {
            base.discoverTarget();
            if (isSkullNeedBorn)
            {
                isSkullNeedBorn = false;
                monsterAnim.born();
            }
        }

        protected override void Update()
        {
            base.Update();
            if (monster != null && monsterAnim != null)
            {
                if (!monsterAnim.isNotInState("born"))
                {
                    monster.moveHandler.needResetDir = true;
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
