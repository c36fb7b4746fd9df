/*
 * Rolls once on the server against success_percent. A win turns every eligible monster in the
 * current stage into a frog; a loss turns the owner into one through a client RPC. All peers set
 * the destroy timer.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class Skill_Curse : ExtraObjInNet
    {
        public int success_percent;

        protected override void Start()
        {
            base.Start();

            if (this.isServer)
            {
                // The range is 0 to 99, so success_percent 30 succeeds on rolls 0 to 29.
                int random = UnityEngine.Random.Range(0,100);

                if (random < this.success_percent)
                {
                    Transform monster_layer = this.ddSystem.stageCtrl.cur_stage.monster_layer;
                    for (int i = 0; i < monster_layer.childCount; i++)
                    {
                        MonsterAI monster = monster_layer.GetChild(i).GetComponent<MonsterAI>();

                        if (monster == null)
                            continue;

                        
                        MonsterAnim monster_anim = monster.GetComponent<MonsterAnim>();
                        // Only active monsters past their born and unactivated animation states
                        // are changed.
                        if (monster.gameObject.activeSelf && monster != null && monster_anim != null &&
                            monster_anim.isNotInState("born") && monster_anim.isNotInState("unactivated"))
                        {
                            monster.becomeAnimals(MonsterAI.AnimalType.Frog);
                        }


                    }
                }
                else
                {
                    this.RpcOwnerGetCurse();
                }


                
                
            }



            this.destroy_timer = 1.0f;

        }

        [ClientRpc]
        private void RpcOwnerGetCurse()
        {
            Hero owner_hero = this.owner_net.GetComponent<Hero>();

            // The RPC runs on every client, but only the owner's own machine applies the frog
            // form.
            if (owner_hero.isLocalPlayer)
            {
                owner_hero.becomeAnimal(PlayerType.CharaFrog);
            }

        }







    }
}
