/*
 * Common base for held items. Start caches the sibling Props component and the DDSystem on the
 * object named system, and subclasses use them as props and ddSystem. PickUp is an empty hook that
 * subclasses override, and serialization writes nothing and reports nothing dirty.
 */
using UnityEngine;
using UnityEngine.Networking;


namespace Solvenex
{
    //道具父类
    public class PropTreasure : NetworkBehaviour
    {
        protected DDSystem ddSystem;
        protected Props props;

        protected virtual void Start()
        {
            props = GetComponent<Props>();
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        /// <summary>
        /// 拾取
        /// </summary>
        protected virtual void PickUp()
        {

        }


        #region UNet

        void UNetVersion()
        {
        }
        
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool dirty = false;

            return dirty;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
        #endregion

    }
}
