/*
 * Static helpers for the monster AIs, holding no state. They cover target selection among the
 * children of a layer transform, destination points around a target, speed vectors toward or away
 * from a target, five-point waypoint paths, and dash speeds shaped by an animation's normalized
 * time. Selection scans children in order and returns a Transform or null. Some selectors skip
 * inactive, non-Creature and dead children, while others skip only dead Creatures. Point and path
 * helpers build on localPosition, so they assume target and own share a parent space. Randomness
 * comes from UnityEngine.Random, so results vary between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solvenex
{
    public class MyAI
    {
        /// <summary>
        /// Collects each active, living Creature child strictly closer than discover_dis, then
        /// picks one uniformly. The integer Range excludes its upper bound, so the index stays
        /// valid. Returns null when nothing qualifies.
        /// </summary>
        public static Transform getRandomTransformDiscovered(Transform layer, Transform own, float discover_dis)
        {
            Transform target = null;
            List<Transform> targetlist = new List<Transform>();
            for (int i = 0; i < layer.childCount; i++)
            {
                Transform child = layer.GetChild(i);
                Creature temp_creature = child.GetComponent<Creature>();
                if (child.gameObject.activeSelf && null != temp_creature && temp_creature.isAlive)
                {
                    float dis = MyMath.Distance(child.position, own.position);
                    if (dis < discover_dis)
                    {
                        targetlist.Add(child);
                    }
                }
            }
            if (targetlist.Count > 0) { target = targetlist[UnityEngine.Random.Range(0, targetlist.Count)]; }

            return target;
        }

        //return the Transform: in “discover_dis” And distance nearest  
        public static Transform getNearestTransform(Transform layer, Transform own, float discover_dis)
        {
            Transform target = null;
            // The radius doubles as the running best, so only children strictly inside
            // discover_dis can win. Ties keep the earlier child.
            float dis = discover_dis;
            for (int i = 0; i < layer.childCount; i++)
            {
                Transform child = layer.GetChild(i);
                Creature temp_creature = child.GetComponent<Creature>();
                if (child.gameObject.activeSelf && null != temp_creature && temp_creature.isAlive)
                {
                    float tmp_dis = MyMath.Distance(child.position, own.position);
                    if (tmp_dis < dis)
                    {
                        target = child; dis = tmp_dis;
                    }
                }
            }

            return target;
        }
        public static Transform getNearestTransform(Transform layer, Transform own)
        {
            // int.MaxValue converted to float acts as no range limit.
            return getNearestTransform(layer, own, int.MaxValue);
        }

        //return the transform:in discover_dis and with y difference nearest
        public static Transform getY_NearestTransform(Transform layer, Transform own, float discover_dis)
        {
            Transform target = null;
            // Any in-range child beats the int.MaxValue start. The range check here is inclusive:
            // a child at exactly discover_dis still counts. Ties on y keep the earlier child.
            float dis_y = int.MaxValue;
            for (int i = 0; i < layer.childCount; i++)
            {
                Transform child = layer.GetChild(i);
                Creature temp_creature = child.GetComponent<Creature>();
                if (child.gameObject.activeSelf && null != temp_creature && temp_creature.isAlive)
                {
                    float dis = MyMath.Distance(child.position, own.position);
                    if (dis > discover_dis) { continue; }
                    float tmp_dis_y = Mathf.Abs(child.position.y - own.position.y);
                    if (tmp_dis_y < dis_y)
                    {
                        dis_y = tmp_dis_y;
                        target = child;
                    }
                }
            }

            return target;
        }
        public static Transform getY_NearestTransform(Transform layer, Transform own)
        {
            return getY_NearestTransform(layer, own, int.MaxValue);
        }

        // return the transform: in "diacover distance" and distance is farthest
        public static Transform getFarthestTransform(Transform layer, Transform own, float discover_dis)
        {
            Transform target = null;
            float dis = 0;
            for (int i = 0; i < layer.childCount; i++)
            {
                Transform child = layer.GetChild(i);
                Creature temp_creature = child.GetComponent<Creature>();
                // Only children whose Creature is dead are skipped; inactive children and those
                // with no Creature remain candidates.
                if (null != temp_creature && !temp_creature.isAlive) { continue; }
                float tmp_dis = MyMath.Distance(child.position, own.position);
                // Starting from 0 means a child at distance 0, including own if it sits in the
                // layer, never wins. The range bound is inclusive.
                if (tmp_dis > dis && tmp_dis <= discover_dis)
                {
                    target = child;
                    dis = tmp_dis;
                }
            }

            return target;
        }
        public static Transform getFarthestTransform(Transform layer, Transform own)
        {
            return getFarthestTransform(layer, own, int.MaxValue);
        }

        //return all on the alive layer, not import if it null
        public static List<Creature> GetAllCreatureByLayer(Transform layer)
        {
            // Returns an empty list, not null, when no child qualifies.
            List<Creature> creature_list = new List<Creature>();
            foreach (Transform child in layer)
            {
                Creature temp_creature = child.GetComponent<Creature>();
                if (child.gameObject.activeSelf && null != temp_creature && temp_creature.isAlive)
                {
                    creature_list.Add(temp_creature);
                }
            }

            return creature_list;
        }

        //return the Transform: in disvocer distanceand HP least 
        public static Transform getLeastHpTransform(Transform layer, Transform own, float discover_dis)
        {
            Transform target = null;
            int hp = 0;
            for (int i = 0; i < layer.childCount; i++)
            {
                Transform child = layer.GetChild(i);
                Creature temp_creature = child.GetComponent<Creature>();
                if (child.gameObject.activeSelf && null != temp_creature && temp_creature.isAlive)
                {
                    float tmp_dis = MyMath.Distance(child.position, own.position);
                    if (tmp_dis > discover_dis) { continue; }
                    // The first in-range child seeds hp, so any CurrentHp, including 0, can win.
                    // Later children replace it only with strictly lower hp.
                    if (null == target) { target = child; hp = child.GetComponent<Creature>().propertiesInspector.CurrentHp; }
                    else
                    {
                        int tmp_hp = child.GetComponent<Creature>().propertiesInspector.CurrentHp;
                        if (tmp_hp < hp) { target = child; hp = tmp_hp; }
                    }
                }
            }
            return target;
        }
        public static Transform getLeastHpTransform(Transform layer, Transform own)
        {
            return getLeastHpTransform(layer, own, int.MaxValue);
        }

        //return the nearest with y different
        public static Transform getLeastYDiffTransform(Transform layer, Transform own, float discover_dis)
        {
            Transform target = null;
            float dis_y = 0;
            for (int i = 0; i < layer.childCount; i++)
            {
                Transform child = layer.GetChild(i);
                Creature temp_creature = child.GetComponent<Creature>();
                // Looser filter than getY_NearestTransform: inactive children and those with no
                // Creature still count.
                if (null != temp_creature && !temp_creature.isAlive) { continue; }
                float tmp_dis = MyMath.Distance(child.position, own.position);
                if (tmp_dis > discover_dis) { continue; }
                // The first in-range child seeds dis_y. A later child must be strictly closer in y
                // to replace it.
                if (null == target) { target = child; dis_y = Mathf.Abs(child.position.y - own.position.y); }
                else
                {
                    float tmp_dis_y = Mathf.Abs(child.position.y - own.position.y);
                    if (tmp_dis_y < dis_y)
                    {
                        target = child;
                        dis_y = tmp_dis_y;
                    }
                }
            }

            return target;
        }
        public static Transform getLeastYDiffTransform(Transform layer, Transform own)
        {
            return getLeastYDiffTransform(layer, own, int.MaxValue);
        }

        //return the nearest transform,with y different in limit
        public static Transform getNearesTransformLimitY(Transform layer, Transform own, float discover_dis, float limitY)
        {
            Transform target = null;
            float dis = discover_dis;
            for (int i = 0; i < layer.childCount; i++)
            {
                Transform child = layer.GetChild(i);
                Creature temp_creature = child.GetComponent<Creature>();
                if (null != temp_creature && !temp_creature.isAlive) { continue; }
                float tmp_dis = MyMath.Distance(child.position, own.position);
                float tmp_dis_y = Mathf.Abs(child.position.y - own.position.y);
                // Both limits are strict: with limitY 1, a hero exactly 1 unit above is rejected.
                if (tmp_dis < dis && tmp_dis_y < limitY)
                {
                    target = child;
                    dis = tmp_dis;
                }
            }

            return target;
        }

        //get the ran pos of AI around the target
        //angle is given in units of PI
        public static Vector3 getAroundForTarget(Transform target, Transform own, float distAround, float angle = 0.17f)
        {
            Vector3 around = Vector3.zero;
            Vector3 target_localPos = target.localPosition; 
            // angle is in units of PI: the default 0.17 gives about ±31 degrees around horizontal.
            float radian = Mathf.PI * UnityEngine.Random.Range(-angle, angle);
            // Distance is random within [distAround/2, distAround]. For example, distAround 4,
            // radian 0 and dis 3 give target + (±3, 0), and a coin flip picks the side. z stays 0.
            float dis = (float)(UnityEngine.Random.Range(distAround / 2, distAround));
            around.x = (float)(Math.Cos(radian)) * dis;
            around.y = (float)(Math.Sin(radian)) * dis;
            if (UnityEngine.Random.Range(0, 2) == 0) { around.x *= -1; }
            around.x = target_localPos.x + around.x;
            around.y = target_localPos.y + around.y;

            return around;
        }

        //get the pos of AI around the target to one side 
        //need the own to decide the side
        public static Vector3 getAroundForTargetOneSide(Transform target, Transform own, float distAround = 3, float angle = 0.17f)
        {
            Vector3 around = Vector3.zero;
            Vector3 target_localPos = target.localPosition; 
            float radian = Mathf.PI * UnityEngine.Random.Range(-angle, angle);
            float dis = UnityEngine.Random.Range(distAround / 2, distAround);
            // The +1 keeps the point clear of the target on x. With defaults, cos(0.17π) ≈ 0.86,
            // so the x offset ranges from about 2.29 to 4.
            around.x = (float)(Math.Cos(radian)) * dis + 1;
            around.y = (float)(Math.Sin(radian)) * dis;
            // Mirrors left when own is left of the target, keeping the point on own's side. At
            // equal x it goes right.
            if (target.localPosition.x > own.localPosition.x) { around.x *= -1; }
            around.x = target_localPos.x + around.x;
            around.y = target_localPos.y + around.y;

            return around;
        }

        //get the pos of AI around the target to one side
        //need the own to calculator the Y offset
        //another way 
        public static Vector3 getAroundForTargetOneSideAnotherWay(Transform target, Transform own, float distAround = 3, float angle = 0.17f)
        {
            Vector3 around = Vector3.zero;
            Vector3 target_localPos = target.localPosition;
            // The angle is drawn only from 0 to angle, so y starts non-negative.
            float radian = Mathf.PI * UnityEngine.Random.Range(0, angle);
            float dis = UnityEngine.Random.Range(distAround / 2, distAround);
            around.x = (float)(Math.Cos(radian)) * dis + 1;
            around.y = (float)(Math.Sin(radian)) * dis;
            if (target.localPosition.x > own.localPosition.x) { around.x *= -1; }
            // When own is above the target the point goes below it, and otherwise above. The point
            // therefore sits on own's horizontal side but across vertically.
            if (target.localPosition.y < own.localPosition.y) { around.y *= -1; }
            around.x = target_localPos.x + around.x;
            around.y = target_localPos.y + around.y;

            return around;
        }

        //get the pos of AI around the target to the other side
        //need the own to calculator the Y offset
        public static Vector3 getAroundForTargetAnotherSide(Transform target, Transform own, float distAround = 3, float angle = 0.17f)
        {
            Vector3 around = Vector3.zero;
            Vector3 target_localPos = target.localPosition;
            float radian = Mathf.PI * UnityEngine.Random.Range(0, angle);
            float dis = UnityEngine.Random.Range(distAround / 2, distAround);
            around.x = (float)(Math.Cos(radian)) * dis + 1;
            around.y = (float)(Math.Sin(radian)) * dis;
            // Opposite of the one-side variants: the point goes to the target's far side on x
            // (right when x is equal) and to own's side on y.
            if (target.localPosition.x < own.localPosition.x) { around.x *= -1; }
            if (target.localPosition.y > own.localPosition.y) { around.y *= -1; }
            around.x = target_localPos.x + around.x;
            around.y = target_localPos.y + around.y;

            return around;
        }

        //to the target ,move speed,and default Y preferred
        //camber adjust the speed of Y
        public static Vector3 moveToTargetYPreferred(Transform target, Transform own, float speed, int camber = 20)
        {
            Vector3 dir = Vector3.zero;

            Vector3 target_position = target.position;
            Vector3 own_position = own.position;
            // Dividing the x gap by camber tilts the heading toward vertical. A gap of (10, 1)
            // with camber 20 gives atan2(1, 0.5) ≈ 63 degrees, so most of the speed goes into y
            // until the rows line up. Length is always speed. When the positions coincide the
            // angle is 0, so the result points along +x.
            double angle = Math.Atan2(target_position.y - own_position.y, (target_position.x - own_position.x) / camber);
            dir.y = (float)(speed * Math.Sin(angle));
            dir.x = (float)(speed * Math.Cos(angle));

            return dir;
        }
        //Postion solution
        public static Vector3 moveToTargetYPreferred(Vector3 target, Vector3 own, float speed, int camber = 20)
        {
            Vector3 dir = Vector3.zero;
            Vector3 target_position = target;
            Vector3 own_position = own;
            double angle = Math.Atan2(target_position.y - own_position.y, (target_position.x - own_position.x) / camber);
            dir.y = (float)(speed * Math.Sin(angle));
            dir.x = (float)(speed * Math.Cos(angle));

            return dir;
        }

        //move away from target
        public static Vector3 moveAwayTarget(Transform target, Transform own, float speed)
        {
            Vector3 dir = Vector3.zero;
            Vector3 target_position = target.position;
            Vector3 own_position = own.position;
            // Fixed horizontal leg of 2: a vertical gap of 2 gives 45 degrees. y heads toward the
            // target's row while x, whose sign comes from localPosition, heads away.
            double angle = Math.Atan2(target_position.y - own_position.y, 2);
            dir.y = (float)(speed * Math.Sin(angle));
            dir.x = (float)(speed * Math.Cos(angle));
            if (target.localPosition.x > own.localPosition.x) { dir.x *= -1; }

            return dir;
        }

        /// <summary>
        /// Sums separation from the siblings under own.parent with a spring toward distance dist
        /// from the target, then rescales to speed.
        /// </summary>
        public static Vector3 moveToAround(Transform target, Transform own, float speed, float dist, float other_interval = 1)
        {
            Vector3 dir = Vector3.zero;

            Transform frt = own.parent;
            for (int i = 0; i < frt.childCount; i++)
            {
                Transform child = frt.GetChild(i);
                if (child == own) { continue; }
                float dist1 = MyMath.Distance(own.position, child.position);
                // Each sibling inside other_interval pushes own away by how much it intrudes. A
                // sibling 0.4 away with interval 1 adds 0.6 away from it. A sibling at the same
                // position gives a zero vector after Normalize and adds nothing.
                if (dist1 < other_interval)
                {
                    Vector3 vec = new Vector3(child.position.x - own.position.x, child.position.y - own.position.y);
                    vec.Normalize();
                    dir.x += (-vec.x) * (other_interval - dist1);
                    dir.y += (-vec.y) * (other_interval - dist1);
                }
            }

            float dist0 = MyMath.Distance(target.position, own.position);
            // Too far: pull toward the target with y tripled, so rows align first. Too close: push
            // away with x doubled and y halved. At exactly dist nothing is added.
            if (dist0 > dist)
            {
                dir.x += target.position.x - own.position.x;
                dir.y += (target.position.y - own.position.y) * 3;
            }
            else if (dist0 < dist)
            {
                dir.x += (2) * (own.position.x - target.position.x);
                dir.y += (own.position.y - target.position.y) / 2;
            }

            dir.z = 0;
            float transformxy_abs = Mathf.Abs(target.position.x - own.position.x);
            // Within 0.3 on x, x is forced away from the target: rightward when the target is
            // left, leftward otherwise, including equal x.
            if (transformxy_abs < 0.3f)
            {
                int num1 = -1;
                if (target.position.x < own.position.x) { num1 = 1; }
                dir.x = Mathf.Abs(dir.x) * num1;
            }
            // If every contribution cancels, Normalize leaves zero and the result is zero.
            dir.Normalize();
            dir *= speed;

            return dir;
        }

        //move to the target by three diffrent way 
        public static Vector3[] moveToTargetThreeWay(Transform target, Transform own)
        {
            // Five waypoints in own's parent space, offsets from own. One roll picks the route
            // shape for all five points.
            Vector3[] dir = new Vector3[5];
            int randway = UnityEngine.Random.Range(0, 100);
            float target_x = target.localPosition.x - own.localPosition.x;
            float target_y = target.localPosition.y - own.localPosition.y;
            for (int num = 1; num < 6; num++)
            {
                Vector3 tmpvec = new Vector3();
                // 80%: a straight x approach that stops 1 unit short on own's side, with y eased
                // by a quarter sine. For a gap of (6, 2), x runs 1, 2, 3, 4, 5 and y runs about
                // 0.77, 1.41, 1.85, 2, 2.
                if (randway < 80)
                {
                    float num2 = 1;
                    if (target_x > 0) { num2 = -1; }
                    tmpvec.x = (target_x + num2) * num / 5;
                    if (num <= 4)
                    {
                        tmpvec.y = target_y * Mathf.Sin((Mathf.PI / 2) * ((float)num / 4));
                    }
                    else { tmpvec.y = target_y; }

                }
                else if (randway < 90)
                {
                    float num2 = 3;
                    if (target_x < 0) { num2 *= -1; }
                    if (num <= 3)
                    {
                        tmpvec.x = (target_x + num2) * num / 3;
                    }
                    else { tmpvec.x = target_x + num2 - num2 * (num - 3) / 2 * 0.67f; }
                    num2 = 1;
                    if (target_y > 0) { num2 *= -1; }
                    if (num <= 2) { tmpvec.y = target_y + num2; }
                    else { tmpvec.y = target_y; }
                }
                else
                {
                    // Remaining 10%: reach 3 beyond the target at step 4 and end 1 beyond. y
                    // starts 1 past the target's row, then goes 0.5 past, then onto it.
                    float num2 = 3;
                    if (target_x < 0) { num2 *= -1; }
                    if (num <= 4)
                    {
                        tmpvec.x = (target_x + num2) * num / 4;
                    }
                    else { tmpvec.x = target_x + 1 * num2 / Math.Abs(num2); }
                    num2 = 1;
                    if (target_y < 0) { num2 *= -1; }
                    if (num <= 2) { tmpvec.y = target_y + num2; }
                    else if (num <= 4) { tmpvec.y = target_y + num2 - num2 * (num - 2) / 2; }
                    else { tmpvec.y = target_y; }
                }
                tmpvec += own.localPosition;
                dir[num - 1] = tmpvec;
            }

            return dir;
        }

        //is move around the target 
        //need to move away enemy
        public static Vector3[] moveAroundTargetThreeWay(Transform target, Transform own, float distance)
        {
            // Five waypoints toward a point offset from the target, reached linearly at step 5
            // (num/5 of the offset per step).
            Vector3[] dir = new Vector3[5];
            int randway = UnityEngine.Random.Range(0, 100);
            float target_x = target.localPosition.x - own.localPosition.x;
            float target_y = target.localPosition.y - own.localPosition.y;
            for (int num = 1; num < 6; num++)
            {
                Vector3 tmpvec = new Vector3();
                // 50%: stop about 0.98*distance short of the target on own's side on x, and about
                // 0.2*distance beyond the target vertically; cos and sin of 0.2 radians.
                if (randway < 50)
                {
                    float num3 = (float)Math.Cos(0.2f) * distance;
                    float num4 = (float)Math.Sin(0.2f) * distance;
                    if (target_x > 0) { num3 = target.localPosition.x - num3 - own.localPosition.x; }
                    else { num3 = target.localPosition.x + num3 - own.localPosition.x; }
                    tmpvec.x = num3 * num / 5;
                    if (target_y > 0) { num4 = target.localPosition.y + num4 - own.localPosition.y; }
                    else { num4 = target.localPosition.y - num4 - own.localPosition.y; }
                    tmpvec.y = num4 * num / 5;

                }
                else if (randway < 80)
                {
                    // 30%: same x stop, but the vertical offset of about 0.2*distance is toward
                    // own.
                    float num3 = (float)Math.Cos(0.2f) * distance;
                    float num4 = (float)Math.Sin(0.2f) * distance;
                    if (target_x > 0) { num3 = target.localPosition.x - num3 - own.localPosition.x; }
                    else { num3 = target.localPosition.x + num3 - own.localPosition.x; }
                    tmpvec.x = num3 * num / 5;
                    if (target_y > 0) { num4 = target.localPosition.y - num4 - own.localPosition.y; }
                    else { num4 = target.localPosition.y + num4 - own.localPosition.y; }
                    tmpvec.y = num4 * num / 5;
                }
                else
                {
                    // 20%: cross to 0.8*distance past the target on the far side. y holds a ±1
                    // sidestep away from the target's row for three steps when the rows are within
                    // 1 of each other. It then reaches half and then all of the y gap.
                    float num3 = target.localPosition.x - distance * 0.8f - own.localPosition.x;
                    if (target_x > 0) { num3 = target.localPosition.x + distance * 0.8f - own.localPosition.x; }
                    tmpvec.x = num3 * num / 5;

                    float num4 = 0;
                    if (Math.Abs(target_y) < 1) { num4 = 1; }
                    if (target_y > 0) { num4 *= -1; }
                    if (num <= 3) { tmpvec.y = num4; }
                    else { tmpvec.y = target_y * (num - 3) / 2; }

                }
                tmpvec += own.localPosition;
                dir[num - 1] = tmpvec;

            }

            return dir;
        }

        /// <summary>
        /// normalized is expected in 0..1. Speed rises from 0 to full, for example speed*0.707 at
        /// 0.5.
        /// </summary>
        public static Vector3 dashX_sin_0_0x5pi(int x_dir, float speed, float normalized)
        {
            Vector3 dir = Vector3.zero;
            dir.x = speed * Mathf.Sin(Mathf.PI * 0.5f * normalized) * x_dir;

            return dir;
        }
        /// <summary>
        /// Speed goes 0 at 0, reaches its peak at 0.5 and returns to 0 at 1.
        /// </summary>
        public static Vector3 dashX_sin_0_pi(int x_dir, float speed, float normalized)
        {
            Vector3 dir = Vector3.zero;
            dir.x = speed * Mathf.Sin(Mathf.PI * normalized) * x_dir;

            return dir;
        }
        /// <summary>
        /// Same sine shape applied to x and y of the unit direction. A zero dir gives zero.
        /// </summary>
        public static Vector3 dashDir_sin_0_pi(Vector3 dir, float speed, float normalized)
        {
            Vector3 ret = dir.normalized;
            float speed_tmp = speed * Mathf.Sin(Mathf.PI * normalized);
            ret.x *= speed_tmp;
            ret.y *= speed_tmp;

            return ret;
        }

        /// <summary>
        /// Speed decays from full at 0 to 0 at 1.
        /// </summary>
        public static Vector3 dashX_cos_0_0x5pi(int x_dir, float speed, float normalized)
        {
            Vector3 dir = Vector3.zero;
            dir.x = speed * Mathf.Cos(Mathf.PI * 0.5f * normalized) * x_dir;

            return dir;
        }
        /// <summary>
        /// Cosine decay applied to x and y of the unit direction.
        /// </summary>
        public static Vector3 dashDir_cos_0_0x5pi(Vector3 dir, float speed, float normalized)
        {
            Vector3 ret = dir.normalized;
            float speed_tmp = speed * Mathf.Cos(Mathf.PI * 0.5f * normalized);
            ret.x *= speed_tmp;
            ret.y *= speed_tmp;

            return ret;
        }

        //return obj'num within the distution
        public static int GetObjectNumNearby(Transform layer, Transform own, float discover_dis)
        {
            // Counts every child strictly inside discover_dis with no active or alive filter, so
            // own counts if it is a child of layer.
            int num = 0;
            foreach (Transform child in layer)
            {
                float dis = MyMath.Distance(child.position, own.position);
                if (dis < discover_dis) { num += 1; }
            }
            return num;
        }

    }
}
