/*
 * After pickup, rolls a chance on each of the owner's money pickups and, on success, passes the
 * picked amount to the bag's SetMoney again. The roll uses the same seed handoff as other items:
 * the global seed is swapped for calcul_seed, and the server sends the previous global seed to
 * clients by RPC for their next roll.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class MoneyDuplicator : PropTreasure, Observer
    {
        /// <summary>
        /// Percent chance; the roll is 0 to 99 and succeeds when below this.
        /// </summary>
        public int copy_rate = 50;
        private int calcul_seed;

        protected override void PickUp()
        {
            base.PickUp();
            PickUpMoneySub.GetInstance().addObserver(this);
        }

        public void onNotify(ObEvent obEvent)
        {
            ObEventType type = obEvent.type;
            switch (type)
            {
                case ObEventType.PickUpMoney:
                    MoneyPickInfo msg = (MoneyPickInfo)obEvent.obj;
                    Copying(msg);
                    break;
                default:
                    break;
            }
        }

        void OnDestroy()
        {
            ClearSelfFromSub();
        }

        public void ClearSelfFromSub()
        {
            PickUpMoneySub.GetInstance().removeObserver(this);
        }

        void Copying(MoneyPickInfo info)
        {
            // Only the owner's pickups qualify, matched by object name.
            if (!info.picker.name.Equals(props.owner.transform.name))
            {
                return;
            }

            // Swaps and restores the global seed so only this roll uses calcul_seed.
            int temp = Random.seed;
            Random.seed = calcul_seed;
            int rand = Random.Range(0, 100);
            if (isServer)
            {
                RpcCalculSeed(temp);
            }
            Random.seed = temp;

            if (rand < copy_rate)
            {
                BagSystem bagsys = ddSystem.bagMgr.GetBagSystem(props.owner.name);
                bagsys.SetMoney(info.num, false);
            }
        }

        [ClientRpc]
        void RpcCalculSeed(int seed)
        {
            calcul_seed = seed;
        }
    }
}
