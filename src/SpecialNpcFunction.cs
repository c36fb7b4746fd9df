/*
 * Implements four pieces of behaviour. The first is a base for service NPCs that plays a one-time
 * first-meeting dialogue, one sentence per interaction, before normal talking takes over. The
 * second turns a creature into a temporary animal: it follows the creature, mirrors its animator
 * states onto the animal and hides the creature's sprites. The third and fourth are two networked
 * skill objects: a timed buff that scales the owner hero's speed and damage, and an explosion that
 * spawns a damage effect and reduces that effect's hits through an observer. CharacterAnimal ties
 * the animal to a local hero by a command that a client RPC relays to every client, where it calls
 * BecomeAnimalCtrl.setup. When recoverCreature broadcasts AnimalOver on the same object,
 * CharacterAnimal restores the hero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Solvenex;

namespace Solvenex
{
   
    // ===========================================================================
    // 特殊服务型npc父类
    public class SpecialNpcFunction : NpcFunction
    {
        #region 第一次相见
        // npc是否见过
        [System.NonSerialized]
        public bool m_isMeet = false;
        // 第一次见面对话
        public List<DictionaryOfGameLanguageAndString> m_firstMeetDialog = new List<DictionaryOfGameLanguageAndString>();

        /// <summary>
        /// Index of the next first-meeting sentence to hand out. NextFirstMeetSentence advances it,
        /// and ResetFirstMeet and an interrupted, unfinished dialogue set it back to 0.
        /// </summary>
        private int m_firstMeetIndex = 0;

        /// <summary>
        /// Set when the last sentence is handed out. Talking clears it again if the player presses
        /// while that last sentence is still being shown, so that press does not also close the
        /// meeting.
        /// </summary>
        private bool isEndFirstMeetDialog = false;
        /// <summary>
        /// Returns the current sentence in the selected game language and then advances the index.
        /// Callers must check IsEndFirstMeetDialog first, because reading past the end of the list
        /// throws. With three sentences, the call that returns index 2 sets the end flag, since 2 +
        /// 1 &gt;= 3.
        /// </summary>
        public string NextFirstMeetSentence()
        {
            // The flag is set before the return, so it marks the sentence being returned now as
            // the final one.
            if (m_firstMeetIndex + 1 >= m_firstMeetDialog.Count)
            {
                isEndFirstMeetDialog = true;
            }

            return m_firstMeetDialog[m_firstMeetIndex++][GameSettingMgr.singleton.language];
        }

        // 第一次对话是否结束
        public bool IsEndFirstMeetDialog()
        {
            // True once every sentence has been handed out, and also true for an empty list, since
            // 0 >= 0.
            if (m_firstMeetIndex >= m_firstMeetDialog.Count)
                return true;
            return false;
        }

        // 是否有第一次对话
        public bool IsHasFirstMeetDialog()
        {
            // Talking uses this to tell an NPC with no first-meeting dialogue apart from one whose
            // dialogue is finished.
            return m_firstMeetDialog.Count > 0;
        }

        // 重置第一次对话进度
        public void ResetFirstMeet()
        {
            // Resets only the sentence position; m_isMeet and the end flag keep their values.
            m_firstMeetIndex = 0;
        }
        #endregion

        /// 检测范围
        protected BoxCollider2D detectCollider;

        public override void Start()
        {
            base.Start();

            // Requires a child named "detection" that carries a BoxCollider2D; if the child is
            // missing, the GetComponent call throws a NullReferenceException.
            detectCollider = transform.FindChild("detection").GetComponent<BoxCollider2D>();
        }

        /// <summary>
        /// 增加判定范围
        /// </summary>
        protected void ScaleDetectorSize()
        {
            // After the first meeting, the detection box becomes a fixed 1.5 by 1.2 area centred
            // on the NPC, replacing whatever size and offset it had.
            detectCollider.size = new Vector2(1.5f, 1.2f);
            detectCollider.offset = Vector2.zero;
        }

        /// <summary>
        /// 与人物对话
        /// </summary>
        /// <returns></returns>
        /// <param name="isNeedTurn">If set to <c>true</c> is need turn.</param>
        public override bool Talking(bool isNeedTurn = false)
        {
            // 同步focus_hero
            if (focus_hero == null && focus_hero_netId != NetworkInstanceId.Invalid)
                focus_hero = ClientScene.objects[focus_hero_netId].GetComponent<Hero>();
            // Each call handles one interaction press. It returns true when the first-meeting
            // dialogue used the press, and false when the NPC was already met or has no
            // first-meeting dialogue, so overrides can fall back to normal talking. m_isMeet is
            // not serialized, so every instance starts unmet.
            if (!m_isMeet)
            {
                // With no first-meeting sentences, EndFirstMeeting runs but m_isMeet stays false,
                // so the hook runs again on every later call.
                if (IsHasFirstMeetDialog())
                {
                    // Trace with the last sentence already handed out, flag set: if the box has
                    // finished that sentence, the meeting closes now. If it is still being shown,
                    // the press falls through to the else branch below, which clears the flag, and
                    // the next press then closes the meeting.
                    if (IsEndFirstMeetDialog())
                    {
                        // 对话框判断
                        if (!isEndFirstMeetDialog || npc.dialogBox.isTalkingEnd)
                        {
                            // Closing order: stop the NPC's talking state, mark it met so later
                            // calls return false, enlarge the detector, run the subclass hook,
                            // then end the talk.
                            npc.m_isTalking = false;
                            m_isMeet = true;
                            ScaleDetectorSize();
                            EndFirstMeeting();
                            EndTalking();
                            npcAnim.talking();
                            return true;
                        }
                    }

                    // The NPC is marked as talking before the sentence is shown, and stays so
                    // until the meeting closes.
                    npc.m_isTalking = true;
                    // A new sentence is shown only when no dialogue box exists yet or the current
                    // sentence has finished. focus_hero must be non-null here, because its
                    // joystick setting is passed along.
                    if (null == npc.dialogBox)
                    {
                        npc.Talking(NextFirstMeetSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                    }
                    else if(npc.dialogBox.isTalkingEnd)
                    {
                        // Same call as the no-box case; this branch advances the dialogue once the
                        // box reports that the previous sentence has ended.
                        npc.Talking(NextFirstMeetSentence(), false, focus_hero.isUseJoystick, isNeedTurn);
                    }
                    else
                    {
                        // Clearing the flag here is what lets the next press close the meeting
                        // without waiting for isTalkingEnd.
                        if (isEndFirstMeetDialog)
                        {
                            isEndFirstMeetDialog = false;
                        }

                        // A press while a sentence is still being shown calls EndTaking on the box
                        // instead of advancing to the next sentence.
                        npc.dialogBox.EndTaking();
                    }

                    npcAnim.talking();
                    return true;
                }
                else
                {
                    // NPCs without first-meeting dialogue still get the end hook, but the method
                    // returns false so normal talking proceeds.
                    EndFirstMeeting();
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 第一次见面
        /// </summary>
        public virtual void FirstMeetting()
        {

        }

        /// <summary>
        /// 第一次见面结束
        /// </summary>
        protected virtual void EndFirstMeeting()
        {

        }

        /// <summary>
        /// 中断对话
        /// </summary>
        public override void InterruptTalking()
        {
            // The base interruption runs first; then an unfinished first meeting restarts from its
            // first sentence on the next talk. A finished one is left alone so that it can still
            // close.
            base.InterruptTalking();

            if (!IsEndFirstMeetDialog())
            {
                m_firstMeetIndex = 0;
            }
        }
    }

    // ===========================================================================
    // 角色动物化
    public class BecomeAnimalCtrl : NetworkBehaviour
    {
        //animal control
        public float duration;
        /// <summary>
        /// Seconds since the transformation began, counted only on the side that runs the state
        /// logic in Update.
        /// </summary>
        float animal_timer;
        /// <summary>
        /// Average time between animal shouts; each wait is drawn from 80% to 120% of it, so 5
        /// gives a wait of 4 to 6 seconds.
        /// </summary>
        public float shout_intercal;
        /// <summary>
        /// Starts at 0, so the first shout plays on the first idle frame.
        /// </summary>
        float shout_timer;
        public float animal_move_speed;

        /// <summary>
        /// Set by setup. If this creature is destroyed after the start, Update ends the animal on
        /// its next frame.
        /// </summary>
        [System.NonSerialized]
        public Creature origin_creature;
        DDSystem ddSystem;
        Entity animal_ent;
        Animator origin_animator;
        Animator animal_animator;
        /// <summary>
        /// sr_list holds only the renderers that were enabled at setup, and recoverCreature
        /// re-enables exactly those. sr_all_list holds every renderer, and all of them are hidden
        /// while the animal lasts.
        /// </summary>
        List<SpriteRenderer> sr_list;
        List<SpriteRenderer> sr_all_list;
        /// <summary>
        /// isAnimalStart is set by setup and isAnimalOver is set when the animal ends; Update's
        /// logic and LateUpdate's hiding run only between the two.
        /// </summary>
        bool isAnimalStart = false;
        bool isAnimalOver = false;
        // 用于判断动物是否在移动。
        Vector3 lastFrame_pos;

        /// <summary>
        /// Expects a GameObject named "system" that carries a DDSystem, and places the animal under
        /// the current stage's other_layer.
        /// </summary>
        void Start()
        {
            animal_animator = GetComponent<Animator>();
            animal_ent = GetComponent<Entity>();
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            transform.parent = ddSystem.stageCtrl.cur_stage.other_layer;
        }

        /// <summary>
        /// Must run before Update does anything, since it supplies the creature, its animator and
        /// the renderer lists. When the creature is the local player, the duration is halved: 10
        /// seconds becomes 5.
        /// </summary>
        public void setup(Creature c)
        {
            origin_creature = c;
            origin_animator = c.GetComponent<Animator>();
            sr_list = new List<SpriteRenderer>();
            sr_all_list = new List<SpriteRenderer>();
            setup_sr_list(c.transform);
            isAnimalStart = true;
            transform.position = origin_creature.transform.position;

            if (c.isLocalPlayer)
                duration *= 0.5f;
        }

        void Update()
        {
            // Checked before anything else touches origin_creature; isAnimalOver makes the
            // "DestorySelf" broadcast happen only once.
            if (isAnimalStart && !isAnimalOver
                && origin_creature == null)
            {
                isAnimalOver = true;
                BroadcastMessage("DestorySelf");
                return;
            }

            // Runs on every peer: the animal sits 0.05 below the creature's position and copies
            // its facing each frame.
            if (isAnimalStart && origin_creature != null)
            {
                // 和当前主角位置保持同步。
                Vector3 pos = origin_creature.transform.position;
                pos.y -= 0.05f;
                transform.position = pos;
                // set direction
                animal_ent.changeDir(origin_creature.getDir());
            }

            // The animator logic runs only where this object is the local player, or on the server
            // when the object has no local player authority.
            if (!isAnimalOver && isAnimalStart && (isLocalPlayer ||
                (!localPlayerAuthority && isServer)))
            {
                // Both state infos are read once at the top of the pass, so every check below
                // compares against the states from the start of this frame.
                AnimatorStateInfo aniPlayerInfo = origin_animator.GetCurrentAnimatorStateInfo(0);
                AnimatorStateInfo aniAnimalInfo = animal_animator.GetCurrentAnimatorStateInfo(0);
                // 动物动态播放
                if (lastFrame_pos != transform.position)
                {
                    if (aniAnimalInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
                    {
                        animal_animator.Play("move");
                    }
                }
                else
                {
                    if (aniAnimalInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
                    {
                        animal_animator.Play("idle");
                    }
                }

                // 动物叫声
                shout_timer -= Time.deltaTime;
                // A shout starts only from idle, and the timer keeps running below zero until the
                // animal is idle again.
                if (shout_timer < 0 && aniAnimalInfo.fullPathHash
                    == Animator.StringToHash("Base Layer.idle"))
                {
                    shout_timer = Random.Range(shout_intercal * 0.8f, shout_intercal * 1.2f);
                    animal_animator.Play("shout");
                }

                // die
                if (aniPlayerInfo.fullPathHash == Animator.StringToHash("Base Layer.die")
                    && (aniAnimalInfo.fullPathHash
                    != Animator.StringToHash("Base Layer.die"))
                    && (aniAnimalInfo.fullPathHash
                    != Animator.StringToHash("Base Layer.beKnockedDown")))
                {
                    animal_animator.Play("die");
                }
                else if (aniPlayerInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedA")
                    || aniPlayerInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedB"))
                {
                    // Both of the creature's hit states, beAttackedA and beAttackedB, map to the
                    // animal's single beAttacked state, which is not restarted while it plays.
                    if (aniAnimalInfo.fullPathHash
                        != Animator.StringToHash("Base Layer.beAttacked"))
                    {
                        animal_animator.Play("beAttacked");
                    }
                }
                // While the creature is fallen down, the animal plays its knocked-down state
                // unless it is already dead.
                if (aniAnimalInfo.fullPathHash
                    != Animator.StringToHash("Base Layer.die")
                    && origin_creature.IsFellDown
                    && aniAnimalInfo.fullPathHash != Animator.StringToHash("Base Layer.beKnockedDown"))
                {
                    animal_animator.Play("beKnockedDown");
                }

                // animal duration
                animal_timer += Time.deltaTime;
                // When the time runs out, the animal plays die, which ends the transformation. For
                // a local player with an inspector duration of 10, that happens after 5 seconds.
                if (animal_timer > duration
                    && (aniAnimalInfo.fullPathHash
                    != Animator.StringToHash("Base Layer.die"))
                    && aniAnimalInfo.fullPathHash != Animator.StringToHash("Base Layer.beKnockedDown"))
                {
                    animal_animator.Play("die");
                }
                // When the creature gets up while the animal is still knocked down, the animal
                // dies instead of recovering, so a knockdown always ends the transformation.
                if (!origin_creature.IsFellDown
                    && aniAnimalInfo.fullPathHash == Animator.StringToHash("Base Layer.beKnockedDown"))
                {
                    animal_animator.Play("die");
                }
                // Saved for the movement comparison in the next pass.
                lastFrame_pos = transform.position;
            }
        }

        /// <summary>
        /// Runs after every Update, so any creature sprite that was switched back on during the
        /// frame is hidden again before rendering.
        /// </summary>
        void LateUpdate()
        {
            if (!isAnimalOver && isAnimalStart)
                for (int i = 0; i < sr_all_list.Count; i++)
                {
                    SpriteRenderer sr = sr_all_list[i];
                    if (sr != null)
                        sr.enabled = false;
                }
        }

        /// <summary>
        /// Depth-first walk that includes t itself: every SpriteRenderer goes into sr_all_list, and
        /// only the currently enabled ones also go into sr_list.
        /// </summary>
        void setup_sr_list(Transform t)
        {
            SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr_all_list.Add(sr);
                if (sr.enabled)
                    sr_list.Add(sr);
            }
            for (int i = 0; i < t.childCount; ++i)
            {
                Transform t_child = t.GetChild(i);
                setup_sr_list(t_child);
            }
        }

        /// <summary>
        /// Marks the animal over, so hiding and state logic stop. It restores only the renderers
        /// that were visible at setup, then broadcasts AnimalOver, which CharacterAnimal on this
        /// object receives.
        /// </summary>
        void recoverCreature()
        {
            isAnimalOver = true;
            for (int i = 0; i < sr_list.Count; i++)
            {
                SpriteRenderer sr = sr_list[i];
                if (sr != null)
                    sr.enabled = true;
            }

            BroadcastMessage("AnimalOver");
        }
    }

    /// <summary>
    /// Timed buff on the owning hero. It scales speed and damage and shows an inspire effect and a
    /// halo until the duration ends or the object is destroyed.
    /// </summary>
    public class Skill_Bloodthirsty : ExtraObjInNet
    {
        //damageAdd
        public float duration;
        /// <summary>
        /// The speed factor multiplies animation speed for the local player only, but is added as
        /// (factor − 1) to moveSpeed_factor: 1.3 adds 0.3. The damage factor multiplies
        /// attack_damage_factor.
        /// </summary>
        public float speedAdd_factor;
        public float damageAdd_factor;

        public GameObject inspire_effect_prefab;
        public GameObject inspire_halo_prefab;

        Hero hero;
        GameObject inspire_effect_obj;
        GameObject inspire_halo_obj;

        /// <summary>
        /// Starts at 0, so the first berserker effect appears on the first frame and then every 0.8
        /// seconds.
        /// </summary>
        private float berserker_effect_timer;
        private float duration_timer;
        private bool isOver = false;
        private string berserker_effect_name = "getBerserkerBuff";
        /// <summary>
        /// Over and DestroyObj undo these changes with the inverse operations: divide for the
        /// multiplied factors and subtract for the move speed addition. The factor fields must
        /// therefore keep their values until the buff ends.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            hero = owner_net.GetComponent<Hero>();
            if (hero.isLocalPlayer)
                hero.anim_speed_factor *= speedAdd_factor;

            hero.moveSpeed_factor += speedAdd_factor - 1.0f;
            hero.attack_damage_factor *= damageAdd_factor;

            // Resetting the name removes the "(Clone)" suffix that Instantiate adds. The prefab's
            // local scale and rotation are copied after parenting so that they apply relative to
            // hero.tip.
            inspire_effect_obj = Instantiate(inspire_effect_prefab);
            inspire_effect_obj.transform.name = inspire_effect_prefab.transform.name;
            inspire_effect_obj.transform.parent = hero.tip;
            inspire_effect_obj.transform.localPosition = new Vector3(0, 0.3f, -0.1f);
            inspire_effect_obj.transform.localScale = inspire_effect_prefab.transform.localScale;
            inspire_effect_obj.transform.localRotation = inspire_effect_prefab.transform.localRotation;

            // The halo is parented to the hero's root rather than its tip, and is set up the same
            // way as the inspire effect.
            inspire_halo_obj = Instantiate(inspire_halo_prefab);
            inspire_halo_obj.transform.name = inspire_halo_prefab.transform.name;
            inspire_halo_obj.transform.parent = hero.transform;
            inspire_halo_obj.transform.localPosition = new Vector3(0, 0.16f, 0.1f);
            inspire_halo_obj.transform.localScale = inspire_halo_prefab.transform.localScale;
            inspire_halo_obj.transform.localRotation = inspire_halo_prefab.transform.localRotation;
        }

        protected override void Update()
        {
            base.Update();
            // After Over has run, only the base update continues; the buff itself does nothing
            // more.
            if (isOver == true)
                return;

            duration_timer += Time.deltaTime;
            if (duration_timer > duration)
            {
                isOver = true;
                Over();
            }
            else
            {
                berserker_effect_timer -= Time.deltaTime;
                if (berserker_effect_timer < 0)
                {
                    berserker_effect_timer = 0.8f;
                    // The pooled effect is parented to the hero's "noumenon" child. Negating that
                    // child's x puts the effect back at the hero root's x: a noumenon at x 0.2
                    // gives a local x of −0.2. BodyHeight then lowers it.
                    GameObject pp = ddSystem.effectsMgr.getEffectByName(berserker_effect_name);
                    Transform noumenon = hero.transform.FindChild("noumenon");
                    pp.transform.parent = noumenon;
                    pp.transform.localPosition = new Vector3(-noumenon.transform.localPosition.x,
                        -hero.BodyHeight, -0.1f);
                }
            }

        }

        /// <summary>
        /// Removes the effects and reverses every modifier from Start, then sets the base class's
        /// destroy_timer to 1.
        /// </summary>
        void Over()
        {
            if (inspire_halo_obj != null)
                Destroy(inspire_halo_obj);
            if (inspire_effect_obj != null)
                Destroy(inspire_effect_obj);
            if (hero.isLocalPlayer)
                hero.anim_speed_factor /= speedAdd_factor;

            hero.moveSpeed_factor -= speedAdd_factor - 1.0f;
            hero.attack_damage_factor /= damageAdd_factor;
            destroy_timer = 1f;
        }

        /// <summary>
        /// Covers destruction before the duration ended; isOver prevents the modifiers from being
        /// reversed twice.
        /// </summary>
        protected override void DestroyObj()
        {
            base.DestroyObj();
            if (!isOver)
            {
                if (inspire_halo_obj != null)
                    Destroy(inspire_halo_obj);
                if (inspire_effect_obj != null)
                    Destroy(inspire_effect_obj);
                if (hero.isLocalPlayer)
                    hero.anim_speed_factor /= speedAdd_factor;

                hero.moveSpeed_factor -= speedAdd_factor - 1.0f;
                hero.attack_damage_factor /= damageAdd_factor;
            }
        }
    }

    /// <summary>
    /// Spawns one fire explosion in front of the owner and listens to character-attacked events to
    /// scale down that explosion's hits.
    /// </summary>
    public class Skill_BurstedBarrel : ExtraObjInNet, Observer
    {

        public float atk_damage_factor;
        Hero hero;
        private string explode_effect_name = "fire_explode_effect";

        /// <summary>
        /// The explosion is placed 1 unit ahead in the facing direction and 0.05 closer on z:
        /// facing −1 at x 3 gives x 2. Its damage is attack times the factor, truncated, so 40 ×
        /// 1.5 = 60. The object is registered as an observer before the effect is spawned.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            hero = owner_net.GetComponent<Hero>();
            CharacterBeAttackedSub.GetInstance().addObserver(this);

            GameObject pp = ddSystem.effectsMgr.getEffectByName(explode_effect_name);
            Vector3 originPos = transform.position;
            originPos.x += getDir() * 1;
            originPos.z -= 0.05f;
            pp.transform.position = originPos;
            pp.GetComponent<Entity>().changeDir(getDir());
            DamageInfo dmgInfo = pp.transform.FindChild("noumenon/damageObject")
                .GetComponent<DamageInfo>();
            dmgInfo.damage = (int)(hero.propertiesInspector.attack * atk_damage_factor);
            dmgInfo.tag = "damage_collider";
            destroy_timer = 3f;
        }

        protected override void DestroyObj()
        {
            base.DestroyObj();
        }

        /// <summary>
        /// Unregisters on destruction so the subject no longer notifies this object.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            ClearSelfFromSub();
        }

        public void ClearSelfFromSub()
        {
            CharacterBeAttackedSub.GetInstance().removeObserver(this);
        }


        // 监听事件
        public void onNotify(ObEvent obEvent)
        {
            // Any attack whose attacker object is named exactly "fire_explode_effect" has its
            // damage cut to 10%, truncated: 55 becomes 5. This happens while this object is
            // registered, whichever explosion made the hit.
            if (obEvent.type == ObEventType.CharacterBeAttacked)
            {
                if (obEvent.obj != null)
                {
                    AttackInfo attackInfo = (AttackInfo)obEvent.obj;
                    if (attackInfo != null && attackInfo.attacker.name
                        .Equals(explode_effect_name))
                    {
                        attackInfo.damage = (int)((float)attackInfo.damage * 0.1f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 动物化支持
    /// </summary>
    public class CharacterAnimal : Entity, Observer
    {
        /// <summary>
        /// The BecomeAnimalCtrl on the same object; it supplies the original creature and the move
        /// speed used by HandleInput.
        /// </summary>
        BecomeAnimalCtrl animalCtrl;
        // 可以设置translation数据
        public DictionaryOfGameLanguageAndString pickUpDialog;
        Animator animator;
        Hero hero;
        /// <summary>
        /// Its value is subtracted from playerControllerId to find the hero's controller id: with
        /// an id of 5 and a value of 3, the hero with id 2 is used.
        /// </summary>
        public PlayerType playerType = PlayerType.CharaDog; 

        /// <summary>
        /// Registers for the before-change and after-change stage events; OnDestroy removes both
        /// registrations.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            animalCtrl = GetComponent<BecomeAnimalCtrl>();
            animator = GetComponent<Animator>();

            BeforeStageChangeSub.getInstance().addObserver(this);
            StageChangedSub.getSingleton().addObserver(this);
        }

        /// <summary>
        /// Runs only on the owning client. It links the animal to the matching local hero and asks
        /// the server to set up the animal on every client.
        /// </summary>
        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            short player_id = (short)(playerControllerId - (short)playerType);
            hero = ddSystem.GetLocalPlayerByPlayerControllerID(player_id);
            hero.SetCharacterAnimal(gameObject);
            CmdSetupAnimal(hero.netId);
        }

        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Input is ignored unless the animal is idle or moving. Each press adds animal_move_speed
        /// to the original creature's move handler offsets, so the creature moves and the animal
        /// follows it in BecomeAnimalCtrl.Update.
        /// </summary>
        public void HandleInput(InputController.KeyType input)
        {
            // 只有待机和移动时能控制角色移动
            AnimatorStateInfo stateinfo = animator.GetCurrentAnimatorStateInfo(0);
            if (stateinfo.fullPathHash != Animator.StringToHash("Base Layer.idle")
                && stateinfo.fullPathHash != Animator.StringToHash("Base Layer.move"))
                return;
    
            switch (input)
            {
                case InputController.KeyType.Up:
                    animalCtrl.origin_creature.moveHandler.offset_y += animalCtrl.animal_move_speed;
                    break;
                case InputController.KeyType.Down:
                    animalCtrl.origin_creature.moveHandler.offset_y -= animalCtrl.animal_move_speed;
                    break;
                case InputController.KeyType.Left:
                    animalCtrl.origin_creature.moveHandler.offset_x -= animalCtrl.animal_move_speed;
                    // needTurn is set only when the new offset points against the current facing.
                    // Facing right (dir > 0), a Left press that makes offset_x negative requests a
                    // turn; otherwise the request is cleared.
                    if (animalCtrl.origin_creature.moveHandler.offset_x < 0
                        && animalCtrl.origin_creature.getDir() > 0)
                    {
                        animalCtrl.origin_creature.moveHandler.needTurn = true;
                    }
                    else
                    {
                        animalCtrl.origin_creature.moveHandler.needTurn = false;
                    }
                    break;
                case InputController.KeyType.Right:
                    animalCtrl.origin_creature.moveHandler.offset_x += animalCtrl.animal_move_speed;
                    if (animalCtrl.origin_creature.moveHandler.offset_x > 0
                        && animalCtrl.origin_creature.getDir() < 0)
                    {
                        animalCtrl.origin_creature.moveHandler.needTurn = true;
                    }
                    else
                    {
                        animalCtrl.origin_creature.moveHandler.needTurn = false;
                    }
                    break;
                case InputController.KeyType.PickUp:
                    // The pick-up key makes the hero say pickUpDialog in the current language
                    // instead of picking anything up.
                    hero.Talking(pickUpDialog[GameSettingMgr.singleton.language], true, false, false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Received from BroadcastMessage in recoverCreature. The weapon is shown again on every
        /// peer, while only the local player restores its hero, after a short delay.
        /// </summary>
        void AnimalOver()
        {
            if (isLocalPlayer)
                StartCoroutine(recoverHero());
            // 显示装备
            animalCtrl.origin_creature.GetComponent<HumanAppearance>().ShowWeapon();
        }

        IEnumerator recoverHero()
        {
            // The hero's AnimalOver runs 0.3 seconds after the animal ends.
            yield return new WaitForSeconds(0.3f);
            hero.AnimalOver();
        }

        // 因为只是做客户端表现，所以无需在服务端刷出真正的动物。
        [Command]
        void CmdSetupAnimal(NetworkInstanceId player_id)
        {
            // The server only relays the request as an RPC, so setup runs on every client.
            RpcSetupAnimal(player_id);
        }

        [ClientRpc]
        void RpcSetupAnimal(NetworkInstanceId player_id)
        {
            // Requires the hero's object to be present in ClientScene.objects on each client; the
            // lookup throws if the id is unknown.
            GameObject playerCharacter = ClientScene.objects[player_id].gameObject;
            GetComponent<BecomeAnimalCtrl>().setup(playerCharacter.GetComponent<Creature>());
            playerCharacter.GetComponent<HumanAppearance>().HideWeapon();
        }


        // 监听事件
        public void onNotify(ObEvent obEvent)
        {
            // Before a stage change the animal moves under the system object, and after the change
            // it moves under the new stage's other_layer, so that it stays under the current
            // stage's layer.
            switch (obEvent.type)
            {
                case ObEventType.BeforeStageChange:
                    transform.parent = ddSystem.transform;
                    break;
                case ObEventType.StageChanged:
                    transform.parent = ddSystem.stageCtrl.cur_stage.other_layer;
                    break;
                default:
                    break;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ClearSelfFromSub();
        }

        public void ClearSelfFromSub()
        {
            StageChangedSub.getSingleton().removeObserver(this);
            BeforeStageChangeSub.getInstance().removeObserver(this);
        }
    }
}
