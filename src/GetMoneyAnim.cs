/*
 * A UI coin that first rises from the owner's body to an offset point over 0.4 seconds, then spins
 * for 0.5 seconds there. After that it spawns value flying coins 0.1 seconds apart and destroys
 * itself. The timer is shared by both phases and is reset at each switch. SetImage must run before
 * the first Update, because Update reads owner. Each frame the world point is projected through
 * the main camera and back through the UI camera, so the coin stays over a moving character.
 */
using System.Collections;
using UnityEngine;

namespace Solvenex
{
    public class GetMoneyAnim : MonoBehaviour
    {
        float timer = 0;//飞行的时间
        bool isRotate = false;//是否继续旋转

        private UIMgr uiMgr;

        public GameObject flyCoinPrefab;

        Hero owner;

        bool move_to_head = true;//移动到人物头顶
        Vector3 move_to_head_offset_pos = new Vector3(0.7f, 0.9f, 0);//相对人物移动距离为（0.7,0.9）
        float move_to_head_time = 0.4f;//持续时间

        float rotate_speed = 360f;//旋转的速度
        float rotate_time = 0.5f;//旋转的时间

        int value = 1;//默认的铜钱数目

        private void Start()
        {
            this.uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
        }

        private void Update()
        {
            if (move_to_head)//移动到人物头顶
            {
                timer += Time.deltaTime;
                if (timer >= move_to_head_time)
                {
                    timer = 0;
                    move_to_head = false;
                    isRotate = true;
                    return;
                }
                // Sine easing starts fast and slows down. At 0.2 s the factor is sin(pi/4), about
                // 0.707, giving an offset of about (0.49, 0.64).
                float offset_x = move_to_head_offset_pos.x * Mathf.Sin((timer / move_to_head_time) * Mathf.PI * 0.5f);
                float offset_y = move_to_head_offset_pos.y * Mathf.Sin((timer / move_to_head_time) * Mathf.PI * 0.5f);

                //基于人物模型位置加上偏移量
                Vector3 world_pos = owner.transform.FindChild("noumenon/body").position + new Vector3(offset_x, offset_y, 0);
                //转化为屏幕坐标
                Vector3 screen_pos = Camera.main.WorldToScreenPoint(world_pos);
                //转化为UI位置
                Vector3 ui_pos = uiMgr.uiCamera.ScreenToWorldPoint(screen_pos);

                // Recomputed from the body's current position each frame rather than stored.
                transform.position = ui_pos;
            }
            else if (isRotate)
            {
                timer += Time.deltaTime;
                if (timer >= rotate_time)
                {
                    timer = 0;
                    isRotate = false;
                    StartCoroutine(BornFlyCoin());
                    return;
                }

                // The angle eases from 0 to 360 degrees. At 0.25 s it is about 360 * 0.707, or
                // roughly 255 degrees.
                float power_y = rotate_speed * Mathf.Sin((timer / rotate_time) * Mathf.PI * 0.5f);
                transform.localRotation = Quaternion.Euler(0, power_y, 0);

                //基于人物模型位置加上偏移量
                Vector3 world_pos = owner.transform.FindChild("noumenon/body").position + move_to_head_offset_pos;
                //转化为屏幕坐标
                Vector3 screen_pos = Camera.main.WorldToScreenPoint(world_pos);
                //转化为UI位置
                Vector3 ui_pos = uiMgr.uiCamera.ScreenToWorldPoint(screen_pos);

                transform.position = ui_pos;
            }
        }

        /// <summary>
        /// Sets how many flying coins to spawn and whose body to follow and whose bag to credit.
        /// </summary>
        public void SetImage(int value, Hero owner)
        {
            this.value = value;
            this.owner = owner;
        }

        IEnumerator BornFlyCoin()
        {
            int index = 0;
            // Each clone joins the same parent as the first sibling at this coin's local position.
            // The object destroys itself right after spawning the last clone. With value 3, coins
            // appear at 0, 0.1 and 0.2 s. With value 0 or less, no coin spawns and the loop ends
            // without destroying the object.
            while (index < value)
            {
                GameObject temp = GameObject.Instantiate(flyCoinPrefab);
                temp.transform.SetParent(transform.parent);
                temp.transform.SetAsFirstSibling();
                temp.transform.localScale = Vector3.one;
                temp.transform.localPosition = transform.localPosition;
                // The owner is set right after instantiation. GetMoneyFlyAnim.Start then reads it
                // when it runs later.
                temp.GetComponent<GetMoneyFlyAnim>().owner = owner;
                if (index == value - 1)
                {
                    Destroy(gameObject);
                    break;
                }

                yield return new WaitForSeconds(0.1f);

                index++;
            }
        }
    }
}
