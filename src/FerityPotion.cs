/*
 * Turns the drinker into a werewolf or a dog, decided by one roll on the owner's local machine
 * only. The drink effect and the tip text show on every machine. Each transformation coroutine
 * waits 1.2 s, transforms the owner, waits another 1.2 s and then has the owner speak if still
 * alive.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Solvenex
{
    public class FerityPotion : Potion
    {
        public int become_wolf_percent = 85;
        public DictionaryOfGameLanguageAndString dog_use_dialog;

        protected override void DrinkPotion(int seed)
        {
            ShowEffect();
            if (this.owner.isLocalPlayer)
            {
                // Random.Range with int bounds returns 0..99. With become_wolf_percent at 85,
                // rolls 0–84 pick the wolf, so the chance is 85 in 100.
                int percent = Random.Range(0, 100);
                if (percent < become_wolf_percent)
                {
                    StartCoroutine(BecomeWolf());
                }
                else
                {
                    StartCoroutine(BecomeDog());
                }
            }

            this.uiMgr.potionTipMgr.ShowTips(owner, base.drink_tips[GameSettingMgr.singleton.language]);
        }


        IEnumerator BecomeWolf()
        {
            yield return new WaitForSeconds(1.2f);
            this.owner.becomeWerewolf();

            yield return new WaitForSeconds(1.2f);
            if (this.owner.isAlive)
            {
               this.owner.Talking(this.GetUseDialog(), true, false, false);
            }
        }

        IEnumerator BecomeDog()
        {
            yield return new WaitForSeconds(1.2f);
            this.owner.becomeAnimal(PlayerType.CharaDog);

            yield return new WaitForSeconds(1.2f);

            if (this.owner.isAlive)
            {
                // The dog line comes from its own per-language table, while the wolf path uses the
                // potion's shared use dialog.
                this.owner.Talking(dog_use_dialog [GameSettingMgr.singleton.language], true, false, false);
            }
        }
    }
}
