/*
 * A normal arrow that, on its first attack hit, spawns one crystal explosion half a unit ahead of
 * itself. The explosion faces the same way as the arrow and gets a scaled copy of the arrow's
 * damage and its tag. Each frame, while the base layer is in the fall state, it also calls
 * NormalFlying.
 */
using UnityEngine;

namespace Solvenex
{
    //水晶箭
    public class Anim_CrystalArrow : Anim_NormalArrow
    {
        public GameObject crystal_explosion_prefab;     //水晶爆炸prefab
        public float explosion_damage_factor;           //爆炸伤害因数

        /// <summary>
        /// Set on the first hit so later hits return early, after the base hit handling has already
        /// run again.
        /// </summary>
        private bool isCrystalExplode = false;              //水晶是否已经爆炸

        protected override void Start()
        {
            base.Start();
        }

        protected override void Update()
        {
            base.Update();

            if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.fall"))
            {
                NormalFlying();
            }
        }

        protected override void attackCollided()
        {
            base.attackCollided();

            //发生水晶爆炸
            if (isCrystalExplode)
            {
                return;
            }

            isCrystalExplode = true;

            GameObject kaboom = GameObject.Instantiate(crystal_explosion_prefab) as GameObject;
            kaboom.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;

            //水晶爆炸的方向
            var tran_pos = transform.position;
            // getDir() multiplies the offset, so with direction -1 the explosion sits 0.5 to the
            // left of the arrow.
            tran_pos.x += 0.5f * m_ent.getDir();
            kaboom.transform.position = tran_pos;
            //使水晶爆炸的方向和箭朝向一致
            kaboom.GetComponent<Entity>().changeDir(m_ent.getDir());

            //接受伤害于箭同为玩家所发
            var arrow_atkobj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            var kaboom_atkobj = kaboom.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            // The result is truncated to int: damage 10 with factor 1.5 gives 15, and with factor
            // 0.25 gives 2.
            kaboom_atkobj.damage = (int)(arrow_atkobj.damage * explosion_damage_factor);
            kaboom_atkobj.tag = arrow_atkobj.tag;
        }
    }
}
