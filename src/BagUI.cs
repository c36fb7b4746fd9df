/*
 * Drives a five-slot bag carousel and a timed item description. Start records the slots' positions
 * as a fixed path, and current_index marks the slot at the middle front spot. NextItem or PreItem
 * refill the slots through UpdateItemList, then set a flag that makes Update run NextMoving or
 * PreMoving each frame until the eased step ends and current_index moves by one. ShowItemIntro
 * sets the text and its timers, and Update holds the text fully visible before fading it out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
    public class BagUI : MonoBehaviour
    {
        /// <summary>
        /// Needs at least five entries. The ring helpers below wrap indices into 0..4 over this
        /// list.
        /// </summary>
        public List<UIBagItemUnit> item_list = null;
        private int current_index = 0;//指向最前面的物品
        private bool next_move = false;//当按左键时要向后移动一格
        private bool pre_move = false;
        private float moveTimer = 0.0f;//椭圆动画计时器
        /// <summary>
        /// Filled once in Start from the slots' initial local positions, so the scene layout
        /// defines the path. Index 2 is the front spot.
        /// </summary>
        private List<Vector3> start_pos_list = null;//椭圆路径的5个点
        private int item_conut = 5;//item_list长度
        private float max_scale = 1.0f;//排在最前面的物品最大的放缩
        private float min_scale = 0.8f;	//最小的放缩
        private float interval_width = 10.0f;//每个物品的间距
        private Vector2 big_size = new Vector2(100, 100);//大物品的大小
        private Vector2 small_size = new Vector2(80, 80);//小物品的大小
        private float moveTime = 0.3f;//移动时间
        private Text intro_text = null;

        [NonSerialized]
        public Hero owner = null;
        private string item_intro = "";//当前物品的介绍
        private bool isShowIntro = false;//是否正在显示介绍文字
        private float showIntroTime = 3.0f;//介绍文字显示时间
        private float hideIntroTime = 0.5f;//介绍文字淡出时间
        private float showIntroTimer = 0.0f;//介绍文字显示时间计时器
        private float hideIntroTimer = 0.0f;//介绍文字淡出时间计时器
        // Use this for initialization
        void Start()
        {

            // With slot 2 in front, PrePreIndex is 0, so the first refill puts slot i at position
            // i.
            current_index = 2;
            //计算5个路径点
            start_pos_list = new List<Vector3>();
            for (int i = 0; i < item_conut; ++i)
            {
                // Throws if item_list has fewer than item_conut entries.
                start_pos_list.Add(item_list[i].transform.localPosition);
            }
            //获取介绍文字
            intro_text = transform.FindChild("ItenIntro").GetComponent<Text>();

        }

        // Update is called once per frame
        void Update()
        {
            // NextItem and PreItem only set a flag when both are false, so at most one step
            // animates at a time.
            if (next_move == true)
            {
                NextMoving();
            }
            if (pre_move == true)
            {
                PreMoving();
            }
            //计时介绍文字的显示和隐藏
            if (isShowIntro == true)
            {
                showIntroTimer -= Time.deltaTime;
                if (showIntroTimer <= 0.0f)
                {
                    // After the 3 s hold, the fade runs for 0.5 s. The clamp leaves alpha at
                    // exactly 0 when isShowIntro turns off.
                    hideIntroTimer += Time.deltaTime;
                    if (hideIntroTimer >= hideIntroTime)
                    {
                        hideIntroTimer = hideIntroTime;
                        isShowIntro = false;
                    }
                    // Cosine easing: halfway through the fade alpha is cos(pi/4) ≈ 0.71, and at
                    // the end it is cos(pi/2) = 0.
                    float alpha = Mathf.Cos((hideIntroTimer / hideIntroTime) * Mathf.PI / 2);
                    intro_text.color = new Color(1, 1, 1, alpha);
                }
            }

        }

        /// <summary>
        /// 更新显示的物品列表，即升级item_list中物品的值
        /// </summary>
        public void UpdateItemList(List<Item> list, Dictionary<string, int> supply_stack)
        {
            // This local hides the field and holds how many entries to place. The index properties
            // still read the field.
            int current_index = list.Count;
            // Filling starts at the slot shown at the leftmost spot. With current_index 0,
            // PrePreIndex is 3, so list[0] goes to slot 3 at position 0 and list[2] lands in slot
            // 0 at the front.
            int idx = PrePreIndex;
            // If a step is already running, filling starts one slot later for a forward step, or
            // one slot earlier for a backward step, where 0 wraps to 4.
            if (next_move == true)
            {
                idx = PreIndex;
            }
            if (pre_move == true)
            {
                if (PrePreIndex == 0)
                {
                    idx = item_conut - 1;
                }
                else
                {
                    idx = PrePreIndex - 1;
                }
            }
            ResetItemList();
            // list may hold at most five entries, because start_pos_list has five. Slots not
            // reached keep their previous item.
            for (int i = 0; i < current_index; ++i)
            {
                // A null entry shows an empty slot with count 1.
                if (list[i] == null)
                {
                    item_list[idx].SetItem(null, 1);
                }
                else if (supply_stack.ContainsKey(list[i].itemName))
                {
                    item_list[idx].SetItem(list[i].icon, supply_stack[list[i].itemName]);
                }
                else
                {
                    item_list[idx].SetItem(list[i].icon, 1);
                }
                // Snaps the slot onto path point i, dropping any partial animation offset.
                item_list[idx].transform.localPosition = start_pos_list[i];
                idx = (idx + 1) % item_conut;
            }
        }
        public bool NextItem(List<Item> list, Dictionary<string, int> supply_stack)
        {
            // Returns false without changes while either step runs, so the caller can tell the
            // input was dropped.
            if (next_move == false && pre_move == false)
            {
                // The refill runs before the flag is set, so UpdateItemList sees no running step
                // and starts from PrePreIndex.
                UpdateItemList(list, supply_stack);
                next_move = true;
                moveTimer = 0.0f;
                return true;

            }
            return false;
        }
        public bool PreItem(List<Item> list, Dictionary<string, int> supply_stack)
        {
            if (next_move == false && pre_move == false)
            {
                UpdateItemList(list, supply_stack);

                pre_move = true;
                moveTimer = 0.0f;
                return true;

            }
            return false;
        }

        /// <summary>
        /// 移动物品，向下一格移动
        /// </summary>
        void NextMoving()
        {
            // moveTimer is clamped to moveTime, so the last frame lands exactly on factor 1.
            moveTimer += Time.deltaTime;
            if (moveTimer >= moveTime)
            {
                moveTimer = moveTime;
            }
            //计算一个进度
            float factor = Mathf.Sin((moveTimer / moveTime) * Mathf.PI / 2);
            //将factor带入公式计算得到各个图片的位置和大小
            float scale = factor * (max_scale - min_scale);
            // With sizes 80 and 100 and a gap of 15, the front slot and its right neighbour move
            // 105 left and the outer two move 95. At factor 1, scale is 0.2, so the front shrinks
            // from 1.0 to 0.8 and the next grows from 0.8 to 1.0.
            float start_pos_delta = factor * ((small_size.x + big_size.x) / 2 + 15);
            float end_pos_delta = factor * (small_size.x + 15);
            Vector3 pos = start_pos_list[1];
            pos.x -= end_pos_delta;

            item_list[PreIndex].transform.localPosition = pos;//衰减消失的物品

            pos = start_pos_list[2];
            pos.x -= start_pos_delta;
            Vector3 s = new Vector3(max_scale, max_scale, 1);
            s.x -= scale;
            s.y -= scale;
            item_list[current_index].ScaleItem(s);
            item_list[current_index].transform.localPosition = pos;//最大的物品

            pos = start_pos_list[3];
            pos.x -= start_pos_delta;
            s = new Vector3(min_scale, min_scale, 1);
            s.x += scale;
            s.y += scale;
            item_list[NextIndex].ScaleItem(s);
            item_list[NextIndex].transform.localPosition = pos;//第2大的物品

            pos = start_pos_list[4];
            pos.x -= end_pos_delta;
            item_list[NextNextIndex].transform.localPosition = pos;//激活的物品

            // current_index changes only at the end, so the index properties stay fixed for every
            // frame of the step.
            if (moveTimer >= moveTime)
            {
                current_index = NextIndex;
                next_move = false;
            }
        }

        void PreMoving()
        {
            moveTimer += Time.deltaTime;
            if (moveTimer >= moveTime)
            {
                moveTimer = moveTime;
            }
            //计算一个进度
            float factor = Mathf.Sin((moveTimer / moveTime) * Mathf.PI / 2);
            //将factor带入公式计算得到各个图片的位置和大小
            float scale = factor * (max_scale - min_scale);
            // The backward step uses interval_width 10: the front slot and its left neighbour move
            // 100 right, and the outer two move 90 right.
            float start_pos_delta = factor * ((small_size.x + big_size.x) / 2 + interval_width);
            float end_pos_delta = factor * (small_size.x + interval_width);
            Vector3 pos = start_pos_list[3];
            pos.x += end_pos_delta;

            item_list[NextIndex].transform.localPosition = pos;

            pos = start_pos_list[2];
            pos.x += start_pos_delta;
            Vector3 s = new Vector3(max_scale, max_scale, 1);
            s.x -= scale;
            s.y -= scale;
            item_list[current_index].ScaleItem(s);
            item_list[current_index].transform.localPosition = pos;

            pos = start_pos_list[1];
            pos.x += start_pos_delta;
            s = new Vector3(min_scale, min_scale, 1);
            s.x += scale;
            s.y += scale;
            // The previous slot grows from 0.8 to 1.0 as it becomes the front.
            item_list[PreIndex].ScaleItem(s);
            item_list[PreIndex].transform.localPosition = pos;

            pos = start_pos_list[0];
            pos.x += end_pos_delta;
            item_list[PrePreIndex].transform.localPosition = pos;

            if (moveTimer >= moveTime)
            {
                current_index = PreIndex;
                pre_move = false;
            }
        }

        public void Hide()
        {
            // An inactive object gets no Update calls, so a running step or fade pauses until the
            // object is reactivated.
            gameObject.SetActive(false);
        }

        private int NextIndex
        {
            get
            {
                // Wraps past slot 4. With current_index 4, NextIndex is 0 and NextNextIndex is 1.
                return (current_index + 1) % item_conut;
            }
        }
        private int NextNextIndex
        {
            get
            {
                return (current_index + 2) % item_conut;
            }
        }
        private int PreIndex
        {

            get
            {
                int idx = current_index;
                // Wraps by hand because % on a negative int stays negative in C#. Index 0 gives 4.
                if (current_index == 0)
                {
                    idx = item_conut - 1;

                }
                else
                {
                    idx = current_index - 1;
                }
                return idx;
            }
        }
        private int PrePreIndex
        {
            get
            {
                int idx = current_index;
                // Index 0 gives 3, 1 gives 4, and any other index gives two back.
                if (current_index == 0)
                {
                    idx = item_conut - 2;
                }
                else if (current_index == 1)
                {
                    idx = item_conut - 1;
                }
                else
                {
                    idx = current_index - 2;
                }
                return idx;
            }
        }

        /// <summary>
        /// 重置item列表
        /// </summary>
        private void ResetItemList()
        {
        }

        /// <summary>
        /// 显示物品介绍
        /// </summary>
        public void ShowItemIntro(string name, string intro)
        {
            // Turns the two-character sequence backslash-n in the stored text into real line
            // breaks.
            intro = intro.Replace("\\n", "\n");
            intro_text.text = name + "\n" + intro;
            isShowIntro = true;
            // Restarts the hold and the fade even if an earlier intro is still showing.
            showIntroTimer = showIntroTime;
            hideIntroTimer = 0.0f;

            //根据语言设置文字大小和文字样式
            switch (GameSettingMgr.singleton.language)
            {
                // Other languages keep whatever font style and size were set before.
                case GameLanguage.English:
                    intro_text.fontStyle = FontStyle.Normal;
                    intro_text.fontSize = 30;
                    break;
                case GameLanguage.SimplifiedChinese:
                    intro_text.fontStyle = FontStyle.Bold;
                    intro_text.fontSize = 25;
                    break;
            }
            //还原文字的颜色
            intro_text.color = Color.white;
            Vector2 pos = intro_text.rectTransform.anchoredPosition;
            pos.x += name.Length * intro_text.fontSize / 2;

        }
    }
}
