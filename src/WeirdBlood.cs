/*
 * Turns the owner into a werewolf or a dog. Every peer attaches the werewolf effect to the owner.
 * The server rolls against success_percent and sends the result to all clients. Each client waits
 * one second, changes the owner's hero to match, then removes the item two seconds later.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Solvenex
{
    public class WeirdBlood : PropActive
    {
        public int success_percent = 80;

        public override void Use()
        {
            base.Use();

            GameObject becomeWerewolfEffect = ddSystem.effectsMgr.getEffectByName("skill_werewolfEffect");
            becomeWerewolfEffect.transform.parent = props.owner.transform;
            becomeWerewolfEffect.transform.localPosition = Vector3.zero;
            becomeWerewolfEffect.transform.localScale = Vector3.one;
            becomeWerewolfEffect.transform.localRotation = Quaternion.identity;

            // Only the server rolls, so every client applies the same outcome.
            if (isServer)
            {
                int random = Random.Range(0, 100);
                if (random < success_percent)
                {
                    RpcOwnerBecomeAnimal(true);
                }
                else
                {
                    RpcOwnerBecomeAnimal(false);
                }
            }
        }

        [ClientRpc]
        void RpcOwnerBecomeAnimal(bool isWolf)
        {
            // Unlike SpellBook's curse, this is not limited to the local player; each client
            // applies the change to the owner's hero.
            StartCoroutine(BecomeWerewolfDelay(isWolf));
        }

        IEnumerator BecomeWerewolfDelay(bool isWolf)
        {
            yield return new WaitForSeconds(1f);
            Hero hero = props.owner.GetComponent<Hero>();
            if (isWolf)
            {
                hero.becomeWerewolf();
            }
            else
            {
                hero.becomeAnimal(PlayerType.CharaDog);
            }
            yield return new WaitForSeconds(2);
            props.DestorySelf();
        }
    }
}
