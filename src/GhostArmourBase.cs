/*
 * Shared behaviour for ghost companions that belong to a hero. Start subscribes to stage-change
 * events and resolves the owning Hero from the synced owner_netId. On the server, Update waits out
 * the born animation and then periodically picks a target through ResetTarget and moves through
 * Move; both are empty here for subclasses to fill. Knockdowns are replaced by the hurt reaction.
 * Death plays a die animation and parks the ghost at farPos after a second. On each effective
 * stage change, the server returns the ghost to its owner and, if it was dead, replays born.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

namespace Solvenex
{
    public class GhostArmourBase : Creature, Observer
    {
        /// <summary>
        /// Written by GhostArmour before network spawn.
        /// </summary>
        [SyncVar]
        public NetworkInstanceId owner_netId;
        protected Hero owner;
        public DictionaryOfGameLanguageAndString bornDialog;
        protected Transform monster_layer;
        protected float min_dist_to_target = 1.2f;
        protected float reset_target_timer;
        protected Transform target;
        protected Animator animator;
        public float speed = 3f;
        protected Vector3 farPos = new Vector3(100, 100, 0); //影魔死亡位置
        protected Vector3 to_pos = Vector3.zero;
        protected float reset_target_time = 1f;
        /// <summary>
        /// Seconds after spawn during which Update only counts down.
        /// </summary>
        float born_anim_timer = 0.5f;

        public GhostArmourBase()
        {
        }

        protected override void Start()
        {
            base.Start();
            EffectiveStageChangeSub.GetInstance().addObserver(this);
            animator = GetComponent<Animator>();
            // Requires the owner's object to be present in ClientScene.objects when Start runs.
            owner = ClientScene.objects[owner_netId].GetComponent<Hero>();
        }

        public override void born()
        {
            base.born();
            // Speaks the line for the current language only when the dialog has any entries.
            if (bornDialog.Count > 0)
            {
                Talking(bornDialog[GameSettingMgr.singleton.language], true, false, false);
            }
        }

        [ServerCallback]
        protected override void Update()
        {
            // Together with the attribute, keeps all targeting and movement on the server.
            if (!NetworkServer.active)
            {
                return;
            }
            base.Update();
            if (!isAlive)
            {
                return;
            }

            if(null == ddSystem.stageCtrl.cur_stage)
            {
                return;
            }
            // Refreshed every frame so that ResetTarget searches the current stage's monsters.
            monster_layer = ddSystem.stageCtrl.cur_stage.monster_layer;
            
            if (born_anim_timer > 0)
            {
                born_anim_timer -= Time.deltaTime;
                return;
            }
            if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.born"))
            {
                return;
            }
            // A dead target is dropped and the timer zeroed, so a new target is picked on the next
            // frame.
            if (null != target && !target.GetComponent<Creature>().isAlive)
            {
                target = null;
                reset_target_timer = 0;
                return;
            }
            // Example: with reset_target_time 1, the target is re-picked about once per second.
            reset_target_timer -= Time.deltaTime;
            if (reset_target_timer <= 0)
            {
                reset_target_timer = reset_target_time;
                ResetTarget();
            }
            Move();
        }


        #region implemented abstract members of Observer

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.EffectiveStageChange:
                    NewStage();
                    break;
            }
        }

        #endregion

        protected override void BeAttacked()
        {
            base.BeAttacked();
            animator.CrossFade("beAttackedA", 0.1f);
        }

        public override void HardValueHandle(int hardValue, float backDis, Vector3 fellDownDir, float fellDownDis, int fellDownDamage)
        {
            if (isAlive)
            {
                base.HardValueHandle(hardValue, backDis, fellDownDir, fellDownDis, fellDownDamage);
                return;
            }
            // A hard hit on a ghost that is no longer alive calls die again.
            die();
        }

        protected override void FellDown(Vector3 fellDownDir, float fellDownDis, int hardValue)
        {
            // Ghosts never fall down; a knockdown only plays the hurt reaction.
            BeAttacked();
        }

        public override void die()
        {
            base.die();
            animator.CrossFade("die", 0.1f);
            StartCoroutine(Hide());
        }

        IEnumerator Hide()
        {
            yield return new WaitForSeconds(1f);
            // Moved out of view instead of destroyed, so NewStage can bring it back.
            transform.localPosition = farPos;
        }

        protected virtual void Move()
        {
        }

        protected virtual void ResetTarget()
        {
        }
        

        protected virtual void NewStage()
        {
            if(!isServer)
            {
                return;
            }
            transform.position = owner.transform.position;
            changeDir(owner.getDir());
            if (!isAlive)
            {
                // Revival visuals and collider; restoring HP is left to subclasses.
                GetComponent<Animator>().Play("born", 0, 0f);
                m_BodyTransform.GetComponent<Collider2D>().enabled = true;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ClearSelfFromSub();
        }

        public void ClearSelfFromSub()
        {
            EffectiveStageChangeSub.GetInstance().removeObserver(this);
        }
    }
}
