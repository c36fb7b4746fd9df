/*
 * Attaches a werewolf effect to the owner. On the owner's local machine only, it rolls after one
 * second: below success_percent the hero becomes a werewolf, otherwise a dog.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{
    public class Skill_FullMoon : ExtraObjInNet
    {

        public int success_percent;

        protected override void Start()
        {
            base.Start();

            GameObject werewolfEffect = this.ddSystem.effectsMgr.getEffectByName("skill_werewolfEffect");
            // Parenting the effect and resetting its local position, rotation and scale puts it at
            // the owner's origin, where it follows the owner.
            werewolfEffect.transform.parent = this.owner_net.transform;
            werewolfEffect.transform.localPosition = Vector3.zero;
            werewolfEffect.transform.localScale = Vector3.one;
            werewolfEffect.transform.localRotation = Quaternion.identity;

            if (this.owner_net.isLocalPlayer)
            {
                this.StartCoroutine(this.BecomeWerewolfDelay());
            }

            this.destroy_timer = 3.0f;
        }


        IEnumerator BecomeWerewolfDelay()
        {
            yield return new WaitForSeconds(1.0f);
            // The range is 0 to 99, so success_percent 60 wins on rolls 0 to 59.
            int random = UnityEngine.Random.Range(0, 100);
            Hero hero = this.owner_net.GetComponent<Hero>();
            if (random < this.success_percent)
            {       
                hero.becomeWerewolf();
            }
            else
            {
                hero.becomeAnimal(PlayerType.CharaDog);
            }
        }

    }
}
