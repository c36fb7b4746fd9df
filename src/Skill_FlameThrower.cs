/*
 * Gives the owner's own damage collider a burn debuff for its hits and sets a three-second destroy
 * timer.
 */
using UnityEngine;

namespace Solvenex
{
    public class Skill_FlameThrower : ExtraObjInNet
    {

        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            DamageInfo d_info= this.owner_net.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            // Integer division: damage 30 gives 30/6 + 2 = 7 as the first argument.
            Debuff.DebuffInfo debuff = Debuff.DebuffInfo.getBurnedInstance((d_info.damage/6)+2,4,1);
            d_info.debuff_obj = debuff;


            this.destroy_timer = 3.0f;
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();

        }
    }
}
