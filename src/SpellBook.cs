/*
 * Casts a gamble curse. Every peer shows the curse effect at the owner. The server waits 0.4
 * seconds and then rolls. On success every active monster under the monster layer becomes a frog;
 * on failure an RPC turns the owner into a frog. After 2 more seconds the item is removed.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Solvenex
{
    public class SpellBook : PropActive
    {
        /// <summary>
        /// Random.Range(0,100) gives 0 to 99, so a value of 80 succeeds 80 times in 100.
        /// </summary>
        public int success_percent = 80;

        public override void Use()
        {
            base.Use();
            GameObject skill_curseEffect = ddSystem.effectsMgr.getEffectByName("curse_effect");
            if (skill_curseEffect != null)
            {
                skill_curseEffect.transform.position = props.owner.transform.position;
            }
            if (isServer)
            {
                StartCoroutine(CastCurseDelay());
            }

        }

        IEnumerator CastCurseDelay()
        {
            yield return new WaitForSeconds(0.4f);
            int random = Random.Range(0, 100);
            if (random < success_percent)
            {
                Transform monster_layer = ddSystem.stageCtrl.cur_stage.monster_layer;
                // Only direct children of monster_layer are checked, and inactive ones are
                // skipped.
                for (int i = 0; i < monster_layer.childCount; i++)
                {
                    MonsterAI ai = monster_layer.GetChild(i).GetComponent<MonsterAI>();
                    if (ai != null && ai.gameObject.activeSelf)
                    {
                        ai.becomeAnimals(MonsterAI.AnimalType.Frog);
                    }
                }
            }
            else
            {
                RpcOwnerGetCurse();
            }
            yield return new WaitForSeconds(2);
            props.DestorySelf();
        }

        [ClientRpc]
        void RpcOwnerGetCurse()
        {
            // Every client receives the RPC, but only the owner's own client applies the frog
            // change.
            if (props.owner.isLocalPlayer)
            {
                props.owner.becomeAnimal(PlayerType.CharaFrog);
            }
        }
    }
}
