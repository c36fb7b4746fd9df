/*
 * Turns a hero into a networked werewolf that follows the hero's position and facing, mirrors the
 * hero's animation states, and moves the hero from input while the hero's own sprites stay hidden.
 * The local player's copy finds its hero through a controller id offset, then a Command/ClientRpc
 * pair runs setup on every client so each copy binds to the same hero. Each frame Update advances
 * the transformation timer, picks wolf animations from both animators, and refreshes the attack
 * values whenever the wolf's animation state changes, while LateUpdate keeps the hero's renderers
 * off. When the timer runs out in a calm state, a second Command/ClientRpc pair restores the hero
 * and the wolf removes itself.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
// CharacterWereWolf 角色变狼

namespace Solvenex {

/// <summary>
/// Registers as an observer of three subjects in Start and removes itself from them on destroy, so
/// its onNotify receives attack and stage-change events only while it exists.
/// </summary>
public class CharacterWereWolf : Entity , Observer{

    ///////////////////////////////////////////////////////////////////////// 外部设置
    public float duration;                                                  // 狼身持续时间
    /// <summary>
    /// Counts up from zero each frame of the transformation on the local player; once it passes
    /// duration the wolf asks to turn back.
    /// </summary>
    private float wolf_timer;                                               // 狼身计时器
    public float wolf_damage;
    public float wolf_move_speed;                                           // 狼身移动速度
    /// <summary>
    /// Integer percent applied to the damage of the wolf's own hits landed during specialAction,
    /// for example 45 damage at 50 gives 45 * 50 / 100 = 22 HP, with integer division dropping the
    /// fraction.
    /// </summary>
    public int wolf_special_attack_healing_percent = 50;                     // 释放大招，给主人恢复血量的百分比

    ///////////////////////////////////////////////////////////////////////// 内部设置
    private Hero hero;                                                      // gameObject 主人的实体对象
    private Animator hero_animator;                                         // 主人动画组建
    private Animator wolf_animator;                                         // 狼身动画组建
    /// <summary>
    /// Only the hero renderers that were enabled at setup, so recovery turns back on exactly those
    /// and leaves initially hidden parts hidden.
    /// </summary>
    private List<SpriteRenderer> sr_list;                                   // 需要隐藏的渲染组件列表
    /// <summary>
    /// Every hero renderer, enabled or not, found by the recursive walk in setup_sr_list;
    /// LateUpdate disables all of them each frame.
    /// </summary>
    private List<SpriteRenderer> sr_all_list;                               // 所有的渲染组件列表
    /// <summary>
    /// Set by setup; until then Update and HandleInput do no wolf work because hero and the
    /// renderer lists are not yet assigned.
    /// </summary>
    private bool isWolfStart;                                               // 是否开始狼身
    /// <summary>
    /// Set by recoverHero; once true the timer, animation mirroring, smoke and renderer hiding all
    /// stop.
    /// </summary>
    private bool isWolfOver;                                                // 狼身结束
    /// <summary>
    /// Guards against sending CmdRecoverHero again on later frames while the ClientRpc is still on
    /// its way back.
    /// </summary>
    private bool isRecoverRequested;                                        // 已请求结束狼身
    /// <summary>
    /// Position at the end of the previous Update, compared with the current one to decide whether
    /// the wolf moved this frame.
    /// </summary>
    private Vector3 lastFrame_pos;                                          // 上帧位置
    /// <summary>
    /// Builds up while moving or running, is capped near 1.5 while running and drains at double
    /// rate otherwise; it sets both the move-to-run switch and the speed bonus.
    /// </summary>
    private float wolf_move_timer;                                          // 与狼身奔跑相关
    private float wolf_true_speed;                                          // 狼身真实移动速度
    private float move_smoke_timer;
    /// <summary>
    /// Vertical offset added to the hero's noumenon local y to place the wolf's noumenon child each
    /// frame.
    /// </summary>
    private float hero_and_wolf_noumenon_diff_y = 0.244f;
    /// <summary>
    /// Kept so Update can notice a change of animation state by comparing fullPathHash and then
    /// reload the damage values.
    /// </summary>
    private AnimatorStateInfo lastFrame_wolf_animState;                     // 上一帧狼身动画信息 用来提醒新的动画被播放
    /// <summary>
    /// Positive while the to_move animator bool should stay true; each direction key refreshes it
    /// to 0.15 s and Update clears the bool when it hits zero.
    /// </summary>
    private float reset_to_move_timer;                                      // 重置 to_move=false 的计时器
    /// <summary>
    /// Starts at zero, so the first enemy check happens on the first eligible frame and later
    /// checks run once per second.
    /// </summary>
    private float check_enemiesOver_timer;                                  // 检查当前关卡的敌人全灭了  直接狼化结束
    /// <summary>
    /// Indexed by the current game language to get the line the hero says when pick-up is pressed
    /// near an item.
    /// </summary>
    public DictionaryOfGameLanguageAndString pickUpDialog;
    
	// Use this for initialization
    protected override void Start()
    {
        // base.Start runs first so that ddSystem, used on the next lines, is available from the
        // Entity base.
        base.Start();
        wolf_animator = GetComponent<Animator>();
        // The wolf lives under the current stage's other_layer; onNotify moves it out before a
        // stage change and back under the new stage afterwards.
        transform.parent = ddSystem.stageCtrl.cur_stage.other_layer;
        // Seeds the previous-state record so the first Update does not treat the starting state as
        // a change.
        lastFrame_wolf_animState = wolf_animator.GetCurrentAnimatorStateInfo(0);
        // Attack events feed the heal during specialAction; this observer is removed again in
        // recoverHero and in ClearSelfFromSub.
        CharacterAttackSub.GetInstance().addObserver(this);             // 关于伤害
        BeforeStageChangeSub.getInstance().addObserver(this);       
        StageChangedSub.getSingleton().addObserver(this);
	}

    #region wolf passive skill

    /// <summary>
    /// Runs only on the client that owns this wolf; the owning client resolves the hero locally and
    /// then asks the server to broadcast the binding to all clients.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();
        DDSystem ddsys = GameObject.Find("system").GetComponent<DDSystem>();
        // The wolf's controller id is the hero's id plus the PlayerType.CharaWerewolf value, so
        // subtracting that value yields the controller id of the hero that summoned it.
        short heroControllerId = (short)(playerControllerId - (short)PlayerType.CharaWerewolf);
        hero = ddsys.GetLocalPlayerByPlayerControllerID(heroControllerId);
        hero.SetCharacterWerewolf(gameObject);

        // The hero's network id is sent instead of the object because it can be looked up on every
        // client through ClientScene.objects.
        CmdSetupWerewolf(hero.netId);
    }

    [Command]
    void CmdSetupWerewolf(NetworkInstanceId player_id)
    {
        // Runs on the server and simply relays the id to all clients.
        RpcSetupWerewolf(player_id);
    }

    [ClientRpc]
    void RpcSetupWerewolf(NetworkInstanceId player_id)
    {
        // Resolves the hero on this client from the shared network id, then runs the same setup as
        // on the owner.
        GameObject temp = ClientScene.objects[player_id].gameObject;
        setup(temp.GetComponent<Hero>());   
    }

    /// <summary>
    /// Binds the wolf to a hero and starts the transformation: records the hero's renderers, snaps
    /// to the hero's position and facing, spawns the summon effect slightly below the wolf and
    /// hides the hero's weapon.
    /// </summary>
    public void setup(Hero h)
    {
        hero = h;
        hero_animator = h.GetComponent<Animator>();
        sr_list = new List<SpriteRenderer>();
        sr_all_list = new List<SpriteRenderer>();
        // Must run after both lists are created, since the recursive walk adds to them.
        setup_sr_list(h.transform);
        // From here on Update follows the hero and LateUpdate hides its renderers.
        isWolfStart = true;
        transform.position = hero.transform.position;
        changeDir(hero.getDir());

        DDSystem ddsys = GameObject.Find("system").GetComponent<DDSystem>();
        GameObject summon_effect = ddsys.effectsMgr.getEffectByName("summon_effect");
        Vector3 summon_effect_position = transform.position;
        summon_effect_position.y -= 0.1f;
        summon_effect.transform.position = summon_effect_position;
        hero.GetComponent<HumanAppearance>().HideWeapon();

        // The achievement is granted only on the client that controls the hero, even though setup
        // runs on every client.
        if (hero.isLocalPlayer)
        {
            ddsys.achievementMgr.GainAchievement(AchievementType.Full_Moon);
        }
    }

	// Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // Runs on every client so each copy stays 0.05 below the hero and faces the same way.
        if (isWolfStart)
        {
            Vector3 pos = hero.transform.position;
            pos.y -= 0.05f;
            transform.position = pos;
            changeDir(hero.getDir());

            Vector3 hero_noumenon_pos = hero.transform.FindChild("noumenon").localPosition;
            Vector3 wolf_noumenon_pos = transform.FindChild("noumenon").localPosition;
            // Keeps the wolf's noumenon child at a fixed height above the hero's noumenon; for a
            // hero noumenon at 0.3 the wolf's becomes 0.544.
            wolf_noumenon_pos.y = hero_noumenon_pos.y + hero_and_wolf_noumenon_diff_y;
            transform.FindChild("noumenon").localPosition = wolf_noumenon_pos;
        }

        // The rest of the animation and timer logic runs only on the owning client; other clients
        // receive animator bools and recovery through the RPCs.
        if (isWolfOver == false && isWolfStart == true && isLocalPlayer)
        {
            AnimatorStateInfo hero_asi = hero_animator.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo wolf_asi = wolf_animator.GetCurrentAnimatorStateInfo(0);

            // Movement is detected by position change rather than input, since the hero's move
            // handler moves the hero and the wolf follows it above.
            if (lastFrame_pos != transform.position)
            {
                if (wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.idle"))
                {
                    wolf_animator.Play("move");
                }
            }
            else if (wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.move") || wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                // Waits for any running transition so the fade to idle does not interrupt another
                // crossfade.
                if (!wolf_animator.IsInTransition(0))
                    wolf_animator.CrossFade("idle", 0.1f);
            }

            if (wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.move"))
            {
                wolf_move_timer += Time.deltaTime;
                // After more than one second in move the wolf crossfades to run, which speeds it
                // up through wolf_true_speed.
                if (wolf_move_timer > 1 && !wolf_animator.IsInTransition(0))
                {
                    wolf_animator.CrossFade("run", 0.1f);
                }
            }
            else if (wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                if (wolf_move_timer < 1.5f)
                    wolf_move_timer += Time.deltaTime;
            }
            else
            {
                // Outside move and run the build-up drains twice as fast as it grows, so stopping
                // quickly removes the speed bonus.
                if (wolf_move_timer > 0.0f)
                    wolf_move_timer -= Time.deltaTime * 2;
            }

            float ratio = wolf_move_timer / 1f;
            // Speed scales from 70 percent of wolf_move_speed at zero build-up to 115 percent at
            // the 1.5 cap; with wolf_move_speed 0.02 that is 0.014 standing start and 0.023 at
            // full run.
            wolf_true_speed = (0.7f + 0.3f * ratio) * wolf_move_speed;

            // Starts the wolf's jump when the hero jumps, unless the wolf is already in jump or
            // jump_attack so the aerial attack is not cut short.
            if (hero_asi.fullPathHash == Animator.StringToHash("Base Layer.jump") &&
                wolf_asi.fullPathHash != Animator.StringToHash("Base Layer.jump") &&
                wolf_asi.fullPathHash != Animator.StringToHash("Base Layer.jump_attack"))
                wolf_animator.Play("jump");

            // When the hero is back on the ground in idle or move, a wolf still in jump returns to
            // idle.
            if (hero_asi.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
                hero_asi.fullPathHash == Animator.StringToHash("Base Layer.move"))
            {
                if (wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.jump"))
                    wolf_animator.Play("idle");
            }

            // Same landing rule for the end of the aerial attack.
            if (hero_asi.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
                hero_asi.fullPathHash == Animator.StringToHash("Base Layer.move"))
            {
                if (wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.jump_attack_end"))
                    wolf_animator.Play("idle");
            }

            // At most one reaction per frame, in priority order die, fellDown, beAttackedA,
            // beAttackedB, each started only when the wolf is not already in it.
            if(hero_asi.fullPathHash == Animator.StringToHash("Base Layer.die") && 
               wolf_asi.fullPathHash != Animator.StringToHash("Base Layer.die"))
            {
                wolf_animator.Play("die");
            }
            else if(hero_asi.fullPathHash == Animator.StringToHash("Base Layer.fellDown") &&
               wolf_asi.fullPathHash != Animator.StringToHash("Base Layer.fellDown"))
            {
                if (!wolf_animator.IsInTransition(0))
                    wolf_animator.CrossFade("fellDown", 0.1f);
            }
            else if (hero_asi.fullPathHash == Animator.StringToHash("Base Layer.beAttackedA") &&
               wolf_asi.fullPathHash != Animator.StringToHash("Base Layer.beAttackedA"))
            {
                wolf_animator.Play("beAttackedA");
            }
            else if (hero_asi.fullPathHash == Animator.StringToHash("Base Layer.beAttackedB") &&
               wolf_asi.fullPathHash != Animator.StringToHash("Base Layer.beAttackedB"))
            {
                wolf_animator.Play("beAttackedB");
            }

            // The wolf revives only from fellDown and only when no transition is running.
            if (!wolf_animator.IsInTransition(0) && 
                hero_asi.fullPathHash == Animator.StringToHash("Base Layer.revive") &&
                wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.fellDown"))
            {
                wolf_animator.CrossFade("revive", 0.1f);
            }

            // 当前关卡剩余一只怪时检测，过了几秒后，死亡了狼化结束
            if (duration - wolf_timer > 10f)
            {
                check_enemiesOver_timer -= Time.deltaTime;
                if (check_enemiesOver_timer < 0f)
                {
                    check_enemiesOver_timer = 1f;
                    
                    bool isAllEnemiesDead = true;
                    for (int i = 0; i < ddSystem.stageCtrl.cur_stage.monster_layer.childCount; i++)
                    {
                        Monster temp_monster = ddSystem.stageCtrl.cur_stage.monster_layer.GetChild(i).GetComponent<Monster>();
                        // Children without a Monster component are skipped, so an empty layer or
                        // one with only other objects counts as all dead.
                        if(!(temp_monster == null) && temp_monster.isAlive)
                        {
                            isAllEnemiesDead = false;
                            break;
                        }
                    }

                    if(isAllEnemiesDead)
                        wolf_timer = duration - 8f;
                }
            }

            wolf_timer += Time.deltaTime;
            // Recovery is requested only from idle, move or run, so an expiring timer waits until
            // any attack, jump or hit reaction has ended.
            if (wolf_timer > duration && !isRecoverRequested)
            {
                if(wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
                    wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.move") ||
                    wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.run"))
                {
                    isRecoverRequested = true;
                    CmdRecoverHero();
                }
            }
        }

        // Runs on all clients so each one spawns its own smoke; move emits every 0.2 to 0.4 s and
        // run every 0.1 to 0.2 s.
        if (isWolfOver == false && isWolfStart)
        {
            move_smoke_timer -= Time.deltaTime;
            if (move_smoke_timer < 0f)
            {
                AnimatorStateInfo wolf_asi = wolf_animator.GetCurrentAnimatorStateInfo(0);
                if (wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.move"))
                {
                    move_smoke_timer = Random.Range(0.2f, 0.4f);
                    GameObject smoke = ddSystem.effectsMgr.getEffectByName("movingEffect");
                    smoke.transform.localPosition = transform.localPosition;
                }
                else if (wolf_asi.fullPathHash == Animator.StringToHash("Base Layer.run"))
                {
                    move_smoke_timer = Random.Range(0.1f, 0.2f);
                    GameObject smoke = ddSystem.effectsMgr.getEffectByName("runningEffect");
                    smoke.transform.localPosition = transform.localPosition;
                }
            }
        }

        // Compares with the previous frame so setDamageInfo runs once on entering a new state,
        // before that state's hit is built from damageObject.
        if (lastFrame_wolf_animState.fullPathHash != wolf_animator.GetCurrentAnimatorStateInfo(0).fullPathHash)
        {
            setDamageInfo();
        }

        lastFrame_wolf_animState = wolf_animator.GetCurrentAnimatorStateInfo(0);

        // Keeps to_move true for 0.15 s after the last direction key; continued key input keeps
        // refreshing the timer, so the bool drops shortly after input stops.
        if (reset_to_move_timer > 0f)
        {
            reset_to_move_timer -= Time.deltaTime;
            if (reset_to_move_timer <= 0f)
            {
                wolf_animator.SetBool("to_move", false);
                reset_to_move_timer = 0f;
            }
        }
        
        // Recorded last so the next frame's movement check compares against the final position of
        // this frame.
        lastFrame_pos = transform.position;
    }

    /// <summary>
    /// Turns one key event into wolf behaviour: in calm, moving or airborne states direction keys
    /// push the hero through its move handler and Jump makes the hero jump, then in any state
    /// direction keys flag to_move and attack keys drive the combo.
    /// </summary>
    public void HandleInput(InputController.KeyType input)
    {
        if (!isWolfStart || isWolfOver)
            return;

        AnimatorStateInfo asi = wolf_animator.GetCurrentAnimatorStateInfo(0);

        if (asi.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
            asi.fullPathHash == Animator.StringToHash("Base Layer.move") ||
            asi.fullPathHash == Animator.StringToHash("Base Layer.run") ||
            asi.fullPathHash == Animator.StringToHash("Base Layer.jump") ||
            asi.fullPathHash == Animator.StringToHash("Base Layer.jump_attack") ||
            asi.fullPathHash == Animator.StringToHash("Base Layer.jump_attack_end"))
        {
            switch (input)
            {
                case InputController.KeyType.Up:
                    // Adds to the hero's accumulated offsets rather than moving the wolf, so the
                    // wolf moves by following the hero in Update.
                    hero.moveHandler.offset_y += wolf_true_speed;
                    break;

                case InputController.KeyType.Down:
                    hero.moveHandler.offset_y -= wolf_true_speed;
                    break;

                case InputController.KeyType.Left:
                    hero.moveHandler.offset_x -= wolf_true_speed;
                    // needTurn is set when the accumulated horizontal offset points against the
                    // hero's facing, for example a negative offset while getDir is positive.
                    if (hero.moveHandler.offset_x < 0 && hero.getDir() > 0)
                        hero.moveHandler.needTurn = true;
                    else
                        hero.moveHandler.needTurn = false;
                    break;

                case InputController.KeyType.Right:
                    hero.moveHandler.offset_x += wolf_true_speed;
                    if (hero.moveHandler.offset_x > 0 && hero.getDir() < 0)
                        hero.moveHandler.needTurn = true;
                    else
                        hero.moveHandler.needTurn = false;
                    break;

                case InputController.KeyType.Jump:
                    HeroAnim anim = hero.GetComponent<HeroAnim>();
                    // The jump proceeds only if the hero is not talking, not already jumping and
                    // HeroAnim accepts the jump; then a one-time height of 1.3 and time of 0.65
                    // are set before jumping.
                    if (!hero.m_isTalking && hero.IsJumping == false && anim.jump())
                    {
                        hero.SetOnceJumpHeightAndTime(1.3f, 0.65f);
                        hero.Jump();
                    }
                    break;
            }
        }

        switch (input)
        {
            case InputController.KeyType.Up:
            case InputController.KeyType.Down:
            case InputController.KeyType.Left:
            case InputController.KeyType.Right:
                wolf_animator.SetBool("to_move", true);
                reset_to_move_timer = 0.15f;
                break;

            case InputController.KeyType.Attack:
                // Attacks are ignored while the hero is talking.
                if (!hero.m_isTalking)
                {
                    attackA();
                }
                break;

            case InputController.KeyType.SP_ATK:
                if (!hero.m_isTalking)
                {
                    SP_Attack();
                    // sp_over is set locally and sent through the server so every client's wolf
                    // animator gets the same flag.
                    wolf_animator.SetBool("sp_over", true);
                    CmdSetAnimatorBool("sp_over", true);
                }
                break;

            case InputController.KeyType.PickUp:
                // The wolf cannot pick things up; when an item is in focus the hero speaks a
                // localized line instead.
                if(hero.FocusItemOnGround != null || hero.FocusSceneItem != null)
                    hero.Talking(pickUpDialog[GameSettingMgr.singleton.language]);
                break;
        }
    }

    /// <summary>
    /// Advances the attack chain from the current state: run goes to dashAttack, jump goes to
    /// jump_attack, idle or move starts attackA, and each combo stage flags the next one while
    /// clearing the flag after it. Each bool is set locally and mirrored to other clients.
    /// </summary>
    public void attackA()
    {
        // Presses during a transition are dropped, so the chain only advances from a settled
        // state.
        if (wolf_animator.IsInTransition(0))
            return;

        AnimatorStateInfo asi = wolf_animator.GetCurrentAnimatorStateInfo(0);
        // A normal attack cancels any pending switch to the special attack.
        wolf_animator.SetBool("to_sp", false);
        CmdSetAnimatorBool("to_sp", false);

        if (asi.fullPathHash == Animator.StringToHash("Base Layer.run"))
        {
            wolf_animator.Play("dashAttack");

            wolf_animator.SetBool("a", false);
            CmdSetAnimatorBool("a", false);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.dashAttack"))
        {
            wolf_animator.SetBool("a", true);
            wolf_animator.SetBool("a_aa", false);
            CmdSetAnimatorBool("a", true);
            CmdSetAnimatorBool("a_aa", false);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.jump_attack"))
        {
            wolf_animator.SetBool("a", true);
            wolf_animator.SetBool("a_aa", false);
            CmdSetAnimatorBool("a", true);
            CmdSetAnimatorBool("a_aa", false);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.specialAction"))
        {
            wolf_animator.SetBool("a", true);
            wolf_animator.SetBool("a_aa", false);
            CmdSetAnimatorBool("a", true);
            CmdSetAnimatorBool("a_aa", false);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
                 asi.fullPathHash == Animator.StringToHash("Base Layer.move"))
        {
            wolf_animator.Play("attackA");
            // Updating with zero time applies the Play immediately, so the bools set next act on
            // attackA rather than on the previous state.
            wolf_animator.Update(0f);
            wolf_animator.SetBool("a_aa", false);
            wolf_animator.SetBool("attack_2_skill", false);
            CmdSetAnimatorBool("a_aa", false);
            CmdSetAnimatorBool("attack_2_skill", false);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA"))
        {
            // Pressing during attackA requests attackAA and clears the next link so a single press
            // advances only one stage.
            wolf_animator.SetBool("a_aa", true);
            wolf_animator.SetBool("aa_aaa", false);
            wolf_animator.SetBool("attack_2_skill", false);
            CmdSetAnimatorBool("a_aa", true);
            CmdSetAnimatorBool("aa_aaa", false);
            CmdSetAnimatorBool("attack_2_skill", false);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA"))
        {
            wolf_animator.SetBool("aa_aaa", true);
            wolf_animator.SetBool("aaa_aaaa", false);
            wolf_animator.SetBool("attack_2_skill", false);
            CmdSetAnimatorBool("aa_aaa", true);
            CmdSetAnimatorBool("aaa_aaaa", false);
            CmdSetAnimatorBool("attack_2_skill", false);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.jump"))
        {
            wolf_animator.Play("jump_attack");

            wolf_animator.SetBool("a", false);
            CmdSetAnimatorBool("a", false);
        }
    }

    /// <summary>
    /// Starts the special attack from calm states, or flags to_sp from a combo stage or dashAttack
    /// so the animator moves to it. During a transition it only acts when the transition leads into
    /// idle, move or run.
    /// </summary>
    public void SP_Attack()
    {
        AnimatorStateInfo asi = wolf_animator.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo asi_next = wolf_animator.GetNextAnimatorStateInfo(0);

        if (wolf_animator.IsInTransition(0))
        {
            if (asi_next.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
                asi_next.fullPathHash == Animator.StringToHash("Base Layer.move") ||
                asi_next.fullPathHash == Animator.StringToHash("Base Layer.run"))
            {
                wolf_animator.Play("specialAction");
            }

            return;
        }

        // Clears the pending follow-up flag so the special attack is not followed by a queued
        // combo hit.
        wolf_animator.SetBool("a", false);
        CmdSetAnimatorBool("a", false);

        if (asi.fullPathHash == Animator.StringToHash("Base Layer.idle") ||
                 asi.fullPathHash == Animator.StringToHash("Base Layer.move") ||
                 asi.fullPathHash == Animator.StringToHash("Base Layer.run"))
        {
            wolf_animator.Play("specialAction");
            wolf_animator.CrossFade("specialAction", 0.1f);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA"))
        {
            wolf_animator.SetBool("to_sp", true);
            wolf_animator.SetBool("a_aa", false);
            CmdSetAnimatorBool("to_sp", true);
            CmdSetAnimatorBool("a_aa", false);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA"))
        {
            wolf_animator.SetBool("to_sp", true);
            wolf_animator.SetBool("aa_aaa", false);
            CmdSetAnimatorBool("to_sp", true);
            CmdSetAnimatorBool("aa_aaa", false);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAA"))
        {
            wolf_animator.SetBool("to_sp", true);
            wolf_animator.SetBool("aaa_aaaa", false);
            CmdSetAnimatorBool("to_sp", true);
            CmdSetAnimatorBool("aaa_aaaa", false);
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.dashAttack"))
        {
            wolf_animator.SetBool("to_sp", true);
            CmdSetAnimatorBool("to_sp", true);
        }
    }

    /// <summary>
    /// Sent by the owning client; the server relays the bool to every client through
    /// RpcSetAnimatorBool.
    /// </summary>
    [Command]
    public void CmdSetAnimatorBool(string param, bool result)
    {
        RpcSetAnimatorBool(param, result);
    }

    [ClientRpc]
    void RpcSetAnimatorBool(string param, bool result)
    {
        wolf_animator.SetBool(param, result);
    }

    #endregion

    #region Other

    /// <summary>
    /// Fills the damageObject for the state just entered from the wolf's damage plus the hero's
    /// attack. With wolf_damage 20 and Attack 30: attackA 45, attackAA 50, attackAAA 55 with hard
    /// value 25, dashAttack 52, jump_attack 50, specialAction 40. Other states leave the values
    /// unchanged.
    /// </summary>
    private void setDamageInfo()
    {
        DamageInfo damageInfo = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
        AnimatorStateInfo asi = wolf_animator.GetCurrentAnimatorStateInfo(0);

        if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack.attackA"))
        {
            // The cast truncates, so 50 * 0.9 gives 45 and 33 * 0.9 gives 29.
            damageInfo.damage = (int)((wolf_damage + hero.Attribute.Attack) * 0.9f);
            damageInfo.damage_width = 0.5f;
            damageInfo.hard_value = 5;
            damageInfo.back_dis = 0.3f;
            damageInfo.attack_effect = "beScratch";
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAA"))
        {
            damageInfo.damage = (int)((wolf_damage + hero.Attribute.Attack) * 1.0f);
            damageInfo.damage_width = 0.5f;
            damageInfo.hard_value = 5;
            damageInfo.back_dis = 0.3f;
            damageInfo.attack_effect = "beScratch";
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.attack.attackAAA"))
        {
            damageInfo.damage = (int)((wolf_damage + hero.Attribute.Attack) * 1.1f);
            damageInfo.damage_width = 0.5f;
            damageInfo.hard_value = 25;
            damageInfo.back_dis = 0.5f;
            damageInfo.attack_effect = "beScratch";
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.dashAttack"))
        {
            damageInfo.damage = (int)((wolf_damage + hero.Attribute.Attack) * 1.05f);
            damageInfo.damage_width = 0.6f;
            damageInfo.hard_value = 5;
            damageInfo.back_dis = 0.6f;
            damageInfo.attack_effect = "beScratch";
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.jump_attack"))
        {
            damageInfo.damage = (int)(wolf_damage + hero.Attribute.Attack);
            damageInfo.damage_width = 0.5f;
            damageInfo.hard_value = 5;
            damageInfo.back_dis = 0.4f;
            damageInfo.attack_effect = "beScratch";
        }
        else if (asi.fullPathHash == Animator.StringToHash("Base Layer.specialAction"))
        {
            damageInfo.damage = (int)((wolf_damage + hero.Attribute.Attack) * 0.8f);
            damageInfo.damage_width = 0.5f;
            damageInfo.hard_value = 4;
            damageInfo.back_dis = 0.3f;
            damageInfo.attack_effect = "blood_spread_effect";
        }
    }

    /// <summary>
    /// hero 向前平推
    /// </summary>
    public void DashFront(string speed_duration)
    {
      // Passes the argument straight to the hero's own DashFront.
      hero.DashFront(speed_duration);      
    }
    #endregion

    // LateUpdate 是在UO系统之后更新的
    void LateUpdate()
    {
        // Runs after animation, so hero renderers that the hero's animations turn on during the
        // frame are turned off again before drawing.
        if (isWolfOver == false && isWolfStart == true)
        {
            for (int i = 0; i < sr_all_list.Count; i++)
            {
                SpriteRenderer sr = sr_all_list[i];
                if (sr != null)
                {
                    sr.enabled = false; 
                }
            }
        }
    }

    /// <summary>
    /// Walks the hero's hierarchy depth first, recording every SpriteRenderer and, separately,
    /// those enabled at this moment.
    /// </summary>
    void setup_sr_list(Transform t) 
    {
        SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr_all_list.Add(sr);    // 需要记住所有的渲染组件，因为在动画中hero会临时随机激活和隐藏Renderer
            if (sr.enabled)
            {
                sr_list.Add(sr);
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            setup_sr_list(child);
        }
    }

    [Command]
    void CmdRecoverHero()
    {
        // Runs on the server and relays recovery to every client.
        RpcRecoverHero();
    }

    [ClientRpc]
    void RpcRecoverHero()
    {
        recoverHero();
    }

    /// <summary>
    /// 狼到角色
    /// </summary>
    private void recoverHero()
    {
        // Set first so Update and LateUpdate stop their wolf work and stop hiding the hero from
        // this frame on.
        isWolfOver = true;
        for (int i = 0; i < sr_list.Count; i++)
        {
            SpriteRenderer sr = sr_list[i];
            if (sr != null)
            {
                sr.enabled = true;
            }
        }
        GameObject summon_effect = ddSystem.effectsMgr.getEffectByName("summon_effect");        
        Vector3 summon_effect_position = transform.position;
        summon_effect_position.y -= 0.1f;
        summon_effect.transform.position = summon_effect_position;
        hero.GetComponent<HumanAppearance>().ShowWeapon();

        // 关闭特效组件
        for (int i = 0; i < transform.childCount; i++)
        {
            // Deactivates every child of the wolf, including noumenon, so its sprites and damage
            // object go away while the coroutine waits.
            transform.GetChild(i).gameObject.SetActive(false); 
        }

        // Only the attack observer is removed here; the stage-change observers stay until
        // ClearSelfFromSub runs on destroy.
        CharacterAttackSub.GetInstance().removeObserver(this);
        StartCoroutine(recoverHeroEnd());
    }
    IEnumerator recoverHeroEnd()
    {
        // The 0.3 second wait runs before the hero is told the transformation is over.
        yield return new WaitForSeconds(0.3f);
        hero.WerewolfOver();

        // 同步转换完成后，通知其他客户端自动销毁
        if (isServer == true) {
            //因为是hero 拥有权限，所以直接在服务器上面不做转发而是直接设置。
            BroadcastMessage("DestorySelf");
        }
    }

    /// <summary>
    /// Handles the three subscribed events: heals the hero from the wolf's own hits during
    /// specialAction, and moves the wolf between the system object and the stage layer around stage
    /// changes.
    /// </summary>
    public void onNotify(ObEvent obEvent)
    {
        switch (obEvent.type)
        {
            case ObEventType.CharacterAttack:
                {
                    AttackInfo attack_info = (AttackInfo)obEvent.obj;
                    // Events whose attacker has another name return early, so only the wolf's own
                    // hits can heal.
                    if(attack_info != null && attack_info.attacker != null && !attack_info.attacker.name.Equals(transform.name))
                        return;

                    // 释放大招吸血
                    if (wolf_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == 
                        Animator.StringToHash("Base Layer.specialAction"))
                    {
                        int heal_value = attack_info.damage * wolf_special_attack_healing_percent / 100;
                        hero.propertiesInspector.CurrentHp += heal_value;
                        GameObject e = ddSystem.effectsMgr.getEffectByName("getSupplyEffect");
                        e.transform.parent = transform;
                        e.transform.localPosition = new Vector3(0, 0, -0.2f);
                        // The sign for the shown number is -1 when localScale.z is positive and 1
                        // otherwise.
                        int dir = transform.localScale.z > 0 ? -1 : 1;
                        hero.DamageValueShow(heal_value, dir, false, Vector3.zero);
                        ddSystem.audioMgr.playSoundEffect(AudioCategory.pickup_supply.ToString(), false, false, true);
                    }
                    break;
                }

            case ObEventType.BeforeStageChange:
                {
                    // During the change the wolf sits under the system object and returns under
                    // the new stage's other_layer when StageChanged arrives.
                    transform.parent = ddSystem.transform;
                    break;
                }

            case ObEventType.StageChanged:
                {
                    transform.parent = ddSystem.stageCtrl.cur_stage.other_layer;
                    break;
                }
        }
    }

    override protected void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes from all three subjects so no notification reaches a destroyed wolf.
        ClearSelfFromSub();
    }

    /// <summary>
    /// Removing the attack observer again is expected after recoverHero has already removed it
    /// once.
    /// </summary>
    public void ClearSelfFromSub()
    {
        CharacterAttackSub.GetInstance().removeObserver(this);            // 关于伤害
        BeforeStageChangeSub.getInstance().removeObserver(this);       
        StageChangedSub.getSingleton().removeObserver(this);
    }
}
}
