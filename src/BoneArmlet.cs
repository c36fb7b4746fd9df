/*
 * Moves an object in a looping orbit around a networked hero. On start, it looks up the hero by
 * the synced parentID and becomes that hero's child. After Init supplies an owner and a starting
 * direction, each frame eases an internal position toward one of four points, at the ends of an
 * ellipse's axes, in a fixed cycle. Only the x and y of the local position are written. Break and
 * ReShow forward to a BreakableEntity on the same object.
 */
using UnityEngine.Networking;
using UnityEngine;
using System.Runtime.InteropServices;

namespace Solvenex
{
    public class BoneArmlet : NetworkBehaviour
    {
        /// <summary>
        /// Synced from server to clients; Start needs it to resolve the parent hero, so the hero
        /// object must already exist in ClientScene.objects when Start runs.
        /// </summary>
        [SyncVar]
        public NetworkInstanceId parentID;
        public float speed = 1;
        public float x_radius = 0.6f;
        public float y_radius = 0.2f;
        /// <summary>
        /// Current waypoint in the parent's local space; it starts at zero, so the first frame
        /// picks a new point at once.
        /// </summary>
        private Vector3 to_pos = Vector3.zero;      //目标的位置
        /// <summary>
        /// Simulated position, kept apart from the transform so that the z of localPosition is
        /// never touched.
        /// </summary>
        private Vector3 cur_pos = Vector3.zero;            //当前的位置
        private Hero owner;
        /// <summary>
        /// Marks the next leg of the cycle; getNextPoint reads it and then advances it.
        /// </summary>
        private DIR dir = DIR.DOWN;
        private BreakableEntity breakableEntity;

        void Start()
        {
            breakableEntity = GetComponent<BreakableEntity>();
            GameObject hero = ClientScene.objects[parentID].gameObject;
            transform.parent = hero.transform;
        }
        
        public void Init(Hero owner, DIR dir)
        {
            this.owner = owner;
            this.dir = dir;
        }

        void Update()
        {
            // Movement stays idle until Init has given an owner.
            if (owner == null)
            {
                return;
            }
            moveFire();
        }

        public void ReShow()
        {
            breakableEntity.ReShow();
        }

        public void Break()
        {
            breakableEntity.Break(0, 0);
        }

        /** 流萤 */
        private void moveFire()
        {
            // Copied first so that z is kept when x and y are replaced.
            Vector3 change_pos = transform.localPosition;
            // Within 0.03 of the waypoint, the next corner is chosen; getNextPoint also advances
            // dir, so the checks below see the new leg.
            if (MyMath.Distance(to_pos, cur_pos) < 0.03f)
            {
                to_pos = getNextPoint();
            }
            Vector3 dis = to_pos - cur_pos;
            // Dividing one axis by 4 before normalising bends the path. For example, from (0,-0.2)
            // to (0.6,0) on the RIGHT leg, dis (0.6,0.2) becomes (0.6,0.05), so motion is mostly
            // horizontal at first and y catches up as x closes, which gives a curve instead of a
            // straight line.
            if (dir == DIR.RIGHT || dir == DIR.UP)
            {
                dis.y = dis.y / 4;
            }
            else
            {
                dis.x = dis.x / 4;
            }
            // Normalised, so the step length is speed units per second whatever the distance left.
            dis = dis.normalized * speed * Time.deltaTime;
            cur_pos = cur_pos + dis;
            change_pos.x = cur_pos.x;
            change_pos.y = cur_pos.y;
            transform.localPosition = change_pos;
        }

        private Vector3 getNextPoint()
        {
            // Each target lies on one axis with the other component zero: DOWN→(x_radius,0),
            // RIGHT→(0,y_radius), UP→(-x_radius,0), LEFT→(0,-y_radius). Any other dir returns the
            // origin and leaves dir unchanged.
            Vector3 dest = Vector3.zero;
            switch (dir)
            {
                case DIR.DOWN:
                    dest.x = x_radius;
                    dir = DIR.RIGHT;
                    break;
                case DIR.RIGHT:
                    dest.y = y_radius;
                    dir = DIR.UP;
                    break;
                case DIR.UP:
                    dest.x = -x_radius;
                    dir = DIR.LEFT;
                    break;
                case DIR.LEFT:
                    dest.y = -y_radius;
                    dir = DIR.DOWN;
                    break;
                default:
                    break;
            }
            return dest;
        }

        /// <summary>
        /// Setting through this property marks parentID with dirty bit 1 so it is sent to clients;
        /// writing the field directly does not.
        /// </summary>
        public NetworkInstanceId NetworkparentID
        {
            get
            {
                return parentID;
            }
            [param: In]
            set
            {
                SetSyncVar<NetworkInstanceId>(value, ref parentID, 1u);
            }
        }
    }
}
