/*
 * A mortar shell that moves toward a target point while its visible body follows a sine-shaped
 * arc, then plays explode and an SE_Boom effect on arrival. The target comes from the spawning
 * mortar through ExtraObjGenerator if that runs before Start. Otherwise Start picks a random
 * discovered hero. Start also sizes the arc and the speed from the starting distance and places
 * one warning marker at the target, which OnDestroy removes.
 */
using UnityEngine;
using System;

namespace Solvenex
{
    //迫击炮弹
    public class Anim_MortarBomb : FlyingObj
    {
        [NonSerialized]public Vector3 target_pos;       //目标位置
        private float start_dist;                       //起始离目标的距离
        private bool isBombed = false;                  //是否已经引爆

        //抛物线计算需要的数据数据
        private float A, K;

        public float start_height = 1.33f;              //箭支出当起始高度
        private float fly_height_factor = 0.2f;         //箭支飞行高度因子
        private float move_speed = 5;                   //移动速度

        public GameObject bomb_warning_prefab;          //警告prefab

        private bool isInit = false;                    //目标点是否已经初始化
        private GameObject bomb_warning_obj;            //警告对象

        protected override void Start()
        {
            base.Start();

            // Without a target from the generator, the shell asks MyAI for a hero in the hero
            // layer. If none is found, the object is destroyed.
            if (!isInit)
            {
                var target = MyAI.getRandomTransformDiscovered(ddSystem.stageCtrl.cur_stage.hero_layer, transform, 30);
                if(target != null)
                {
                    target_pos = target.position;
                }
                else
                {
                    Debug.LogWarning("mortar bomb can't find target");
                    // Destroy takes effect at the end of the frame, so the rest of Start still
                    // runs with the default target_pos.
                    Destroy(gameObject);
                }
            }
            // Lowered by 0.15 in every case, including when the mortar supplied the target.
            target_pos.y -= 0.15f;

            start_dist = MyMath.Distance(startPos, target_pos);

            var tmp_pos = noumenon.localPosition;
            tmp_pos.y = start_height;
            noumenon.localPosition = tmp_pos;

            // A is the peak height: a start distance of 10 with factor 0.2 and start height 1.33
            // gives A = 3.33.
            A = start_dist * fly_height_factor + start_height;
            //计算K值
            var O = Mathf.Asin(start_height / A) / Mathf.PI;
            // K shifts the sine so the arc begins at start_height. With A = 3.33 and d = 10: O =
            // asin(1.33 / 3.33) / π ≈ 0.131, so K ≈ 1.51, and at x = d the formula gives 3.33 ·
            // sin(π · 1.51 / 11.51) ≈ 1.33.
            K = (O * start_dist) / (1 - O);

            if (start_dist < 5)
            {
                // Shots shorter than 5 slow down in proportion: a start distance of 2 gives 5 - 5
                // · 3 / 5 = 2. At 5 or more, the speed stays 5.
                move_speed -= (move_speed * (5 - start_dist)) / 5;
            }

            //警告弹道生成
            bornBombWarning(target_pos);
        }

        protected override void Update()
        {
            base.Update();


            if (!isBombed)
            {
                //向目标进发
                var tmp_pos = target_pos - transform.localPosition;
                tmp_pos = tmp_pos.normalized * move_speed * Time.deltaTime;
                transform.localPosition += tmp_pos;


                //计算当前点高度，依据抛物线Y = A * sin( π * (K + d - x) / (K + d))
                var x = MyMath.Distance(target_pos, transform.localPosition);
                // x is the remaining distance: the height is start_height at x = d, peaks at A
                // halfway through the argument, and reaches 0 at x = 0.
                var y = A * Mathf.Sin(Mathf.PI * ((K + start_dist - x) / (K + start_dist)));

                tmp_pos = noumenon.localPosition;
                tmp_pos.y = y;
                noumenon.localPosition = tmp_pos;

                //引爆
                if (x < 0.1f)
                {
                    // Within 0.1 of the target, the shell explodes once, hides the warning marker,
                    // and places the boom effect 0.1 below itself.
                    animator.CrossFade("explode", 0.1f);
                    isBombed = true;

                    if (null != bomb_warning_obj)
                        bomb_warning_obj.SetActive(false);

                    var explosions = ddSystem.effectsMgr.getEffectByName("SE_Boom");
                    Vector3 explosion_pos = transform.position;
                    explosion_pos.y -= 0.1f;
                    explosions.transform.position = explosion_pos;
                }
            }
        }

        protected override void ExtraObjGenerator(Transform generator)
        {
            base.ExtraObjGenerator(generator);

            if (generator == null)
            {
                Debug.Log("mortarBomb obj generator is null");
                return;
            }
            // The generator must carry a Mortar component. Setting isInit makes Start skip the
            // random target search.
            target_pos = generator.GetComponent<Mortar>().attack_target;
            isInit = true;
        }

        public void bornBombWarning(Vector3 pos)
        {
            //只存在一个警告区域的原因
            if (bomb_warning_obj != null)
                return;

            // The marker is parented to the stage's temporary layer, outside the shell's own
            // hierarchy, so OnDestroy removes it explicitly.
            bomb_warning_obj = GameObject.Instantiate(bomb_warning_prefab) as GameObject;
            bomb_warning_obj.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            bomb_warning_obj.transform.localPosition = pos;
            bomb_warning_obj.GetComponent<Animator>().Play("default", 0, 0);
        }
        void OnDestroy()
        {
            if (bomb_warning_obj != null)
            {
                UnityEngine.Object.Destroy(bomb_warning_obj);
            }
        }
    }
}
