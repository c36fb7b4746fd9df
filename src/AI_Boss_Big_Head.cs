/*
 * Drives a boss on the server only. It waits in a Ready state until any hero comes within 12 units
 * horizontally, then switches to Battle. In Battle, three independent countdowns run each frame:
 * one spawns a networked bramble near a hero, one spawns a plant shooter on a free anchor, and one
 * starts the boss's attack animation. The bullet burst itself begins only when EvtBornBullet runs
 * on the server, which rolls each bullet's direction and speed and sends them by RPC so every
 * client builds the bullet locally. Once the Monster is no longer alive, the AI stops for good.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class AI_Boss_Big_Head : BossAI
    {
        public Transform born_PlantShooter_pos1;
        public Transform born_PlantShooter_pos2;
        public Transform born_PlantShooter_pos3;
        public Transform born_PlantShooter_pos4;
        public GameObject BrambleAttacker_prefab;
        public GameObject PlantShooter_prefab;
        public GameObject PlantMine_prefab;
        public GameObject boss_bullet_prefab;

        private Monster monster;
        private MonsterAnim monsterAnim;
        private DDSystem ddSystem;

        private bool isStart;
        private bool isBossDied;

        /// <summary>
        /// Ready is the enum default, so the boss starts there; the Ready-to-Battle switch is the
        /// only state change made in Update.
        /// </summary>
        enum BigHeadState : int
        {
            Ready,
            Battle,
            Angry,
        }

        BigHeadState m_state;

        private List<GameObject> monster_born_list;
        /// <summary>
        /// Scratch list that each shooter attempt clears and refills with the anchors that
        /// currently have no child.
        /// </summary>
        private List<Transform> suit_bornShooterPos_list;

        #region 召唤荆棘参数

        // 召唤荆棘
        private float born_bramble_timer;    // 计时器
        private float born_bramble_interval; // 时间间隔

        #endregion

        #region 召唤弹射者参数

        // 召唤弹射者
        private float born_shooter_timer;    // 计时器
        private float born_shooter_interval; // 时间间隔

        #endregion

        #region 向空气发射飞弹参数

        /// <summary>
        /// All three timers start at their zero default, so the first Battle frame drives each
        /// below zero and fires every action at once.
        /// </summary>
        private float born_bullet_timer;    // 计时器
        private float born_bullet_interval; // 时间间隔

        #endregion



        void Start()
        {
            monster = GetComponent<Monster>();
            monsterAnim = GetComponent<MonsterAnim>();
            // Looks up the scene object named "system" once; if it is absent, GetComponent is
            // called on null and Start throws.
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            monster_born_list = new List<GameObject>();
            suit_bornShooterPos_list = new List<Transform>();

            // Base intervals in seconds; each reset multiplies by Random.Range(0.8f, 1.2f), so
            // brambles and shooters recur every 8 to 12 s and the attack every 4 to 6 s.
            born_bramble_interval = 10;
            born_shooter_interval = 10;
            born_bullet_interval = 5;
        }

        // Update is called once per frame
        void Update()
        {
            // Only the server runs the AI; clients see its effects through spawned objects and
            // RPCs.
            if (!isServer)
                return;
            if (isBossDied)
                return;
            // Latches isBossDied on the first frame the monster is not alive, so the AI stays
            // stopped even if isAlive changes later.
            if (!monster.isAlive)
            {
                isBossDied = true;
                return; 
            }

            if(m_state==BigHeadState.Ready)
            {
                for(int i = 0;i < ddSystem.heros.Count; ++i)
                {
                    // Only horizontal distance counts: a hero 11 units to either side starts the
                    // battle whatever the height difference.
                    if(Mathf.Abs(ddSystem.heros[i].transform.position.x - transform.position.x) < 12)
                    {
                        m_state = BigHeadState.Battle;
                        break;
                    }
                }
            }
            else if(m_state == BigHeadState.Battle)
			{
                UpdateBornBramble();
                UpdateBornShooter();
                UpdateBornBullet();
            }
            else if(m_state == BigHeadState.Angry)
			{

			}
        }

        #region 召唤荆棘

        void UpdateBornBramble()
        {
            born_bramble_timer -= Time.deltaTime;
            if (born_bramble_timer < 0)
            {
                born_bramble_timer = born_bramble_interval * Random.Range(0.8f, 1.2f);

                // Up to five random points are tried in the fixed box x -15..-7, y -5..-2; a point
                // is accepted as soon as it is closer than 4 to any hero by MyMath.DistanceYHalf.
                Vector3 born_pos = Vector3.zero;
                int find_times = 0;
                while (true)
                {
                    Vector3 test_pos = Vector3.zero;
                    test_pos.x = Random.Range(-15.0f, -7.0f);
                    test_pos.y = Random.Range(-5.0f, -2.0f);

                    bool is_legal = false;
                    for (int i = 0; i < ddSystem.heros.Count; i++)
                    {
                        float dist = MyMath.DistanceYHalf(ddSystem.heros[i].transform.position, test_pos);
                        if (dist < 4.0f)
                        {
                            is_legal = true;
                            break;
                        }
                    }
                    if (is_legal)
                    {
                        born_pos = test_pos;
                        break;
                    }

                    // After five misses the loop stops, born_pos keeps Vector3.zero, and a bramble
                    // is still spawned there this interval.
                    find_times++;
                    if (find_times >= 5)
                    {
                        break;
                    }
                }

                GameObject brambleObj = GameObject.Instantiate(BrambleAttacker_prefab);
                brambleObj.transform.position = born_pos;
                // The object is spawned on the network first, then the "born" animation is played
                // on the server's copy.
                NetworkServer.Spawn(brambleObj);
                brambleObj.GetComponent<Animator>().Play("born");
            }
        }

        #endregion


        #region 召唤弹射者

        void UpdateBornShooter()
        {
            born_shooter_timer -= Time.deltaTime;
            if (born_shooter_timer < 0)
            {
                // An anchor counts as free when it has no child; a new shooter is parented under
                // its anchor, which keeps that anchor taken while the shooter exists.
                suit_bornShooterPos_list.Clear();
                if (born_PlantShooter_pos1.childCount == 0)
                {
                    suit_bornShooterPos_list.Add(born_PlantShooter_pos1);
                }
                if (born_PlantShooter_pos2.childCount == 0)
                {
                    suit_bornShooterPos_list.Add(born_PlantShooter_pos2);
                }
                if (born_PlantShooter_pos3.childCount == 0)
                {
                    suit_bornShooterPos_list.Add(born_PlantShooter_pos3);
                }
                if (born_PlantShooter_pos4.childCount == 0)
                {
                    suit_bornShooterPos_list.Add(born_PlantShooter_pos4);
                }
                // With all four anchors taken the timer is not reset, so it stays negative and the
                // check repeats every frame; a shooter spawns on the first frame an anchor frees
                // up.
                if (suit_bornShooterPos_list.Count > 0)
                {
                    born_shooter_timer = born_shooter_interval * Random.Range(0.8f, 1.2f);

                    // Integer Random.Range excludes the max, so with 3 free anchors the index is
                    // 0, 1 or 2.
                    int random_index = Random.Range(0, suit_bornShooterPos_list.Count);
                    Transform born_pos = suit_bornShooterPos_list[random_index];

                    GameObject shooterObj = GameObject.Instantiate(PlantShooter_prefab);
                    shooterObj.transform.position = born_pos.position;
                    NetworkServer.Spawn(shooterObj);
                    shooterObj.GetComponent<Animator>().Play("born");
                    shooterObj.transform.parent = born_pos;
                }
            }
        }

        #endregion

        #region 撒炸弹

        void UpdateBornBullet()
        {
            born_bullet_timer -= Time.deltaTime;
            if (born_bullet_timer < 0)
            {
                born_bullet_timer = born_bullet_interval * Random.Range(0.8f, 1.2f);
                // This only starts the attack animation; the bullets themselves come from
                // EvtBornBullet.
                monsterAnim.attack0();
            }
        }

        void EvtBornBullet()
        {

            // Clients ignore the call, so each burst is rolled once, on the server.
            if (isServer)
            {
                StartCoroutine(BornBulletProcess());
            }

        }

        IEnumerator BornBulletProcess()
        {
            // The integer range gives 10 to 15 bullets spaced 0.05 s apart, so a burst of 15 takes
            // about 0.75 s.
            int number = Random.Range(10, 16);
            for (int i = 0; i < number; i++)
            {
                // The angle is a whole number of degrees from -30 to 30; negating the cosine aims
                // the spread left, e.g. 30° gives the direction (-0.866, 0.5).
                float angle = (Random.Range(-30, 31)) * Mathf.Deg2Rad;
                Vector2 move_dir = Vector2.zero;
                move_dir.x = -Mathf.Cos(angle);
                move_dir.y = Mathf.Sin(angle);

                float move_speed = Random.Range(5.0f, 8.0f);

                CallRpcBornBullet(move_dir, move_speed);

                yield return new WaitForSeconds(0.05f);
            }
        }

        /// <summary>
        /// Runs on every client: the bullet is created locally rather than through
        /// NetworkServer.Spawn. It is placed 1.5 left of and 0.05 below the boss, parented to the
        /// current stage's temp_objs_layer, and given the server-rolled direction and speed.
        /// </summary>
        [ClientRpc]
        void RpcBornBullet(Vector2 move_dir, float move_speed)
        {
            GameObject bulletObj = GameObject.Instantiate(boss_bullet_prefab);
            Vector3 born_pos = transform.position;
            born_pos.x -= 1.5f;
            born_pos.y -= 0.05f;
            bulletObj.transform.position = born_pos;
            bulletObj.transform.parent = ddSystem.stageCtrl.cur_stage.temp_objs_layer;
            Anim_Throwing_Bullet anim_Throwing_Bullet = bulletObj.GetComponent<Anim_Throwing_Bullet>();
            anim_Throwing_Bullet.move_dir = move_dir;
            anim_Throwing_Bullet.speed = move_speed;
        }

        #endregion

        /// <summary>
        /// RPC id shared by the sender and the registered handler; it is set in the static
        /// constructor.
        /// </summary>
        private static int kRpcRpcBornBullet;

        /// <summary>
        /// Rejects the call when no client is active. Otherwise it reads the Vector2 and then the
        /// float, in the same order CallRpcBornBullet writes them; changing one side alone makes
        /// the handler misread the message.
        /// </summary>
        protected static void InvokeRpcRpcBornBullet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBornBullet called on server.");
                return;
            }
            ((AI_Boss_Big_Head)obj).RpcBornBullet(reader.ReadVector2(), reader.ReadSingle());
        }

        /// <summary>
        /// Server-only sender. It writes two short header values, the packed RPC id, this object's
        /// netId and then the arguments, and sends the message on channel 0 under the name
        /// RpcBornBullet.
        /// </summary>
        public void CallRpcBornBullet(Vector2 move_dir, float move_speed)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcBornBullet called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)AI_Boss_Big_Head.kRpcRpcBornBullet);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(move_dir);
            networkWriter.Write(move_speed);
            base.SendRPCInternal(networkWriter, 0, "RpcBornBullet");
        }

        /// <summary>
        /// Runs once before the type is first used and registers InvokeRpcRpcBornBullet under
        /// kRpcRpcBornBullet, so incoming messages with that id reach this class.
        /// </summary>
        static AI_Boss_Big_Head()
        {
            AI_Boss_Big_Head.kRpcRpcBornBullet = 633780639;
            NetworkBehaviour.RegisterRpcDelegate(typeof(AI_Boss_Big_Head), AI_Boss_Big_Head.kRpcRpcBornBullet, new NetworkBehaviour.CmdDelegate(AI_Boss_Big_Head.InvokeRpcRpcBornBullet));
            NetworkCRC.RegisterBehaviour("AI_Boss_Big_Head", 0);
        }
    }
}
