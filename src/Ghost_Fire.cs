/*
 * Moves a ghost fire around its owner in a loop through four offsets: right, up, left and down.
 * Each new target is picked when the current offset gets within 0.03 of it. Every frame it places
 * itself at the owner's local x and y plus that offset and refreshes its damage object with its
 * damage plus the owner's attack. It runs on every instance without a server check, and only while
 * playing, picked up, owned and not ignoring input.
 */
using UnityEngine;

namespace Solvenex
{
    public class Ghost_Fire : MonoBehaviour
    {
        public float speed = 2;
        public float x_radius = 1.5f;
        public float y_radius = 0.35f;
        public int damage;
        public int hard_value;
        Props props;
        Vector3 to_pos = Vector3.zero;
        /// <summary>
        /// Offset from the owner; to_pos is the current waypoint and dir names the side being
        /// headed to.
        /// </summary>
        Vector3 cur_pos = Vector3.zero;
        DIR dir = DIR.DOWN;
        DamageInfo damageInfo;
        DDSystem ddSystem;

        void Start()
        {
            this.props = GetComponent<Props>();
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            this.damageInfo = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            this.damageInfo.hard_value = this.hard_value;
            this.damageInfo.damage_width = 0.3f;
            this.damageInfo.gameObject.SetActive(false);
        }

        void Update()
        {
            if (!GameStateController.getsSingleton().isPlaying())
            {
                return;
            }
            if (!this.props.isPickup)
            {
                return;
            }
            if (this.props.owner == null)
            {
                return;
            }
            if (ddSystem.inputCtrl.inputLayer == InputController.InputLayer.IGNORE)
            {
                return;
            }
            this.moveFire();
            if (this.damageInfo != null)
            {
                // Refreshed every frame, so owner attack changes apply immediately.
                this.damageInfo.damage = this.damage + this.props.owner.Attribute.Attack;
            }
        }

        void moveFire()
        {
            Vector3 pos = this.transform.localPosition;
            // Both offsets start at zero, so the first frame already picks (x_radius, 0) and
            // switches dir to RIGHT.
            if (MyMath.Distance(to_pos, cur_pos) < 0.03f)
            {
                to_pos = this.getNextPoint();
            }
            Vector3 dir_vec = to_pos - cur_pos;
            // Damping the minor axis bends the path. Heading right from (0, -0.35) to (1.5, 0),
            // the vector (1.5, 0.35) becomes (1.5, 0.0875) before normalizing, so x is covered
            // first.
            if (this.dir == DIR.RIGHT || this.dir == DIR.LEFT)
            {
                dir_vec.y = dir_vec.y / 4.0f;
            }
            else
            {   
                dir_vec.x = dir_vec.x / 4.0f;
                
            }

            dir_vec = dir_vec.normalized * speed * Time.deltaTime;
            this.cur_pos += dir_vec;
            // Offset is added to the owner's localPosition; z stays where it was.
            pos.x = this.props.owner.transform.localPosition.x + this.cur_pos.x;
            pos.y = this.props.owner.transform.localPosition.y + this.cur_pos.y;
            this.transform.localPosition = pos;
        }

        Vector3 getNextPoint()
        {
            Vector3 point = Vector3.zero;
            switch (this.dir)
            {
                // Waypoint order is DOWN to (x_radius, 0), RIGHT to (0, y_radius), UP to
                // (-x_radius, 0), LEFT to (0, -y_radius), then back.
                case DIR.DOWN:
                    point.x = x_radius;
                    this.dir = DIR.RIGHT;
                    break;
                case DIR.RIGHT:
                    point.y = y_radius;
                    this.dir = DIR.UP;
                    break;
                case DIR.UP:
                    point.x = -x_radius;
                    this.dir = DIR.LEFT;
                    break;
                case DIR.LEFT:
                    point.y = -y_radius;
                    this.dir = DIR.DOWN;
                    break;
            }
            return point;
        }



        void PickUp()
        {
            Debug.Log("Ghost Fire : Pick up");
            // Sets damage before enabling the object so it never activates with a stale value.
            this.damageInfo.damage = this.damage + this.props.owner.Attribute.Attack;
            this.damageInfo.gameObject.SetActive(true);
        }
    }
}
