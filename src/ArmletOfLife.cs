/*
 * Gives the owner one automatic revival. After pickup it listens to post-attack and death
 * notifications, and the first one about its owner that finds the owner dead starts a two-stage
 * coroutine chain. Reborn waits 2 seconds and shows the revive effect. RebornAnim then waits 2
 * more seconds, hides the effect, asks the owner to be reborn with revive_hp_percent, restores
 * input and removes the item from the owner's bag, so revival lands about 4 seconds after death.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{

    public class ArmletOfLife : PropTreasure, Observer
    {

        /// <summary>
        /// Set on the first revival so that a later notification, such as the death event arriving
        /// after the post-attack one, cannot start a second revival.
        /// </summary>
        bool isUsed = false;

        public float revive_hp_percent = 1;


        protected override void PickUp()
        {
            base.PickUp();
            CharacterBeAttackedAfterSub.GetInstance().addObserver(this);
            CharacterDeadSub.GetInstance().addObserver(this);
        }

        void OnDestroy()
        {
            ClearSelfFromSub();
        }
        public void ClearSelfFromSub()
        {
            CharacterBeAttackedAfterSub.GetInstance().removeObserver(this);
            CharacterDeadSub.GetInstance().removeObserver(this);
        }
        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.CharacterBeAttackedAfter:
                    AttackInfo attackInfo = (AttackInfo)obEvent.obj;
                    BeAttacked(attackInfo.injurer);
                    break;
                case ObEventType.CharacterDead:
                    BeAttacked((Transform)obEvent.obj);
                    break;
            }
        }

        void BeAttacked(Transform character)
        {
            // Characters are matched by transform name, so events about any other character are
            // ignored.
            if (!character.name.Equals(this.props.owner.transform.name))
            {
                return;
            }
            if (this.isUsed)
            {
                return;
            }
            if (!this.props.owner.isAlive)
            {
                // isGameOver is cleared and input blocked before the coroutines start; input is
                // only given back in RebornAnim. The CharacterDead subscription stays until
                // ClearSelfFromSub runs, and isUsed makes its later notifications do nothing.
                this.isUsed = true;
                this.props.owner.isGameOver = false;
                this.props.owner.IgnoreInput(true);
                CharacterBeAttackedAfterSub.GetInstance().removeObserver(this);
                CharacterBeAttackedSub.GetInstance().removeObserver(this);
                StartCoroutine(this.Reborn());
            }
        }

        IEnumerator Reborn()
        {
            yield return new WaitForSeconds(2.0f);
            Debug.Log("reborn");
            if (this.props.owner.isLocalPlayer)
            {
                PassivePropsTriggerSub.GetInstance().PassivePropsTrigger(props);
            }
            this.props.owner.ShowReviveEffect(true);
            StartCoroutine(this.RebornAnim());
        }
        IEnumerator RebornAnim()
        {
            yield return new WaitForSeconds(2.0f);
            this.props.owner.ShowReviveEffect(false);
            this.props.owner.CallCmdReborn(this.revive_hp_percent);
            this.props.owner.IgnoreInput(false);
            // The bag is looked up by the owner's name and the item is removed only after the
            // reborn command has been sent.
            ddSystem.bagMgr.GetBagSystem(props.owner.name).RemoveProps(props);
            Debug.Log("reborn anim end");
            if (this.props.owner.isLocalPlayer)
            {
                ddSystem.achievementMgr.GainAchievement(AchievementType.Raise_Dead);
            }


        }

    }

}
