/*
 * Runs an NPC's idle-and-wander loop on the server while no hero is detected. Awake and
 * setDetectPlayer(false) roll random idle and move timers and a heading. On each server Update,
 * while the game is playing and NpcFunction.isDetectPlayer is false, notDetectPlayer counts down
 * the idle time and then the move time, writing the heading into the Npc move handler, and rolls
 * new values when both run out. NpcFunction calls setDetectPlayer(true) to hold the NPC in idle
 * once a hero is detected, and this component synchronises no state of its own.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    /**
     * 玩家不能控制的对象的AI
     */
    public class NpcMoveAI : NetworkBehaviour
    {
        private Npc npc;                                //npc基础脚本
        private NpcFunction npcFunction;                //npc交互脚本
        private NpcAnim npcAnim;                        //npc动画脚本

        protected float notFound_move_dir;              //移动方向（弧度）
        protected float notFound_idle_time = 5f;        //静止计时
        protected float notFound_move_time = 2f;        //移动计时

        private void Awake()
        {
            npc = GetComponent<Npc>();
            npcAnim = GetComponent<NpcAnim>();
            npcFunction = GetComponent<NpcFunction>();

            //随机设置静止计时
            notFound_idle_time = Random.Range(3, 7);
            // The integer overload of Random.Range excludes its upper bound, so the idle time
            // above starts at 3 to 6 whole seconds and this move time at 1 to 3.
            notFound_move_time = Random.Range(1, 4);

            //随机设置移动方向
            notFound_move_dir = Random.Range(0, 314) / 100f;

            // The heading starts at 0 to 3.13 radians in steps of 0.01. Negating it half the time
            // gives about -3.13 to 3.13; this flips the sign of Sin, and so of the y offset, while
            // Cos and the x offset stay the same.
            if (Random.Range(0, 2) == 0)
            {
                //实际上就是设为负值，向左走
                notFound_move_dir *= -1;
            }

        }

        private void Start()
        {

        }

        /// <summary>
        /// ServerCallback makes this return silently on clients, so wandering is computed only on
        /// the server.
        /// </summary>
        [ServerCallback]
        private void Update()
        {
            if (!GameStateController.getsSingleton().isPlaying())
            {
                return;
            }

            if (!npcFunction.isDetectPlayer)
            {
                notDetectPlayer();
            }
        }

        /**
         * 设置是否发现玩家
         */
        public void setDetectPlayer(bool isDetect)
        {
            if (isDetect)
            {
                npcAnim.idle();
            }
            else
            {
                //重新设置静止时间
                notFound_idle_time = Random.Range(1, 5);
                // When a hero leaves, idle is drawn from 1 to 4 seconds, shorter than at spawn,
                // and a fresh move time and heading are rolled.
                notFound_move_time = Random.Range(1, 4);

                //随机设置移动方向
                notFound_move_dir = Random.Range(0, 314) / 100f;

                if (Random.Range(0, 2) == 0)
                {
                    //实际上就是设为负值，向左走
                    notFound_move_dir *= -1;
                }
            }
        }

        /**
         * 当npc没有发现玩家的时候，移动和停止
         */
        protected virtual void notDetectPlayer()
        {
            if (notFound_idle_time > 0)
            {
                notFound_idle_time -= Time.deltaTime;
                npcAnim.idle();
            }
            else if (notFound_move_time > 0)
            {
                // Both timers drop by frame time, so the move phase ends on schedule even on
                // frames where move() returns false and no offset is written.
                notFound_move_time -= Time.deltaTime;

                //运行移动动作
                bool isMove = npcAnim.move();

                //当移动动作执行完毕之后继续移动，防止立刻停止（加速为0）
                if (isMove)
                {
                    //可以移动
                    npc.moveHandler.offset_x = npc.MoveSpeed * Mathf.Cos(notFound_move_dir);
                    // Example: MoveSpeed 2 and heading 2.0 radians give offset_x of about -0.83
                    // and offset_y of about 1.82. A negative product of offset_x and getDir()
                    // means the movement points against the facing, so a turn is requested.
                    npc.moveHandler.offset_y = npc.MoveSpeed * Mathf.Sin(notFound_move_dir);

                    //根据目的地对方向进行检查
                    if (npc.moveHandler.offset_x * npc.getDir() < 0)
                    {
                        //转向
                        npc.moveHandler.needTurn = true;
                    }
                }
            }
            else
            {
                //重新设置静止时间
                notFound_idle_time = Random.Range(3, 8);
                // Both timers are used up, so idle is rerolled from 3 to 7 seconds and the next
                // cycle begins.
                notFound_move_time = Random.Range(1, 4);

                //随机设置移动方向
                notFound_move_dir = Random.Range(0, 314) / 100f;

                if (Random.Range(0, 2) == 0)
                {
                    //实际上就是设为负值，向左走
                    notFound_move_dir *= -1;
                }
            }
        }

        /**
         * 使NetworkBehaviour可以被继承实现
         */
        void UNetVersion ()
        {
        }

        /**
         * 序列化方法，没有需要同步的数据
         */
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            // Returning false reports that nothing was written, and OnDeserialize likewise reads
            // nothing.
            return false;
        }

        /**
         * 反序列化方法
         */
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }
}
