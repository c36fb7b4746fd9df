/*
 * Animates one slot-machine reel, cycling a list of symbol sprites through three on-screen sprite
 * slots. Roll starts a staged run (speed up, steady roll, adjust to the target, slow down) that
 * steps the current symbol index back by one per step. MoveItem eases the slots downward within
 * each step and SetSprite redraws them when a step completes. When the run finishes, the reel
 * calls RollingEnd on the OneArmBandit found on its grandparent transform.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
    public class RollingBar : MonoBehaviour
    {

        /// <summary>
        /// SpeedUp and Rolling share one case in RollPicture, which moves from the first to the
        /// second phase by timing alone, without changing type.
        /// </summary>
        enum RollType
        {
            SpeedUp = 0,    //加速
            Rolling,    //匀速
            Adjust, //调整
            SpeedDown,    //降速
            Inertia,    //惯性

            None
        }

        


        /// <summary>
        /// Number of swings after which ShakingInertia ends the roll.
        /// </summary>
        const int MaxShakingTime = 3;



        float speedUpTime = 0.5f;
        float rollTime = 2f;
        /// <summary>
        /// Shortest step time per symbol, which the speed-up curve approaches and the slow-down
        /// curve starts from.
        /// </summary>
        float baseItemMoveTime = 0.02f; //0.2f / 10.0f;
        public float itemSize = 0.24f; //角色10*10 图标10*10

        /// <summary>
        /// Over speedDownTime the step time rises from about 0.02 s to 0.42 s, then holds.
        /// </summary>
        float speedDownTime = 2f;
        float speedDownMoveTime = 0.4f;

        /// <summary>
        /// The vertical swing halves after each shakingTime period.
        /// </summary>
        float shakingTime = 0.2f;
        float shakingOffsetY = 0.03f;//相当于角色5/300 = 0.16f  /  8/300 = 0.027f
        int shakingDir = 1;

        public List<Sprite> item_sprite_list;
        public List<SpriteRenderer> obj_list;

        /// <summary>
        /// Rest positions of the slots, captured once in Start; MoveItem and SetSprite index 0–2,
        /// so at least three slots are needed.
        /// </summary>
        List<Vector3> obj_pos;

        int current_item_index = 0;
        int item_count;
        /// <summary>
        /// The middle slot, which shows current_item_index after SetSprite.
        /// </summary>
        int current_obj_index = 0;
        int obj_count;

        //加速
        float speedUpTimer;
        //匀速
        float rollTimer;
        //转动
        float itemMoveTimer;
        /// <summary>
        /// Seconds per symbol step, recomputed each frame during speed-up and slow-down.
        /// </summary>
        float itemMoveTime;

        bool isRolling = false;

        //调整
        int targetIndex;
        /// <summary>
        /// Steps needed in the Adjust phase to bring the current symbol back to targetIndex.
        /// </summary>
        int adjustNum;//调整个数
        //降速
        float speedDownTimer;
        /// <summary>
        /// Roll sets this to item_count, so the slow-down makes one full turn and ends on the
        /// target again.
        /// </summary>
        int speedDownLeftNum;//剩余个数
        //惯性
        float shakingTimer;
        int shakingTimes;

        OneArmBandit oneArmBandit;

        RollType type = RollType.None;

        // Use this for initialization
        void Start()
        {
            // The reel needs its OneArmBandit two levels up before any roll completes.
            item_count = item_sprite_list.Count;
            obj_count = obj_list.Count;

            obj_pos = new List<Vector3>();
            for (int i = 0; i < obj_count; i++)
            {
                obj_pos.Add(obj_list[i].transform.localPosition);
            }
            oneArmBandit = transform.parent.parent.GetComponent<OneArmBandit>();

            SetSprite();
        }

        // Update is called once per frame
        void Update()
        {
            if (isRolling)
            {
                RollPicture(Time.deltaTime);
            }
        }

        //开始转
        public void Roll(int index)
        {
            // The symbol index is not reset, so each roll continues from where the last one
            // stopped.
            targetIndex = index;
            isRolling = true;
            speedDownLeftNum = item_count;

            speedUpTimer = 0;
            rollTimer = 0;
            itemMoveTimer = 0;
            speedDownTimer = 0;
            itemMoveTime = 2.5f;
            type = RollType.SpeedUp;
        }

        /// <summary>
        /// Speed-up maps elapsed time t through cos(t/0.5·π/2) + 0.02, so the step time falls from
        /// 1.02 s to about 0.02 s (about 0.73 s at t = 0.25). After two more seconds, adjustNum
        /// counts backward steps to the target. Example with 9 symbols, current 2 and target 5: 9 −
        /// 5 + 2 = 6 steps (2→1→0→8→7→6→5).
        /// </summary>
        void RollPicture(float deltaTime)
        {
            switch (type)
            {
                case RollType.SpeedUp:
                case RollType.Rolling:
                    {
                        speedUpTimer += deltaTime;
                        itemMoveTimer += deltaTime;
                        MoveItem();
                        if (itemMoveTimer >= itemMoveTime)
                        {
                            itemMoveTimer = 0f;
                            current_item_index = PreIndex(current_item_index, item_count);

                            SetSprite();
                        }

                        if (speedUpTimer < speedUpTime)
                        {
                            itemMoveTime = (Mathf.Cos((speedUpTimer / speedUpTime) * Mathf.PI / 2.0f) * 1f) + baseItemMoveTime;
                        }
                        else
                        {
                            rollTimer += deltaTime;
                            if (rollTimer >= rollTime)
                            {
                                type = RollType.Adjust;
                                if (current_item_index >= targetIndex)
                                {
                                    adjustNum = current_item_index - targetIndex;
                                }
                                else
                                {
                                    adjustNum = item_count - targetIndex + current_item_index;
                                }
                                if (adjustNum == 0)
                                {
                                    type = RollType.SpeedDown;
                                }
                            }
                        }
                    }
                    break;
                case RollType.Adjust:
                    {
                        itemMoveTimer += deltaTime;
                        MoveItem();
                        if (itemMoveTimer >= itemMoveTime)
                        {
                            itemMoveTimer = 0;
                            current_item_index = PreIndex(current_item_index, item_count);
                            adjustNum -= 1;
                            if (adjustNum <= 0)
                            {
                                type = RollType.SpeedDown;
                            }
                            SetSprite();
                        }
                    }
                    break;
                case RollType.SpeedDown:
                    {
                        itemMoveTimer += deltaTime;
                        speedDownTimer += deltaTime;
                        MoveItem();
                        if (itemMoveTimer >= itemMoveTime)
                        {
                            itemMoveTimer = 0;
                            current_item_index = PreIndex(current_item_index, item_count);
                            speedDownLeftNum -= 1;
                            SetSprite();
                            if (speedDownLeftNum <= 0)
                            {
                                type = RollType.Inertia;
                            }
                        }

                        if (speedDownTimer < speedDownTime)
                        {
                            itemMoveTime = (Mathf.Sin((speedDownTimer / speedDownTime) * Mathf.PI / 2.0f) * speedDownMoveTime) + baseItemMoveTime;
                        }
                    }
                    break;
                // Reached on the frame after the last slow-down step, so the reel stops and
                // reports exactly once per roll.
                case RollType.Inertia:
                    {
                        isRolling = false;
                        oneArmBandit.RollingEnd();
                    }
                    break;
            }
            
        }

        /// <summary>
        /// Swings the three slots up and down with a halving offset and reverses direction each
        /// period, then stops the reel after MaxShakingTime swings.
        /// </summary>
        void ShakingInertia(float deltaTime)
        {
            shakingTimer += deltaTime;
            if (shakingTimer >= shakingTime)
            {
                shakingTimer = 0;
                shakingTimes++;

                shakingDir *= -1;
                shakingOffsetY /= 2.0f;
            }

            float shaking = shakingDir * Mathf.Sin((shakingTimer / shakingTime) * Mathf.PI / 2.0f) * shakingOffsetY;
            Vector3 pos = obj_pos[0];
            pos.y -= shaking;
            obj_list[PreIndex(current_obj_index, obj_count)].transform.localPosition = pos;

            pos = obj_pos[1];
            pos.y -= shaking;
            obj_list[current_obj_index].transform.localPosition = pos;

            pos = obj_pos[2];
            pos.y -= shaking;
            obj_list[NextIndex(current_obj_index, obj_count)].transform.localPosition = pos;

            if (shakingTimes >= MaxShakingTime)
            {
                isRolling = false; oneArmBandit.RollingEnd();
            }
        }

        /// <summary>
        /// Starting one slot above the middle, it fills consecutive slots with consecutive symbols,
        /// wrapping both lists. Example with 9 symbols and current 0: the slots show 8, 0, 1.
        /// </summary>
        void SetSprite()
        {
            int spr_index = PreIndex(current_obj_index, obj_count);
            int item_index = PreIndex(current_item_index, item_count);
            for (int i = 0; i < obj_count; i++)
            {
                obj_list[spr_index].sprite = item_sprite_list[item_index];
                obj_list[spr_index].transform.localPosition = obj_pos[i];
                spr_index = (spr_index + 1) % obj_count;
                item_index = (item_index + 1) % item_count;
            }
        }

        /// <summary>
        /// Clamps progress to one full step, then lowers all three slots by
        /// sin(progress·π/2)·itemSize, so each step ends exactly one symbol lower.
        /// </summary>
        void MoveItem()
        {
            if (itemMoveTimer >= itemMoveTime)
            {
                itemMoveTimer = itemMoveTime;
            }

            float distanceY = Mathf.Sin((itemMoveTimer / itemMoveTime) * Mathf.PI / 2.0f) * itemSize;

            Vector3 pos = obj_pos[0];
            pos.y -= distanceY;
            obj_list[PreIndex(current_obj_index, obj_count)].transform.localPosition = pos;

            pos = obj_pos[1];
            pos.y -= distanceY;
            obj_list[current_obj_index].transform.localPosition = pos;

            pos = obj_pos[2];
            pos.y -= distanceY;
            obj_list[NextIndex(current_obj_index, obj_count)].transform.localPosition = pos;
        }

        int NextIndex(int index, int count)
        {
            return (index + 1) % count;
        }

        int NextNextIndex(int index, int count)
        {
            return (index + 2) % count;
        }

        /// <summary>
        /// Wraps index 0 to count − 1.
        /// </summary>
        int PreIndex(int index, int count)
        {
            int pre_index = index;
            if (index == 0)
            {
                pre_index = count - 1;
            }
            else
            {
                pre_index = index - 1;
            }
            return pre_index;
        }

        /// <summary>
        /// Wraps 0 to count − 2 and 1 to count − 1.
        /// </summary>
        int PrePreIndex(int index, int count)
        {
            int prePreIndex = index;
            if (index == 0)
            {
                prePreIndex = count - 2;
            }
            else if (index == 1)
            {
                prePreIndex = count - 1;
            }
            else
            {
                prePreIndex = index - 2;
            }
            return prePreIndex;
        }

    }

}
