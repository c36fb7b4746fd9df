/*
 * Blinds the drinking player, but only on that player's own machine. A seeded roll, which leaves
 * the global Random sequence untouched, decides whether the potion is resisted. If it is not, the
 * base drink runs and a blind cover is spawned that follows the owner and the first four heroes.
 * An achievement is granted one second later to a local owner whether or not the roll resisted.
 * StopEffect tells the cover to finish on the local machine.
 */
using System.Collections;
using UnityEngine;

namespace Solvenex
{
    public class BlindPotion : Potion
    {
        public GameObject blind_cover_prefab;

        BlindCoverCtrl blind_cover;

        protected override void DrinkPotion(int seed)
        {
            // On other machines this override neither rolls nor runs the base drink logic.
            if (this.owner.isLocalPlayer)
            {
                int old_seed = Random.seed;
                Random.seed = seed;
                int value = Random.Range(0, 100);
                Random.seed = old_seed;

                if (value < owner.badPotionResistPercent)
                {
                    this.ShowResistDrinkTips();
                }
                else
                {
                    base.DrinkPotion(seed);

                    blind_cover = GameObject.Instantiate<GameObject>(blind_cover_prefab).GetComponent<BlindCoverCtrl>();
                    this.blind_cover.owner = this.owner.transform;
                    // Heroes at index 0 to 3 fill the cover's four player slots in order. Any hero
                    // beyond the fourth is not assigned.
                    for (int i = 0; i < ddSystem.heros.Count; i++)
                    {
                        if (i == 0)
                            this.blind_cover.f_player = ddSystem.heros[i].transform;
                        else if (i == 1)
                            this.blind_cover.s_player = ddSystem.heros[i].transform;
                        else if (i == 2)
                            this.blind_cover._3_player = ddSystem.heros[i].transform;
                        else if (i == 3)
                            this.blind_cover._4_player = ddSystem.heros[i].transform;
                    }
                }
            }
            StartCoroutine(AchievementDelay());
        }
        IEnumerator AchievementDelay()
        {
            yield return new WaitForSeconds(1);
            // The owner is checked again after the wait because it may be gone by then.
            if (owner != null && owner.isLocalPlayer)
            {
                ddSystem.achievementMgr.GainAchievement(AchievementType.Pitch_Dark);
            }
        }

        protected override void StopEffect()
        {
            base.StopEffect();

            // Only the local machine created the cover, so only there is it ended.
            if (this.owner.isLocalPlayer)
            {
                this.blind_cover.ToOver();
            }
        }
    }
}
