/*
 * Base behaviour for a projectile that moves by directly setting its local position. Start caches
 * child transforms and the Entity, mirrors the flight direction to the facing, lifts the noumenon
 * to fly_height and plays a cast sound. Subclasses then move it with NormalFlying or
 * FollowingFlying from their Update. SetFlyDir, fly_Dist, seed and the Msg handlers are meant to
 * be fed before Start runs. The Msg handlers arrive by BroadcastMessage and resolve network ids to
 * local objects through ClientScene, and collideWall and attackCollided only raise isHit.
 */
using UnityEngine;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex
{
    public class FlyingObj : MonoBehaviour
    {
        //施法音效
        public string cast_audio_name;

        protected bool isFollowing = false;

        //飞行高度
        [System.NonSerialized]
        public float fly_height = 0;

        protected DDSystem ddSystem;

        //飞行目标
        protected Transform attack_target = null;

        //飞行目的坐标
        protected Vector3 attack_pos;

        protected Transform noumenon;
        protected Transform shadow;
        protected Animator animator;

        protected Entity m_ent;

        //飞行速度向量
        protected Vector3 speed_vec;
 
        //记录初始出生点
        protected Vector3 startPos;
        //飞行顺利命中的标志位
        protected bool isHit = false;

        //拥有者
        [System.NonSerialized]
        public GameObject owner;

        //随机因子
        [System.NonSerialized]
        public int seed = -1;

        //飞行距离
        public float fly_Dist = 5f;

        //飞行速度
        public float speed = 9f;

        //y方向的加速度
        public float y_a = 3;

        //飞行物体在跟踪状态下y方向上的最大偏移角度
        public float follow_max_angle = 30;

        //飞行方向向量
        protected Vector3 flyDir = new Vector3(1, 0, 0);



        protected virtual void Start()
        {
            // -1 means no seed was given. Setting Random.seed reseeds Unity's global generator, so
            // every random call made after this, in any script, follows from the shared seed.
            if (seed != -1)
            {
                UnityEngine.Random.seed = seed;
            }

            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();

            animator = GetComponent<Animator>();
            noumenon = transform.FindChild("noumenon");
            shadow = transform.FindChild("shadow");

            m_ent = GetComponent<Entity>();

            // Only the y part comes from flyDir. For example, speed 9 and SetFlyDir(12.5) give
            // flyDir.y of about 0.216, so speed_vec is about (9 * dir, 1.95). This runs before
            // flyDir.x is mirrored below.
            speed_vec = (Vector3)new Vector2(speed * m_ent.getDir(), speed * flyDir.y);

            //根据生物方向，修正飞行向量方向
            flyDir.x *= m_ent.getDir();

            // Local position before any movement, kept for subclasses that measure how far the
            // object has gone.
            startPos = transform.localPosition;
            
            //根据飞行高度修正释放点
            if (fly_height != 0)
            {
                // Lifts only the noumenon child, leaving the root and the shadow at their original
                // height.
                Vector3 tempPos = noumenon.localPosition;
                tempPos.y = fly_height;
                noumenon.localPosition = tempPos;
            }

            //根据飞行技能播发施法音效
            if (cast_audio_name != string.Empty)
            {
                // Plays the sound once, when the object starts.
                ddSystem.audioMgr.playSoundEffect(cast_audio_name, false, false, true);
            }
        }

        protected virtual void Update()
        {

        }

        //通用飞行函数，直线飞行
        protected virtual void NormalFlying()
        {
            // Moves along the unit vector flyDir at speed units per second in local x and y,
            // ignoring z. For example, speed 9 at 60 fps moves about 0.15 units per frame.
            Vector3 offsetPos = speed * Time.deltaTime * flyDir;
            Vector3 curPos = transform.localPosition;
            curPos.x += offsetPos.x;
            curPos.y += offsetPos.y;
            transform.localPosition = curPos;
        }

        //飞行物体追踪飞行方式
        protected virtual void FollowingFlying()
        {
            Vector3 tempPos;
            
            // Folds the heading into 0 to 90 degrees from horizontal. Steering happens only while
            // that angle is below follow_max_angle and the target is ahead in the facing
            // direction; otherwise the object keeps its current heading.
            float attack_angel = Mathf.Atan2(speed_vec.y, speed_vec.x) * 180 / Mathf.PI;
            attack_angel = Mathf.Abs(attack_angel);
            if (attack_angel > 90)
            {
                attack_angel = 180 - attack_angel;
            }
            if (attack_target != null && attack_angel < follow_max_angle)
            {
                Vector3 offsetPos = attack_target.position - transform.position;
                if (offsetPos.x * m_ent.getDir() > 0)
                {
                    float target_angle = Mathf.Atan2(offsetPos.y, offsetPos.x) * 180 / Mathf.PI;
                    float speed_angle = Mathf.Atan2(speed_vec.y, speed_vec.x) * 180 / Mathf.PI;
                    //进行跟踪
                    if (Mathf.Abs(target_angle - speed_angle) > 5)
                    {
                        // For a target on the right half-plane the angles are compared directly.
                        // Otherwise both angles are moved to the 0 to 360 range, so the jump at
                        // plus or minus 180 degrees does not reverse the turn. Differences within
                        // 5 degrees are ignored.
                        if (target_angle > -90 && target_angle < 90)
                        {
                            if (target_angle > speed_angle)
                            {
                                speed_vec.y += y_a * Time.deltaTime;
                            }
                            else
                            {
                                speed_vec.y -= y_a * Time.deltaTime;
                            }
                            // After y is nudged by y_a per second, the vector is rescaled to
                            // speed, so steering changes the direction but never the speed.
                            speed_vec = speed_vec.normalized * speed;
                        }
                        else
                        {
                            if (target_angle < 0)
                            {
                                target_angle += 360;
                            }
                            if (speed_angle < 0)
                            {
                                speed_angle += 360;
                            }
                            if (target_angle < speed_angle)
                            {
                                speed_vec.y += y_a * Time.deltaTime;
                            }
                            else
                            {
                                speed_vec.y -= y_a * Time.deltaTime;
                            }
                            speed_vec = speed_vec.normalized * speed;
                        }
                    }

                }
            }

            // The move happens every frame, whether or not the object steered.
            tempPos = transform.localPosition;
            tempPos += speed_vec * Time.deltaTime;
            transform.localPosition = tempPos;
        }
        //设置飞行方向
        public virtual void SetFlyDir(float angle)
        {
            // The angle is in degrees, and x is always positive. For example, 45 gives about
            // (0.707, 0.707). Facing is applied only in Start, so a call made after Start is not
            // mirrored.
            Vector3 temp = new Vector3(1, Mathf.Tan(angle / 180 * Mathf.PI), 0);
            flyDir = temp.normalized;

        }

        //当飞行技能碰到墙时调用
        protected virtual  void collideWall(DIR collide_dir)
        {
            isHit = true;
        }
        //当断技能攻击到碰撞体时调用
        protected virtual void attackCollided()
        {
            isHit = true;
        }

        protected virtual void MsgSetupAttackTarget(NetworkInstanceId netId)
        {
            // If the id is not known locally, the previous target is kept.
            GameObject targetObj = ClientScene.FindLocalObject(netId);
            if (null != targetObj)
            {
                attack_target = targetObj.transform;
            }
        }

        protected virtual void MsgSetupAttackPos(Vector3 pos)
        {
            attack_pos = pos;
        }

        //判断飞行物体是否采用跟踪算法
        protected virtual void MsgIsFollowing(bool isFollowing)
        {
            this.isFollowing = isFollowing;
        }


        protected virtual void ExtraObjGenerator(Transform generator)
        {
            //如果是额外飞行物体生成器，处理生成器动作
        }


        void MsgSetupOwner(NetworkInstanceId owner_id)
        {
            // Becomes null if the owner's id is not found on this peer.
            owner = ClientScene.FindLocalObject(owner_id);
        }
    }
}
