/*
 * Gives a networked scene object hit points, hit reactions and a break sequence. BeAttacked and
 * BeAttackedByEntity subtract damage from m_blood and show a floating damage number. They then
 * either shake the body and spawn hit fragments, or, once blood reaches zero, call Break. Break
 * works only on the server and sends the RpcBreak remote call to clients, which spawn the effect,
 * sound, break fragments and item drop, then hide the object or destroy it two seconds later.
 * Waggle and Bounce queue a body position in m_bodyPosition that LateUpdate applies, measured from
 * start_height.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Networking;

namespace Solvenex
{
    /// <summary>
    /// m_BodyTransform, m_shadowTransform, M_noumenon_originLocalPos and isServer come from the
    /// Entity base; the casts in the invoke helpers show it is a NetworkBehaviour.
    /// </summary>
    public class BreakableEntity : Entity
    {
        public bool m_isCreature;
        public ShakingType shakingType;
        public BreakableMaterial breakableMaterial;
        /// <summary>
        /// Remaining hit points; each hit lowers it and it may go below zero, which is what
        /// triggers a break.
        /// </summary>
        public int m_blood = 50;
        /// <summary>
        /// When false, hits still shake the object and spawn hit fragments but deal no damage and
        /// never break it.
        /// </summary>
        public bool m_isCanBreaken = true;
        public bool m_isCanShake = true;
        /// <summary>
        /// In RpcBreak destroying wins over hiding; with both flags false the object stays visible
        /// after breaking.
        /// </summary>
        public bool isDestroyWhenBreak= true;
        public bool isHideWhenBreak= true;
        /// <summary>
        /// Prefabs copied once per break in RpcBreak, while m_beAttackedFragmentList is copied once
        /// per hit that does not break.
        /// </summary>
        public List<GameObject> m_breakFragmentList;
        public List<GameObject> m_beAttackedFragmentList;
        /// <summary>
        /// Effect name looked up in RpcBreak; nothing is placed if the lookup returns null.
        /// </summary>
        public string break_effect_name;
        /// <summary>
        /// Set only in RpcBreak; guards against a second break sequence on the same instance.
        /// </summary>
        private bool m_isBreak = false;
        /// <summary>
        /// Upper bound of the symmetric ±0.3 range used to scatter break fragments and to nudge the
        /// damage number.
        /// </summary>
        private const float random_pos = 0.3f;
        /// <summary>
        /// Lowest initial height offset for break fragments; the top of the range scales with
        /// hardValue up to 1.5.
        /// </summary>
        private const float y_randomOffset = 0.45f;
        private const float col_speed = 2;
        private const float row_speed = 6;
        /// <summary>
        /// Chance that a break fragment flies in the break direction; the other 10% fly the
        /// opposite way.
        /// </summary>
        private const float sameDirRate = 0.9f;
        /// <summary>
        /// Fixed damage of BeAttackedByEntity; starting from 50 blood, hits go 50 → 30 → 10 → -10,
        /// so the third hit breaks the object.
        /// </summary>
        private int AttackByWallDamage = 20;
        /// <summary>
        /// Length of one half swing in Waggle; rotationAngle is the peak tilt in degrees.
        /// </summary>
        private float rotationTime = 0.1f;
        private float rotationAngle = 4.0f;
        /// <summary>
        /// Peak height of Bounce, reached halfway through jump_time (0.09 s of 0.18 s).
        /// </summary>
        public float jump_height = 0.12f;
        private float jump_time = 0.18f;
        /// <summary>
        /// Length of one half swing in Shaking; shakingOffsetX is its peak sideways offset.
        /// </summary>
        private float shakingTime = 0.04f;
        private float shakingOffsetX = 0.08f;
        /// <summary>
        /// Number of half swings before Waggle and Shaking stop.
        /// </summary>
        private const int MaxRotationTime = 3;
        private const int MaxShakingTime = 4;
        /// <summary>
        /// Resting local height of the body that the bounce animations add to.
        /// </summary>
        private float start_height = 0.0f;

        public enum BreakableMaterial
        {
            Woods,
            Bones,
        }

        public enum ShakingType
        {
            Bounce,
            Waggle,
            Shake,
        }

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            // Records the body's resting height so later bounces return to it.
            start_height = m_BodyTransform.localPosition.y;
        }

        // Update is called once per frame
        protected override void Update()
        {            
        }

        /// <summary>
        /// Applies a weapon hit: positions the damage number, rolls a critical, subtracts blood,
        /// then breaks or plays a hit reaction, and finally plays a material sound.
        /// </summary>
        public void BeAttacked(DamageInfo damageInfo , Transform other_entity , Vector3 damge_pos)
        {
            if (m_isCanBreaken)
            {
                DamageValue.DamageValueInfo damage_valueInfo = new DamageValue.DamageValueInfo();
                if (m_BodyTransform != null)
                {
                    // Requires a BoxCollider2D on the body; the number is anchored at the
                    // collider's centre relative to this object's position.
                    damage_valueInfo.offset = m_BodyTransform.GetComponent<BoxCollider2D>().bounds.center - transform.position;
                }
                else
                {
                    damage_valueInfo.offset = damge_pos;
                }

                damage_valueInfo.offset.x += (damage_valueInfo.dir > 0 ? random_pos : -0.3f);
                // An attacker to the right gives dir -1 and one to the left or level gives 1, so
                // the direction points away from the attacker.
                if (other_entity.localPosition.x > transform.localPosition.x)
                {
                    damage_valueInfo.dir = -1;
                }
                else
                {
                    damage_valueInfo.dir = 1;
                }
                int realDamage = damageInfo.damage;
                // The integer Range returns 0 to 99, so critical is a percentage; with critical 25
                // and damage 10, a quarter of hits deal (int)(15.0) = 15.
                if (UnityEngine.Random.Range(0, 100) < damageInfo.critical)
                {
                    realDamage = (int)(realDamage * 1.5f);
                    damage_valueInfo.isCritial = true;
                }
                DamageValue damage_value = ddSystem.damageValueMgr.GetDamageValue();
                damage_value.Init(-realDamage, transform, damage_valueInfo);

                m_blood -= realDamage;
                // m_isBreak is set only inside RpcBreak, so this check relies on that call having
                // already run on this instance.
                if (m_blood <= 0 && !m_isBreak)
                {
                    // Lets the attacker react to the break; no error if nothing handles the
                    // message.
                    other_entity.BroadcastMessage("needResetDir", SendMessageOptions.DontRequireReceiver);
                    Break(damage_valueInfo.dir, damageInfo.hard_value);
                }
                else
                {
                    // Also reached when blood is already at or below zero on a broken object, so
                    // it still shakes and spawns hit fragments.
                    EntityBeAttacked(other_entity, damageInfo.hard_value);
                }
                if (breakableMaterial == BreakableMaterial.Woods)
                {
                    // The integer Range(0, 2) returns 0 or 1, giving an even choice between the
                    // two sounds.
                    int rand = UnityEngine.Random.Range(0, 2);
                    if (rand == 0)
                    {
                        ddSystem.audioMgr.playSoundEffect(AudioCategory.hit_woods_1.ToString(), false, false, true);
                    }
                    else if (rand == 1)
                    {
                        ddSystem.audioMgr.playSoundEffect(AudioCategory.hit_woods_2.ToString(), false, false, true);
                    }
                }
                else if (breakableMaterial == BreakableMaterial.Bones)
                {
                    int rand = UnityEngine.Random.Range(0, 2);
                    if (rand == 0)
                    {
                        ddSystem.audioMgr.playSoundEffect(AudioCategory.hit_bones_1.ToString(), false, false, true);
                    }
                    else if (rand == 1)
                    {
                        ddSystem.audioMgr.playSoundEffect(AudioCategory.hit_bones_2.ToString(), false, false, true);
                    }
                }
                
            }
            else
            {
                // Unbreakable objects get only the visual hit reaction, with no damage number or
                // sound.
                EntityBeAttacked(other_entity ,damageInfo.hard_value);
            }
        }

        /// <summary>
        /// Shakes the body and spawns hit fragments at the side of the body facing the attacker,
        /// with speeds based on the attacker's facing.
        /// </summary>
        private void EntityBeAttacked(Transform other_transform , int hardValue)
        {
            ToShaking();
            // Half the collider's size, used as the offset from this object's position to the
            // struck edge.
            Vector2 fragment_originPos_offset = m_BodyTransform.GetComponent<BoxCollider2D>().bounds.extents;

            Vector3 other_originalPos = other_transform.localPosition;
            Entity other_entity = other_transform.GetComponent<Entity>();
            int other_dir = 1;
            if (other_entity != null)
            {
                other_dir = other_entity.getDir();
            }

            Vector3 my_originalPos = transform.localPosition;
            Vector3 fragment_originPos_offset1;
            // Picks the left edge if the attacker is beyond it, the right edge if beyond that,
            // otherwise an offset of at most 0.5 in the attacker's facing; with extents.x 0.8 and
            // facing -1 that is -0.5.
            if (other_originalPos.x < my_originalPos.x - fragment_originPos_offset.x)
            {
                fragment_originPos_offset1 = new Vector3(-fragment_originPos_offset.x, fragment_originPos_offset.y, 0.0f);
            }
            else if (other_originalPos.x > my_originalPos.x + fragment_originPos_offset.x)
            {
                fragment_originPos_offset1 = new Vector3(fragment_originPos_offset.x, fragment_originPos_offset.y, 0.0f);
            }
            else
            {
                float dir_offset_x = Mathf.Min(0.5f, fragment_originPos_offset.x);
                fragment_originPos_offset1 = new Vector3(dir_offset_x * other_dir, fragment_originPos_offset.y, 0.0f);
            }
            Vector3 fragment_pos = my_originalPos + fragment_originPos_offset1;

            foreach (GameObject child in m_beAttackedFragmentList)
            {
                float random_fragment_y = UnityEngine.Random.Range(-0.2f, 0.2f);
                // Values 0–4 (50%) take the attacker's facing, 9 (10%) the opposite, and 5–8 (40%)
                // give no horizontal speed.
                int realy_dir = UnityEngine.Random.Range(0, 10);
                //我们这游戏的打击感有个比较奇怪的地方，就是默认是飞向目标的反方向，有几率飞散或者飞向目标方向
                if (realy_dir < 5)
                {
                    //向目标飞
                    realy_dir = other_dir;
                }
                else if (realy_dir > 8)
                {
                    //飞散
                    realy_dir = -other_dir;
                }
                else
                {
                    realy_dir = 0;
                }

                float random_fragment_speed_z = UnityEngine.Random.Range(-5f, 2.5f);
                // The integer overload returns 3, 4 or 5 before the direction is applied, so a
                // direction of 0 yields a fragment that moves only in y and z.
                float random_fragment_speed_x = UnityEngine.Random.Range(3, 6) * realy_dir;
                
                Vector3 random_fragment_speed = new Vector3(random_fragment_speed_x, random_fragment_y, random_fragment_speed_z);

                GameObject fragment = GameObject.Instantiate(child);
                // Parenting to the stage's temporary layer keeps fragments alive after this object
                // is hidden or destroyed.
                fragment.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
                fragment.transform.localPosition = fragment_pos;
                // The last argument is true exactly when the random y value drawn above is
                // negative.
                fragment.GetComponent<PhysicalSimulate>().Init(fragment_originPos_offset1, random_fragment_speed , random_fragment_y < 0.0f);
            }
        }

        /// <summary>
        /// Needs a Creature component; at zero HP it breaks with hard value 2 and calls die,
        /// otherwise it spawns hit fragments from the creature's mid-height.
        /// </summary>
        private void CreatureBeAttacked(int dir)
        {
            Creature creature = transform.GetComponent<Creature>();
            // After the creature has broken, this branch is skipped and fragments spawn again on
            // every later call.
            if (!m_isBreak && creature.propertiesInspector.CurrentHp <= 0 )
            {
                if (m_isCanBreaken)
                {
                    Break(dir, 2);
                    creature.die();
                }
            }
            else
            {
                float fragment_originPos_offset_y = m_BodyTransform.GetComponent<BoxCollider2D>().bounds.size.y;
                Vector3 fragment_originPos_offset = new Vector3(0f, fragment_originPos_offset_y / 2, 0.0f);
                Vector3 fragment_pos = transform.localPosition;
                Vector3 creature_fragment_pos = transform.localPosition + fragment_originPos_offset;
                foreach (GameObject child in m_beAttackedFragmentList)
                {
                    float random_fragment_y = UnityEngine.Random.Range(-0.2f, 0.2f);
                    int realy_dir = UnityEngine.Random.Range(0, 10);
                    //我们这游戏的打击感有个比较奇怪的地方，就是默认是飞向目标的反方向，有几率飞散或者飞向目标方向
                    if (realy_dir < 5)
                    {
                        //向目标飞
                        realy_dir = dir;
                    }
                    else if (realy_dir > 8)
                    {
                        //飞散
                        realy_dir = -dir;
                    }
                    else
                    {
                        realy_dir = 0;
                    }

                    float random_fragment_speed_z = UnityEngine.Random.Range(-5f, 5f);
                    // Unlike EntityBeAttacked this uses the float overload, so speeds are
                    // continuous from 3 to 6, and z speed spans ±5.
                    float random_fragment_speed_x = UnityEngine.Random.Range(3f, 6f) * realy_dir;

                    Vector3 random_fragment_speed = new Vector3(random_fragment_speed_x, random_fragment_y, random_fragment_speed_z);

                    GameObject fragment = GameObject.Instantiate(child);
                    fragment.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
                    fragment.transform.localPosition = fragment_pos;
                    fragment.GetComponent<PhysicalSimulate>().Init(creature_fragment_pos, random_fragment_speed, random_fragment_y < 0.0f);
                }
            }
        }

        /// <summary>
        /// Undoes only the hide branch of RpcBreak; children and the collider switched off by
        /// DelayDestroy are not restored here.
        /// </summary>
        public void ReShow()
        {
            m_isBreak = false;
            m_shadowTransform.GetComponent<SpriteRenderer>().enabled = true;
            m_BodyTransform.GetComponent<SpriteRenderer>().enabled = true;
            m_shadowTransform.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Does nothing on clients; on the server it forwards to every client, and hardValue widens
        /// the fragments' height and speed.
        /// </summary>
        public void Break(int dir , int hardValue)
        {
            if (isServer)
            {
                CallRpcBreak(dir, hardValue);
            }
        }
        /// <summary>
        /// Runs on each client; the early return makes repeated Break calls harmless after the
        /// first.
        /// </summary>
        [ClientRpc]
        private void RpcBreak(int dir, int hardValue)
        {
            if (m_isBreak)
            {
                return;
            }
            //第一阶段：黑色烟雾有碎片飞出
            if (!break_effect_name.Equals(string.Empty))
            {
                // Places the effect just below this object, moves each of its children to the
                // body's world position and flips it to the break direction.
                GameObject effect = ddSystem.effectsMgr.getEffectByName(break_effect_name);
                if (effect != null)
                {                    
                    Vector3 pos = transform.position;
                    pos.y -= 0.01f;
                    effect.transform.position = pos;

                    Vector3 sprite_pos = m_BodyTransform.position;
                    for (int i = 0; i < effect.transform.childCount; i++)
                    {
                        effect.transform.GetChild(i).position = sprite_pos;
                    }
                    effect.GetComponent<Entity>().changeDir(dir);
                }
            }
            if (breakableMaterial == BreakableMaterial.Woods)
            {
                //音频 木头
                int rand = Random.Range(0, 2);
                if (rand == 0)
                {
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.breaking_woods.ToString(), false, false, true);
                }
                else
                {
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.breaking_woods_2.ToString(), false, false, true);
                }
            }
            else if (breakableMaterial == BreakableMaterial.Bones)
            {
                //音频 骨头                
                int rand = Random.Range(0, 2);
                if (rand == 0)
                {
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.breaking_bones.ToString(), false, false, true);
                }
                else
                {
                    ddSystem.audioMgr.playSoundEffect(AudioCategory.breaking_bones_2.ToString(), false, false, true);
                }
            }
            // Set before fragments spawn so any hit arriving later skips a second break.
            m_isBreak = true;            
            //Die特效
            foreach (GameObject child in m_breakFragmentList)
            {
                float random_cur_pos = UnityEngine.Random.Range(-0.3f, random_pos);
                // hardValue 1 gives exactly 0.45, 2 gives 0.45–0.9, and 4 gives 0.45–1.5 because
                // the cap applies.
                float random_fragment_y = UnityEngine.Random.Range(y_randomOffset, Mathf.Min(y_randomOffset * hardValue, 1.5f));
                float random_fragment_z = UnityEngine.Random.Range(-0.3f, random_pos);
                Vector3 fragmentpos = transform.position + new Vector3(random_cur_pos, random_fragment_z, 0);
                Vector3 fragment_originPos_offset = new Vector3(0f, random_fragment_y, 0.0f);
                int realy_dir = (UnityEngine.Random.Range(0f, 1f) < sameDirRate) ? dir : (-dir);
                float random_fragment_speed_z = UnityEngine.Random.Range(-2f, 2f);
                float random_fragment_speed_x = 0f;
                // A direction of 0 scatters fragments both ways at up to 6.
                if (dir == 0)
                {
                    random_fragment_speed_x = UnityEngine.Random.Range(-6.0f, 6.0f);
                }
                else
                {
                    // hardValue 1 gives 1.5–2, hardValue 2 gives 3–3.7, and hardValue 4 gives 3–6
                    // once both caps apply.
                    random_fragment_speed_x = UnityEngine.Random.Range(Mathf.Min(hardValue * 1.5f, 3f), Mathf.Min((hardValue - 1) * 1.7f + 2f, 6f)) * realy_dir;
                }
                Vector3 random_fragment_speed = new Vector3(random_fragment_speed_x, random_fragment_y, random_fragment_speed_z);

                GameObject fragment = GameObject.Instantiate(child);
                fragment.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
                // Uses world position, unlike the hit fragments, which set local position.
                fragment.transform.position = fragmentpos;
                fragment.GetComponent<PhysicalSimulate>().Init(fragment_originPos_offset, random_fragment_speed, random_fragment_y < 0.0f);
            }
            // Asks components on this object to drop items; no error if none handles the message.
            gameObject.SendMessage("ItemDrop", SendMessageOptions.DontRequireReceiver);
            //第二阶段delayDestroy
            if (isDestroyWhenBreak)
            {
                StartCoroutine(DelayDestroy());
            }
            else if (isHideWhenBreak)
            {
                m_shadowTransform.GetComponent<SpriteRenderer>().enabled = false;
                // Parks the shadow far off at local (100, 100) as well as hiding its renderer.
                m_shadowTransform.transform.localPosition = new Vector3(100f, 100f, 0f);
                m_BodyTransform.GetComponent<SpriteRenderer>().enabled = false;
            }
        }

        /// <summary>
        /// Hides every child not named "shadow", keeps the shadow active but invisible and parked,
        /// and disables the body collider so no more hits land; after 2 seconds only the server
        /// calls DestorySelf.
        /// </summary>
        private IEnumerator DelayDestroy()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (!child.name.Equals("shadow"))
                {
                    child.gameObject.SetActive(false);
                }
            }            
            m_shadowTransform.transform.localPosition = new Vector3(100f, 100f, 0f);
            m_shadowTransform.gameObject.SetActive(true);
            m_shadowTransform.GetComponent<SpriteRenderer>().enabled = false;

            BodyTransform.GetComponent<BoxCollider2D>().enabled = false;
            yield return new WaitForSeconds(2);
            if (isServer)
            {
                DestorySelf();
            }
        }

        /// <summary>
        /// Applies the fixed AttackByWallDamage with no critical roll and no m_isBreak check;
        /// repeated calls after zero rely on RpcBreak's guard. The camera shakes even for
        /// unbreakable objects.
        /// </summary>
        public void BeAttackedByEntity(int dir, Vector3 damage_pos)
        {
            if (m_isCanBreaken)
            {
                DamageValue.DamageValueInfo damage_valueInfo = new DamageValue.DamageValueInfo();
                damage_valueInfo.offset = damage_pos;
                damage_valueInfo.dir = dir;
                DamageValue damage_value = ddSystem.damageValueMgr.GetDamageValue();
                damage_value.Init(-AttackByWallDamage, transform, damage_valueInfo);
                m_blood -= AttackByWallDamage;
                if (m_blood <= 0)
                {
                    // Uses hard value 4, the strongest scatter that the caps in RpcBreak allow.
                    Break(dir, 4);
                }
            }
            // Uses the default option, so Unity reports an error if nothing under the main camera
            // handles Shake.
            Camera.main.BroadcastMessage("Shake");
        }

        /// <summary>
        /// Shared between Waggle or Bounce, which write it, and LateUpdate, which applies it once
        /// per frame when the flag is set.
        /// </summary>
        Vector3 m_bodyPosition = new Vector3();
        bool isUpdateLatePosition = false;
        /// <summary>
        /// Starts a new coroutine on every call without stopping earlier ones, so rapid hits can
        /// run overlapping animations.
        /// </summary>
        protected void ToShaking()
        {
            if (m_isCanShake)
            {
                switch (shakingType)
                {
                    case ShakingType.Waggle:
                        StartCoroutine(Waggle());
                        break;
                    case ShakingType.Bounce:
                        StartCoroutine(Bounce());
                        break;
                    case ShakingType.Shake:
                        StartCoroutine(Shaking());
                        break;
                }
            }
        }
        /// <summary>
        /// Tilts the body back and forth three times (about 0.3 s) while making one small hop. The
        /// local jump_height and jump_time hide the fields of the same name.
        /// </summary>
        private IEnumerator Waggle()
        {
            float rotationTimer = 0f;
            int times = 0;
            int dir = 1;
            float jump_height = 0.1f;
            float jump_timer = 0.0f;
            float jump_time = rotationTime;
            float idle_time = 2.0f * rotationTime;
            float idle_timer = 0.0f;
            bool isIdle = false;
            while (true)
            {
                rotationTimer += Time.deltaTime;
                if (!isIdle)
                {
                    jump_timer += Time.deltaTime;
                    if (jump_timer >= jump_time)
                    {
                        jump_timer = jump_time;
                    }
                }
                else
                {
                    idle_timer += Time.deltaTime;
                    if (idle_timer >= idle_time)
                    {
                        isIdle = false;
                    }
                }
                if (rotationTimer >= rotationTime)
                {
                    rotationTimer = 0;
                    times++;
                    dir *= -1;
                }
                // Once the hop reaches its top (0.05 s), the hop timer freezes for idle_time (0.2
                // s); idle_timer == 0 makes this pause happen only once, so the hop ends as the
                // third swing ends.
                if (jump_timer >= jump_time / 2.0f && !isIdle && idle_timer == 0)
                {
                    //当一个周期时间过半时，地上的果实进入停顿期
                    isIdle = true;
                }
                // A half sine per swing; on the final frame rotationTimer has just been reset to
                // 0, so the body is left upright.
                float angle = dir * Mathf.Sin(rotationTimer / rotationTime * Mathf.PI) * rotationAngle;
                float height = Mathf.Sin(jump_timer / jump_time * Mathf.PI) * jump_height;
                Vector3 pos = m_BodyTransform.localPosition;
                pos.y = height + start_height;
                m_bodyPosition = pos;
                isUpdateLatePosition = true;
                m_BodyTransform.eulerAngles = new Vector3(0, 0, angle);
                if (times >= MaxRotationTime)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Sends the server's current body height to all clients as their new resting height.
        /// </summary>
        public void ResetStartHeight()
        {
            if (isServer)
            {
                CallRpcResetStartHeight(m_BodyTransform.localPosition.y);
            }
        }
        [ClientRpc]
        private void RpcResetStartHeight(float startHeight)
        {
            start_height = startHeight;
        }

        /// <summary>
        /// A single half sine hop lasting jump_time, queued through m_bodyPosition.
        /// </summary>
        private IEnumerator Bounce()
        {
            float jump_timer = 0.0f;
            while (true)
            {                
                jump_timer += Time.deltaTime;
                float height = jump_height * Mathf.Sin(jump_timer / jump_time * Mathf.PI);
                Vector3 oldPos = m_BodyTransform.localPosition;
                oldPos.y = height + start_height;
                m_bodyPosition = oldPos;
                isUpdateLatePosition = true;
                if (jump_timer >= jump_time)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Moves the body sideways directly, without LateUpdate; four half swings of 0.04 s around
        /// the original x, then snaps x back. Each step also sets local z to 0.
        /// </summary>
        private IEnumerator Shaking()
        {
            float shakingTimer = 0f;
            int times = 0;
            int dir = 1;
            while (true)
            {
                shakingTimer += Time.deltaTime;
                if (shakingTimer >= shakingTime)
                {
                    shakingTimer = 0;
                    times++;
                    dir *= -1;
                }
                // At mid swing the sine is 1, so x is the original x ± 0.08.
                float offset_x = dir * Mathf.Sin(shakingTimer / shakingTime * Mathf.PI) * shakingOffsetX + M_noumenon_originLocalPos.x;
                m_BodyTransform.localPosition = new Vector3(offset_x, m_BodyTransform.localPosition.y, 0f);
                if (times >= MaxShakingTime)
                {
                    Vector3 pos = m_BodyTransform.localPosition;
                    pos.x = M_noumenon_originLocalPos.x;
                    m_BodyTransform.localPosition = pos;
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Applies only the latest queued position; because the coroutines resume at end of frame,
        /// a value queued there takes effect in the next frame's LateUpdate.
        /// </summary>
        private void LateUpdate()
        {
            if (isUpdateLatePosition)
            {
                isUpdateLatePosition = false;
                m_BodyTransform.localPosition = m_bodyPosition;
            }
        }

        void UNetVersion()
        {
        }

        /// <summary>
        /// Client-side handler that reads the two values in the order CallRpcBreak wrote them; the
        /// casts restore negatives, so -1 sent as 4294967295 reads back as -1.
        /// </summary>
        protected static void InvokeRpcRpcBreak(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBreak called on server.");
                return;
            }
            ((BreakableEntity)obj).RpcBreak((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }

        protected static void InvokeRpcRpcResetStartHeight(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcResetStartHeight called on server.");
                return;
            }
            ((BreakableEntity)obj).RpcResetStartHeight(reader.ReadSingle());
        }
        
        /// <summary>
        /// Builds the remote call message: two header shorts (the second is 2, UNet's message type
        /// for remote calls), the registered call id, this object's netId and the arguments, sent
        /// on channel 0.
        /// </summary>
        public void CallRpcBreak(int dir, int hardValue)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcBreak called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcBreak);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)dir);
            networkWriter.WritePackedUInt32((uint)hardValue);
            SendRPCInternal(networkWriter, 0, "RpcBreak");
        }        
        
        /// <summary>
        /// Same layout as CallRpcBreak, with the height written as a raw float.
        /// </summary>
        public void CallRpcResetStartHeight(float startHeight)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcResetStartHeight called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcResetStartHeight);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(startHeight);
            SendRPCInternal(networkWriter, 0, "RpcResetStartHeight");
        }

        /// <summary>
        /// Ids under which the two remote calls are registered; sender and handler must use the
        /// same value.
        /// </summary>
        static int kRpcRpcBreak;
        static int kRpcRpcResetStartHeight;
        /// <summary>
        /// Maps each id to its invoke helper so incoming remote call messages reach the right
        /// method.
        /// </summary>
        static BreakableEntity()
        {
            kRpcRpcBreak = 1306740493;
            NetworkBehaviour.RegisterRpcDelegate(typeof(BreakableEntity), kRpcRpcBreak, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcBreak));
            kRpcRpcResetStartHeight = -1575567220;
            NetworkBehaviour.RegisterRpcDelegate(typeof(BreakableEntity), kRpcRpcResetStartHeight, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcResetStartHeight));
            NetworkCRC.RegisterBehaviour("BreakableEntity", 0);
        }

        /// <summary>
        /// Adds no state of its own, so the result is exactly what the base reports.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool flag = default(bool);
            bool flag2 = base.OnSerialize(writer, forceAll);
            return (flag || flag2);
        }
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
