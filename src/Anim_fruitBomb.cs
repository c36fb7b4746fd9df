/*
 * Fruit bomb that travels in a straight line toward a target point while its noumenon follows a
 * sine-shaped arc. The arc starts at start_height and reaches zero at the target, where it
 * explodes. The target comes from the generator's attack target when ExtraObjGenerator finds one;
 * otherwise Start picks one. Start sizes the arc, and Update moves the bomb and sets the height
 * from the remaining distance.
 */
using UnityEngine;
//===========================================================
//<T>爆炸果实专用。</T>
//===========================================================
namespace Solvenex
{
    public class Anim_fruitBomb : FlyingObj
    {
        public float start_height=2.65f;//初始高度
        private float fly_height_factor=0.2f;
        private float move_speed=5;
        [System.NonSerialized]
        public Vector3 target_pos;

        float start_dist;
        bool isBombed = false;
        float A, K;
        //抛物线函数参数
        bool isInit = false;
        //===========================================================
        //<T>初始化。</T>
        //===========================================================
        override protected void Start()
        {
            base.Start();

            // isInit is set only when ExtraObjGenerator found a target before Start. Otherwise
            // Start uses MyAI.getRandomTransformDiscovered on the hero layer with 30, or aims 8
            // units ahead.
            if (!isInit)
            {
                Transform tf = MyAI.getRandomTransformDiscovered(ddSystem.stageCtrl.cur_stage.hero_layer, transform, 30);
                if (tf != null) target_pos = tf.position;
                else
                {
                    target_pos = base.transform.position + new Vector3(8 * m_ent.getDir(), 0, 0);
                }
            }

            startPos = transform.position;
            target_pos.y = target_pos.y - 0.15f;
            start_dist = MyMath.Distance(startPos, target_pos);
            Vector3 pn = noumenon.localPosition;
            pn.y = start_height;
            noumenon.localPosition = pn;

            // Height is A·sin(π(K+s)/(K+D)) for distance traveled s and total distance D. K is
            // chosen so that (K+0)/(K+D) equals s0, giving height start_height at launch and 0 at
            // the target. For example, D=10 gives A=4.65, s0≈0.193, K≈2.39, and a peak of 4.65
            // after about 3.8 units.
            A = start_dist * fly_height_factor + start_height;
            float s0 = Mathf.Asin(start_height / A) / Mathf.PI;
            K = s0 * start_dist / (1 - s0);

            //太近飞行时降速
            if (start_dist<5)
            {
                // Under 5 units the speed falls in proportion: distance 2 gives 5 − 5·3/5 = 2.
                move_speed -= move_speed * (5 - start_dist) / 5;
            }
        }
        //===========================================================
        //<T>更新。</T>
        //===========================================================
        override protected void Update()
        {
            base.Update();
            if (!isBombed)
            {
                Vector3 delta = target_pos - transform.position;
                delta = delta.normalized * move_speed * Time.deltaTime;
                transform.position = transform.position + delta;

                float dist = MyMath.Distance(target_pos, transform.position);
                float height = A * Mathf.Sin(Mathf.PI * ((K + start_dist - dist) / (K + start_dist)));
                Vector3 pn = noumenon.localPosition;
                pn.y = height;
                noumenon.localPosition = pn;

                // isBombed stops all further movement once the bomb is within 0.1 of the target.
                if (dist < 0.1f)
                {
                    animator.CrossFade("explode", 0.1f);
                    isBombed = true;
                }
            }
        }
        //===========================================================
        //<T>得到发射者的位置（发射者要一直存在）</T>
        //===========================================================
        override protected void ExtraObjGenerator(Transform generator)
        {
            base.ExtraObjGenerator(generator);
            if (generator == null) { Debug.Log("fruitBomb obj generator is null"); return; }
            //发射果实的发射口是果实的父节点，所以从父节点中获得发射者
            MonsterAI obj = generator.GetComponent<MonsterAI>();
            if (obj!=null)
            {
                // A MonsterAI attack target on the generator overrides the random choice in Start.
                Transform tf = obj.getAttackTarget();
                if (tf != null)
                {
                    target_pos = tf.position;
                    isInit = true;
                }
            }
        }
    }
}
