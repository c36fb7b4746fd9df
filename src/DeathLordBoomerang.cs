/*
 * Boomerang that flies out fly_Dist, pauses, reverses, and repeats until turn_timer runs out, then
 * plays "fall" and descends. A state enum drives Update: Fly follows the inherited flight until
 * the distance from startPos is reached or a wall is hit. TurnDir flips the horizontal velocity.
 * Fall moves vertically until fallStop is called.
 */
using UnityEngine;
//===========================================================
//<T>飞向死亡魔王的回旋镖。先跟着死亡魔王一个距离，然后又跟着跟着坠落。</T>
//===========================================================
namespace Solvenex
{
    public class DeathLordBoomerang:FlyingObj
    {
        private enum BoomerangState
        {
            Fly,
            TurnDir,
            Fall
        }
       BoomerangState m_state;
       bool isFallStop = false;
       [HideInInspector]
       public int turn_timer=3;
       /// <summary>
       /// Never reset, so only the first turn waits 0.5 s; later turns happen on the next frame.
       /// </summary>
       float idleTimer = 0.5f;
        //===========================================================
        //<T>初始化</T>
        //===========================================================
       override protected void Start()
       {
           base.Start();
       }
       //===========================================================
       //<T>更新</T>
       //===========================================================
       override protected void Update()
       {
           base.Update();
           if (m_state == BoomerangState.Fly)
           {
               FollowingFlying();
               // The distance is measured from startPos, which each turn resets, so every leg is
               // fly_Dist long.
               if (MyMath.Distance(startPos, transform.localPosition) >= fly_Dist)
               {
                   m_state = BoomerangState.TurnDir;
               }
           }
           else if (m_state == BoomerangState.TurnDir)
           {
               idleTimer -= Time.deltaTime;
               if (idleTimer <= 0)
               {
                   startPos = transform.localPosition;
                   // Reverses the direction and removes any vertical component, so the return leg
                   // is horizontal.
                   speed_vec = -speed_vec; speed_vec.y = 0;
                   // With 3, the bomb turns twice back into Fly and falls on the third turn, so it
                   // makes three legs.
                   if (--turn_timer <= 0)
                   {
                       m_state = BoomerangState.Fall;
                       animator.CrossFade("fall",0.1f);
                   }
                   else m_state = BoomerangState.Fly;
               }
           }
           else if (m_state == BoomerangState.Fall && !isFallStop)
           {
               float fly_delta = speed_vec.y * Time.deltaTime;
               Vector3 pos = transform.localPosition;
               pos.y += fly_delta;
               // The fall is applied only when flyDir has a vertical component.
               if (flyDir.y!=0) transform.localPosition = pos;
           }
       }
       //动画状态机调用函数
       void fallStop()
       {
           isFallStop = true;
       }
       //===========================================================
       //<T>回旋镖撞墙</T>
       //===========================================================
       override protected void collideWall(DIR collide_dir) 
       {
           base.collideWall(collide_dir);
           // A wall cuts a Fly leg short; a wall hit during a turn or the fall changes no state.
           if (m_state == BoomerangState.Fly)
           {
               m_state = BoomerangState.TurnDir;
           }
       }
    }
}
