/*
 * Makes the owner stop running, slows them, and at random intervals plays a hit animation and a
 * delayed effect. The interval sequence comes from sync_seed, a SyncVar the server fills in Start.
 * Each TakeEffect draws from that seed and stores the advanced Random state back into it, so every
 * machine holding the same seed gets the same interval sequence. The run lock taken on drinking is
 * retried each frame in Update until it succeeds. StopEffect releases that lock and gives back the
 * speed reduction.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class CatharticsPotion : Potion
    {
        /// <summary>
        /// Stays -1 until the server sets it in Start, and is synced to clients from then on.
        /// </summary>
        [SyncVar]
        int sync_seed = -1;

        /// <summary>
        /// Records whether this potion holds the owner's IsCanRun lock. Update keeps trying to take
        /// the lock while it is false.
        /// </summary>
        bool isLockIsCanRun = false;

        bool isUsing = false;

        public float speedReduction = 0.2f;

        protected override void Start()
        {
            base.Start();

            if (isServer)
            {
                this.sync_seed = UnityEngine.Random.seed;
            }
        }

        protected override void DrinkPotion(int seed)
        {
            int old_seed = Random.seed;
            Random.seed = seed;
            int value = Random.Range(0, 100);
            Random.seed = old_seed;

            // Values 0 to 99 below badPotionResistPercent resist. A resisted potion changes
            // neither running nor speed.
            if (value < owner.badPotionResistPercent)
            {
                this.ShowResistDrinkTips();
                return;
            }
            base.DrinkPotion(seed);
            this.owner.IsCanRun = false;
            this.owner.moveSpeed_factor -= speedReduction;
            // LockIsCanRun may fail. If it does, Update retries every frame while the potion is in
            // use.
            this.isLockIsCanRun = owner.LockIsCanRun();
            isUsing = true;
        }

        protected override void TakeEffect()
        {
            // Draws from the synced sequence, stores the advanced state back into sync_seed, and
            // restores the global seed. The next tick is then 0.8 to 1.8 seconds away.
            int old_seed = Random.seed;
            Random.seed = this.sync_seed;
            float interval = Random.Range(0.8f, 1.8f);
            this.sync_seed = Random.seed;
            Random.seed = old_seed;
            takeEffect_interval = interval;
            ((Hero)owner).GetComponent<HeroAnim>().beAttacked(1);
            ShowEffect();

            if (owner != null && owner.isLocalPlayer)
            {
                ddSystem.achievementMgr.GainAchievement(AchievementType.Answer_the_Call_of_Nature);
            }
        }
        protected override void Update()
        {
            base.Update();
            if (isUsing && !isLockIsCanRun)
            {
                this.owner.IsCanRun = false;
                this.isLockIsCanRun = this.owner.LockIsCanRun();
            }
        }

        protected override void StopEffect()
        {
            // The lock is released only if this potion took it. Setting the flag to true
            // afterwards stops Update from locking again. The same speedReduction subtracted in
            // DrinkPotion is added back. This override does not call the base StopEffect.
            if (this.isLockIsCanRun)
            {
                this.owner.UnLockIsCanRun();
                this.owner.IsCanRun = true;
            }
            this.isLockIsCanRun = true;
            this.owner.moveSpeed_factor += speedReduction;
        }

        protected override void ShowEffect()
        {
            // An empty effect name means no visual is spawned.
            if (this.effectName.Equals(string.Empty))
            {
                return;
            }
            StartCoroutine(castShit());
        }
        IEnumerator castShit()
        {
            yield return new WaitForSeconds(0.2f);
            GameObject effect = this.ddSystem.effectsMgr.getEffectByName(this.effectName);
            effect.transform.parent = this.ddSystem.stageCtrl.cur_stage.effect_layer;
            Vector3 pos = this.owner.transform.position;
            // The effect is placed 0.45 units against the direction returned by getDir and 0.05
            // units up from the owner, and faces the owner's direction.
            pos.x -= 0.45f * this.owner.getDir();
            pos.y += 0.05f;
            effect.transform.position = pos;
            effect.GetComponent<Entity>().changeDir(this.owner.getDir());
        }
    }
}
