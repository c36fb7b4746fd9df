/*
 * Runs a revive bar that a hero plays over a dying hero, plus a bobbing tips marker over a corpse.
 * ShowTips places the marker, and Update makes it follow the corpse. StartRevive draws a
 * reproducible value from calcul_seed, places a success window on the bar and starts the arrow.
 * Each frame UpdatePos moves the arrow over revive_time seconds and switches the dying hero's
 * revive effect on inside the window. At the end it calls SaveOver and HideRevive, which brings
 * the tips back. GetReveiveResult turns the arrow's position into a fraction of max HP, and
 * ReviveOver clears all state.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    // 這是復活用的UI
    public class ReviveUI : NetworkBehaviour
    {
        // 作用範圍物體
        public GameObject activeArea;

        // 狀態物體
        public GameObject stateArrow;

        // 復活時間
        private float revive_timer;

        // 狀態箭頭開始位置
        private Vector3 arrow_startPos = new Vector3(-95, 46, 0);

        // 狀態箭頭時間長度
        private float progress_length = 182f;

        // 復活秒數
        private float revive_time = 5f;

        // 是否在使用
        private bool isUsing;

        // 一堆遠遠的位置
        private Vector3 farPos = new Vector3(-10000, -10000, 0);

        // 使用的攝影機
        private Camera ui_camera;

        // 作用範圍
        private Vector2 active_range;

        // 復活重生比例
        private float revive_max_hp_percent = 0.5f;

        // 提示UI
        private Transform tips_ui;

        // 復活中UI
        private Transform saving_ui;

        // 提示箭頭
        private Transform tipsArrow;

        // 目前復活的英雄
        private Hero saver;

        // 顯示提示
        private bool isShowTips;

        // 死亡的英雄
        private Transform die_transform;

        // 提示計時器
        private float tips_timer;

        // 是否正在顯示效果中
        private bool isShowEffect;

        // 用來計算隨機的種子
        [System.NonSerialized]
        public int calcul_seed;

        // Use this for initialization
        void Start()
        {
            // Init is also called from StartRevive, ShowTips and ReviveOver, which may run before
            // Start, so each lookup only fills a field that is still null.
            Init();
        }

        // 初始化
        private void Init()
        {
            if (ui_camera == null)
            {
                // Every screen-to-UI position conversion below depends on this camera.
                ui_camera = GameObject.Find("UI_Root/UI_Camera").GetComponent<Camera>();
            }

            if (tips_ui == null)
            {
                tips_ui = transform.FindChild("tips_ui");
            }

            if (saving_ui == null)
            {
                saving_ui = transform.FindChild("saving_ui");
            }

            if (tipsArrow == null)
            {
                // The arrow is looked up under tips_ui, so tips_ui must be found first.
                tipsArrow = tips_ui.FindChild("arrow");
            }
        }

        // Update is called once per frame
        void Update()
        {
            // 顯示提示
            if (isShowTips)
            {
                UpdateTips();
            }

            // The tips marker keeps updating even while the bar is not running.
            if (!isUsing)
            {
                return;
            }

            UpdatePos();
        }

        // 開始復活
        public int StartRevive(Vector3 hero_pos, NetworkInstanceId saver_id)
        {
            // 取得壞掉的英雄
            saver = ClientScene.objects[saver_id].GetComponent<Hero>();

            gameObject.SetActive(true);

            Init();

            isShowTips = false;
            isUsing = true;
            isShowEffect = false;
            revive_timer = 0f;

            // 計算恢復的位置
            int tmp_seed = Random.seed;
            // The global seed is swapped for calcul_seed, one value is drawn, and the previous
            // global seed is put back and kept as the next calcul_seed. The method returns the
            // seed that produced rnd.
            int old_seed = calcul_seed;
            Random.seed = calcul_seed;
            float rnd = Random.Range(0.7f, 0.8f);
            calcul_seed = tmp_seed;
            Random.seed = tmp_seed;

            // 復活狀態箭頭位置
            stateArrow.transform.localPosition = arrow_startPos;

            // 計算復活範圍的位置
            Vector3 pos = arrow_startPos;
            // With rnd 0.75, the active area sits at x = -95 + 182 * 0.75 = 41.5, the point the
            // arrow reaches at rate 0.75.
            pos.x += progress_length * rnd;
            pos.y = -1;

            activeArea.transform.localPosition = pos;

            // 找出世界和UI世界的測量有差多少
            Vector3 screen_pos = Camera.main.WorldToScreenPoint(hero_pos);
            // The hero's world position goes to a screen point through the main camera, then into
            // the UI camera's world space, so the bar appears over the hero.
            Vector3 pos_2 = ui_camera.ScreenToWorldPoint(screen_pos);

            saving_ui.transform.position = pos_2;

            // The tips marker is moved off-screen while the bar is in use.
            tips_ui.transform.localPosition = farPos;

            // The window is measured in progress fractions, so rnd 0.75 gives 0.55 to 0.95.
            active_range = new Vector2(rnd - 0.2f, rnd + 0.2f);

            return old_seed;
        }

        // 顯示提示
        public void ShowTips(Transform t)
        {
            gameObject.SetActive(true);

            Init();

            isShowTips = true;
            die_transform = t;

            // A null corpse leaves isShowTips true, and the next UpdateTips then hides the tips.
            if (die_transform == null)
            {
                return;
            }
            Vector3 localPos = die_transform.localPosition;
            // The marker is raised 1.5 units to sit above the corpse.
            localPos.y += 1.5f;

            Vector3 screen_pos = Camera.main.WorldToScreenPoint(localPos);
            Vector3 pos_2 = ui_camera.ScreenToWorldPoint(screen_pos);

            saving_ui.transform.localPosition = farPos;
            tips_ui.transform.position = pos_2;
        }

        // 更新顯示提示
        private void UpdateTips()
        {
            // 如果屍體不見就返回
            if (die_transform == null)
            {
                HideTips();
                return;
            }

            Vector3 localPos = die_transform.localPosition;
            localPos.y += 1.5f;

            Vector3 screen_pos = Camera.main.WorldToScreenPoint(localPos);
            Vector3 pos_2 = ui_camera.ScreenToWorldPoint(screen_pos);

            tips_ui.transform.position = pos_2;

            tips_timer += Time.deltaTime;

            Vector3 pos = Vector3.zero;

            // This gives one full bob every 0.4 seconds with an amplitude of 5 units.
            float oscillationOffset = Mathf.Sin(tips_timer / 0.2f * Mathf.PI) * 5f ;

            pos.y += oscillationOffset;

            tipsArrow.transform.localPosition = pos;
        }

        // 隱藏提示
        public void HideTips()
        {
            tips_ui.transform.position = farPos;
            isShowTips = false;
        }

        // 更新位置
        private void UpdatePos()
        {
            if (saver == null)
            {
                return;
            }
            // rate grows from 0 to 1 over revive_time. At 2.5 seconds rate is 0.5, so the arrow x
            // is -95 + 91 = -4.
            revive_timer += Time.deltaTime;

            float rate = revive_timer / revive_time;

            Vector3 pos = arrow_startPos;
            pos.x += rate * progress_length;


            // 狀態箭頭上下晃動
            float oscillationOffset = Mathf.Sin(revive_timer / 0.2f * Mathf.PI) * 5f;

            pos.y += oscillationOffset;

            stateArrow.transform.localPosition = pos;

            // 判斷是不是結束
            if (rate >= 1)
            {
                // 復活結束
                saver.SaveOver();

                // When the bar completes, the effect is turned off and the bar is hidden.
                saver.another_dying_hero.ShowReviveEffect(false);
                HideRevive();
            }
            // 還沒結束
            else
            {
                // 是不是在進入復活驗證範圍
                if (rate >= active_range.y)
                {
                    // Past the window's end the effect is switched off once. The flag stops this
                    // from repeating every frame.
                    if (isShowEffect)
                    {
                        isShowEffect = false;
                        saver.another_dying_hero.ShowReviveEffect(false);
                    }
                }
                // 是不是在效果範圍之內
                else
                {
                    // The effect is switched on once, when rate first enters the window.
                    if (!isShowEffect && rate >= active_range.x)
                    {
                        isShowEffect = true;
                        saver.another_dying_hero.ShowReviveEffect(true);
                    }
                }
            }
        }

        // 隱藏復活條
        public void HideRevive()
        {
            isUsing = false;
            transform.localPosition = farPos;
            // ShowTips below sets the object active again, so tips follow the corpse if one is
            // still set.
            gameObject.SetActive(false);

            ShowTips(die_transform);
        }

        // 復活結束
        public void ReviveOver()
        {
            Init();

            isShowTips = false;
            isUsing = false;
            // Both UIs are parked off-screen, but the object itself stays active.
            saving_ui.transform.localPosition = farPos;
            tips_ui.transform.localPosition = farPos;
            saver = null;
            die_transform = null;
        }

        // 取得復活結果
        public float GetReveiveResult()
        {
            float rate = revive_timer / revive_time;
            // Outside the window the result is 0. With window 0.55 to 0.95 and rate 0.75,
            // halfRange is 0.2 and sin(0.5π) = 1, giving 0.5. The result falls to 0 at either
            // edge, because the window is 0.4 wide.
            if (rate >= active_range.x && rate <= active_range.y)
            {
                float halfRange = rate - active_range.x;
                float result = Mathf.Sin(halfRange / 0.4f * Mathf.PI) * revive_max_hp_percent;
                return (result);
            }
            return (0);
        }
    }
}
