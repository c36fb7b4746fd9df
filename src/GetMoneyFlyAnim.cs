/*
 * Flies one coin from its start position to the owner's money counter over 0.5 seconds, spinning
 * and shrinking on the way. When it arrives it adds 1 to the owner's bag money and destroys
 * itself. The horizontal move uses plain sine easing. The vertical move uses a per-coin random
 * ratio, so coins follow different paths. owner must be set before Start runs.
 */
using UnityEngine;

namespace Solvenex
{
    public class GetMoneyFlyAnim : MonoBehaviour
    {
        float timer = 0;//飞行的时间
        Vector3 move_to_money_offset_pos;//相对铜钱的偏移量(UI部分，计算都会当做2d来计算)
        Vector3 move_to_money_pos = new Vector3(-760, 359, 0);//铜钱在UI层面得位置
        float move_to_money_time = 0.5f;//飞到铜钱上的时间

        float rotate_speed = 100f;//旋转速度
        float rotate_time = 0.5f; //旋转的时间

        float scale_offset = 0.4f;//缩小的偏移
        float scale_time = 0.5f;//持续的时间

        Vector3 start_pos;//起始位置
        float chara_status_size = 450;
        float ratio;
        bool move = false;

        DDSystem ddSystem;

        [System.NonSerialized]
        public Hero owner;

        private void Start()
        {
            this.ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            start_pos = transform.localPosition;
            move_to_money_offset_pos = move_to_money_pos - start_pos;
            // Each player's counter is shifted 450 UI units along x. PlayerIndex 2 moves the
            // target 900 units right.
            move_to_money_offset_pos.x += owner.PlayerIndex * chara_status_size;
            ratio = Random.Range(0.8f, 1.5f);
        }

        private void Update()
        {
            timer += Time.deltaTime;
            if (timer >= move_to_money_time)
            {
                timer = move_to_money_time;
                EndAnim();
                return;
            }

            float ex_ratio = 0;
            // If ratio is above 1, vertical progress runs ahead of time and is clamped at 1. With
            // 1.5 the coin reaches the target height at two thirds of the flight, about 0.33 s. If
            // ratio is below 1, progress lags for the first 80% of the flight and then switches to
            // the plain fraction.
            if (timer <= 0.8f * move_to_money_time || ratio > 1)
            {
                ex_ratio = (timer / move_to_money_time) * ratio;
            }
            else if (ratio < 1f)
            {
                ex_ratio = (timer / move_to_money_time);
            }
            if (ex_ratio >= 1)
            {
                ex_ratio = 1;
            }

            float offset_x = move_to_money_offset_pos.x * Mathf.Sin((timer / move_to_money_time) * Mathf.PI * 0.5f);
            float offset_y = move_to_money_offset_pos.y * Mathf.Sin((ex_ratio) * Mathf.PI * 0.5f);

            //先旋转再移动
            if (timer <= rotate_time)
            {
                // Adds degrees on every frame instead of per second. The step starts at 100 and
                // falls to 0 along a cosine by 0.5 s.
                float power_y = rotate_speed * Mathf.Cos((timer / rotate_time) * Mathf.PI * 0.5f);
                transform.Rotate(0, power_y, 0);
            }
            if (timer <= scale_time)
            {
                // The scale shrinks from 1 to 0.6 along a sine over 0.5 s.
                float value = -scale_offset * Mathf.Sin((timer / scale_time) * Mathf.PI * 0.5f);
                transform.localScale = new Vector3(1 + value, 1 + value, 1);
            }

            Vector3 offset_pos = new Vector3(offset_x, offset_y, 0);
            transform.localPosition = start_pos + offset_pos;
        }

        private void EndAnim()
        {
            BagSystem bs = ddSystem.bagMgr.GetBagSystem(owner.name);
            // Each flying coin credits exactly 1, so the value given to GetMoneyAnim sets how many
            // times money is added.
            bs.SetMoney(1, true);
            Destroy(gameObject);
        }
    }
}
