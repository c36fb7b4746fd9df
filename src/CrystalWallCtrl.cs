/*
 * Raises a wall of crystal effects ahead of the object, one at a time. On the server, Start fixes
 * the damage and builds a queue of spawn points fanned out in front. Update counts down a
 * randomized timer and takes one point per tick into RpcCastCrystal. That method fetches a crystal
 * effect by the prefab's name, places and faces it, and stamps it with this object's damage tag
 * and damage. Once the queue is empty, casting stops and the destroy timer is set.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex
{
    public class CrystalWallCtrl : ExtraObjInNet
    {
        public GameObject crystal_prefab;
        public int crystal_num;
        public int area_angle_half;
        public float area_min_dist;
        public float area_max_dist;
        public float crystal_min_interval;

        public float cast_interval;
        public float atk_damage_factor;


        private float cast_timer;

        private bool isOver;

        private int atk_damage;

        /// <summary>
        /// Spawn points in cast order. The list is built only on the server, so clients leave it
        /// null, and Update's casting code returns before it is touched there.
        /// </summary>
        private List<Vector3> crystal_pos_list;

        protected override void Start()
        {
            base.Start();
            this.cast_timer = 0.05f;

            if (this.owner_net!=null)
            {
                Hero hero = this.owner_net.GetComponent<Hero>();
                if (hero!=null)
                {
                    // The result is truncated to int: attack 40 with factor 1.5 gives 60. An owner
                    // without a Hero component leaves atk_damage at 0.
                    this.atk_damage = (int)(hero.propertiesInspector.attack * this.atk_damage_factor);
                }
            }
            else
            {
                // With no owner, a base attack of 30 is used, so a factor of 1.5 gives 45.
                this.atk_damage=(int)(30*this.atk_damage_factor);

            }


            if(this.isServer)
                this.setupCrystalPosList();
        }

        protected override void Update()
        {
            base.Update();

            if (!this.isServer)
                return;

            if (this.isOver)
                return;


            this.cast_timer -= Time.deltaTime;

            if (this.cast_timer<0)
            {
                // Each next delay is 80% to 120% of cast_interval; with 0.5 that is 0.4 to 0.6
                // seconds.
                this.cast_timer = Random.Range(0.8f, 1.2f) * this.cast_interval;

                // Points leave from the front of the list, so the first crystal is always the one
                // straight ahead at area_min_dist.
                Vector3 cast_pos = this.crystal_pos_list[0];
                this.crystal_pos_list.RemoveAt(0);

                this.RpcCastCrystal(cast_pos);

                if (this.crystal_pos_list.Count==0)
                {
                    this.isOver = true;
                    
                    this.destroy_timer = 1.0f;
                }


            }


        }


        private void RpcCastCrystal(Vector3 cast_pos)
        {
            GameObject obj = this.ddSystem.effectsMgr.getEffectByName(this.crystal_prefab.name);

            obj.transform.position = cast_pos;

            Entity entity = obj.GetComponent<Entity>();
            entity.changeDir(this.getDir());


            DamageInfo d_info = obj.transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            d_info.tag = this.damageInfo.tag;
            d_info.damage = this.atk_damage;
        }

        private void setupCrystalPosList()
        {
            this.crystal_pos_list = new List<Vector3>();

            int ground_dir = this.getDir();


            Vector3 center_pos = this.transform.position;
            center_pos.y -= 0.05f;

            Vector3 first_pos = center_pos ;
            first_pos.x += ground_dir*this.area_min_dist;

            this.crystal_pos_list.Add(first_pos);



            int failure_num = 0;
            int height_dir = 1;

            // The first candidate goes above or below the center line at random. Each accepted
            // point flips the side, so the wall zigzags.
            if (Random.Range(0, 2) == 0)
                height_dir = -1;

            do
            {
                float dist = Random.Range(this.area_min_dist, this.area_max_dist);

                float angle = Random.Range(0, this.area_angle_half);

                Vector3 pos = center_pos;

                pos.x += ground_dir*dist * Mathf.Cos(angle * Mathf.Deg2Rad);
                pos.y += height_dir * dist * Mathf.Sin(angle * Mathf.Deg2Rad);


                bool cast_sucess = true;


                if (pos.y > this.ddSystem.stageCtrl.cur_stage.up_ground_y+0.5f)
                {
                    cast_sucess = false;
                }
                else
                {
                    for (int i = 0; i < this.crystal_pos_list.Count; i++)
                    {
                        if (MyMath.Distance(pos, this.crystal_pos_list[i]) < this.crystal_min_interval)
                        {
                            cast_sucess = false;
                            break;
                        }
                    }
                }



                if (cast_sucess)
                {
                    height_dir *= -1;
                    this.crystal_pos_list.Add(pos);

                    if (this.crystal_pos_list.Count >= this.crystal_num)
                    {
                        break;
                    }
                }



                // This counts every pass, accepted or not, so at most 51 candidates are tried. If
                // all fail, the wall has only the first crystal. With crystal_num 1 there are
                // still two crystals, because the count is checked only after a point is added.
                failure_num++;

                if (failure_num > 50)
                    break;



            } while (true);
        }


    }



}
