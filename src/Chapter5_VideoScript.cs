/*
 * Drives three actors in a scripted scene, each through its own Update state machine. An int state
 * selects the current step, and m_timer counts down by Time.deltaTime. When the timer drops below
 * its limit, the code switches animation, resets the timer and moves to the next state. The three
 * classes never reference each other, so any sync between them comes only from their fixed
 * durations. The tank also uses the shared effects manager and clears stage objects in its path.
 */
using UnityEngine;


namespace Solvenex
{
    /// <summary>
    /// The king waits 1 second, then walks left for 6.7 seconds at 1.5 units per second, about 10
    /// units. It idles for 1 second, is excited for 1.3 seconds, idles, and fires for 1 second.
    /// Finally it turns and walks right, and closes the gate.
    /// </summary>
    public class VideoGoblinKing : MonoBehaviour
    {
        public GameObject gate;
        private Animator animator;
        private float m_timer;
        /// <summary>
        /// Starts at 0 by C# default. Start only sets the timer.
        /// </summary>
        private int state;

		// Use this for initialization
		void Start () {
            animator = GetComponent<Animator>();
            m_timer = 1f;
		}
		
		// Update is called once per frame
		void Update () {
            if (state == 0)
            {
                m_timer -= Time.deltaTime;
                if (m_timer < 0f)
                {
                    state = 1;
                    m_timer = 6.7f;
                    animator.Play("move", 0, 0f);
                }
            }
            else if (state == 1)
            {
                m_timer -= Time.deltaTime;
                Vector3 temp = transform.localPosition;
                temp.x -= Time.deltaTime * 1.5f;
                transform.localPosition = temp;
                if (m_timer < 0f)
                {
                    animator.CrossFade("idle", 0.1f);
                    state = 2;
                    m_timer = 1f;
                }
            }
            else if (state == 2)
            {
                m_timer -= Time.deltaTime;
                if (m_timer < 0f)
                {
                    animator.CrossFade("excited", 0.1f);
                    state = 3;
                    m_timer = 1.3f;
                }
            }
            else if (state == 3)
            {
                m_timer -= Time.deltaTime;
                if (m_timer < 0f)
                {
                    animator.CrossFade("idle", 0.1f);
                    state = 4;
                    // With the timer at zero, state 4 ends on its first frame, as soon as
                    // deltaTime is positive. So "fire" follows on the very next frame.
                    m_timer = 0f;
                }
            }
            else if (state == 4)
            {
                m_timer -= Time.deltaTime;
                if (m_timer < 0f)
                {
                    state = 5;
                    m_timer = 1f;
                    animator.CrossFade("fire", 0.1f);
                }
            }
            else if (state == 5)
            {
                m_timer -= Time.deltaTime;
                if (m_timer < 0f)
                {
                    state = 6;
                    m_timer = 1f;
                    Vector3 temp = transform.localScale;
                    // The x scale is set to 1 just before state 6 moves the king to the right.
                    temp.x = 1;
                    transform.localScale = temp;
                    animator.CrossFade("move", 0.1f);
                }
            }
            else if (state == 6)
            {
                m_timer -= Time.deltaTime;
                Vector3 temp = transform.localPosition;
                temp.x += Time.deltaTime * 1.3f;
                transform.localPosition = temp;
                // State 6 never advances. The gate closes once the timer passes -2.5, which is 3.5
                // seconds after the state began at 1. Setting the timer to int.MaxValue keeps this
                // branch from firing again. The walk to the right is not gated, so it continues
                // every frame.
                if (m_timer < -2.5f)
                {
                    m_timer = int.MaxValue;
                    gate.GetComponent<Animator>().Play("close", 0, 0f);
                }
            }
		}
    }


    /// <summary>
    /// Walks down and to the right for 2.5 seconds and idles for 1.7. It then flips to x scale -1
    /// and walks left for 1 second. Last, it plays "die" while being pushed further left at a
    /// falling speed.
    /// </summary>
    public class VideoGoblinKingDefier : MonoBehaviour
    {
        private Animator animator;
        private float m_timer;
        private int state;

        // Use this for initialization
        void Start()
        {
            animator = GetComponent<Animator>();
            m_timer = 2.5f;
            // The move animation is started here because state 0 moves the actor and never plays
            // an animation itself.
            animator.CrossFade("move", 0.1f);
        }

        // Update is called once per frame
        void Update()
        {
            if (state == 0)
            {
                m_timer -= Time.deltaTime;
                Vector3 temp = transform.localPosition;
                temp.x += Time.deltaTime * 1.3f;
                temp.y -= Time.deltaTime * 0.5f;
                transform.localPosition = temp;
                if (m_timer < 0f)
                {
                    state = 1;
                    m_timer = 1.7f;
                    animator.CrossFade("idle", 0.1f);
                }
            }
            else if (state == 1)
            {
                m_timer -= Time.deltaTime;
                if (m_timer < 0f)
                {
                    state = 2;
                    m_timer = 1f;
                    Vector3 temp = transform.localScale;
                    // The negative x scale mirrors the sprite for the walk to the left.
                    temp.x = -1;
                    transform.localScale = temp;
                    animator.CrossFade("move", 0.1f);
                }
            }
            else if (state == 2)
            {
                m_timer -= Time.deltaTime;
                Vector3 temp = transform.localPosition;
                temp.x -= Time.deltaTime * 1.3f;
                transform.localPosition = temp;
                if (m_timer < 0f)
                {
                    state = 3;
                    m_timer = 0.4f;
                    Vector3 temp2 = transform.localScale;
                    temp2.x = 1;
                    transform.localScale = temp2;
                    animator.CrossFade("die", 0.1f);
                }
            }
            else if (state == 3)
            {
                m_timer -= Time.deltaTime;
                Vector3 temp = transform.localPosition;
                // The speed is 10·sin(π/2 · m_timer/0.4). At 0.4 it is 10 units per second, at 0.2
                // about 7.07, and at 0 it reaches zero. Integrated over 0.4 seconds, this pushes
                // the body about 8/π, or 2.55 units, before it stops smoothly.
                temp.x -= Time.deltaTime * Mathf.Sin((Mathf.PI / 2) * (m_timer / 0.4f)) * 10;
                transform.localPosition = temp;
                if (m_timer < 0f)
                {
                    // No branch handles state 4, so after this Update does nothing and the body
                    // stays where it landed.
                    state = 4;
                }
            }
        }
    }



    /// <summary>
    /// The tank fires for 1 second, then moves left at 3.5 units per second while the camera pans
    /// left at 0.8. During the move it spawns bursts of dust effects. Every frame, in every state,
    /// it also repositions the character and destroys temp objects it reaches.
    /// </summary>
    public class VideoGoblinTank : MonoBehaviour
    {
        public Animator tank_animator;
        public Animator king_animator;
        public Animator d1_animator;
        public Animator d2_animator;
        public Animator d3_animator;
        public Transform character_transform;

        public Transform main_camera;

        private int state;
        private float m_timer;

        private DDSystem ddSystem;
        // Use this for initialization
        void Start()
        {
            // Only the system lookup happens here. The effects manager and stage control are read
            // through it from Update.
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();

        }

        // Update is called once per frame
        void Update()
        {
            if (state == 0)
            {
                // State 0 lasts a single frame; it only starts the fire animation and sets a
                // 1-second timer.
                state = 1;
                m_timer = 1;
                tank_animator.Play("fire", 0, 0f);
            }
            else if (state == 1)
            {
                m_timer -= Time.deltaTime;
                if (m_timer < 0f)
                {
                    // The timer is already negative on entering state 2, so the first dust burst
                    // spawns on its first frame.
                    state = 2;
                    tank_animator.Play("move", 0, 0f);
                    king_animator.Play("excited", 0, 0f);
                    d1_animator.Play("pushHeavily", 0, 0f);
                    d2_animator.Play("pushHeavily", 0, 0f);
                    d3_animator.Play("pushHeavily", 0, 0f);
                }
            }
            else if (state == 2)
            {
                Vector3 temp = transform.localPosition;
                temp.x -= Time.deltaTime * 3.5f;
                transform.localPosition = temp;
                Vector3 temp2 = main_camera.localPosition;
                temp2.x -= Time.deltaTime * 0.8f;
                main_camera.localPosition = temp2;
                m_timer -= Time.deltaTime;
                if (m_timer < 0f)
                {
                    // Bursts come every 0.15 to 0.3 seconds. The three effects go 1.5 to 3 units
                    // left, within 1.5 units either side, and 1.5 to 3 units right of the tank.
                    // All sit 1.5 to 1.8 units below it, using the position already moved this
                    // frame.
                    m_timer = UnityEngine.Random.Range(0.15f, 0.3f);
                    GameObject effect_rocks = ddSystem.effectsMgr.getEffectByName("runningEffect");
                    GameObject effect_rocks2 = ddSystem.effectsMgr.getEffectByName("runningEffect");
                    GameObject effect_rocks3 = ddSystem.effectsMgr.getEffectByName("runningEffect");
                    effect_rocks.transform.localPosition = new Vector3(temp.x - Random.Range(1.5f, 3f), temp.y - Random.Range(1.5f, 1.8f));
                    effect_rocks2.transform.localPosition = new Vector3(temp.x + Random.Range(-1.5f, 1.5f), temp.y - Random.Range(1.5f, 1.8f));
                    effect_rocks3.transform.localPosition = new Vector3(temp.x + Random.Range(1.5f, 3f), temp.y - Random.Range(1.5f, 1.8f));
                }
            }

            // This runs every frame, so the character jumps to a new random spot 15 to 20.5 units
            // left of the tank and up to 1.5 units up or down. The result is jitter rather than
            // smooth following.
            Vector3 temp1 = character_transform.localPosition;
            temp1.x = transform.localPosition.x - UnityEngine.Random.Range(15f, 20.5f);
            temp1.y = transform.localPosition.y + UnityEngine.Random.Range(-1.5f, 1.5f);
            character_transform.localPosition = temp1;



           


            // Destroys every temp-layer child whose name lacks "Bomb" and whose x is beyond the
            // tank's x minus 3.2. For example, a tank at x = 10 removes objects with x above 6.8.
            // Unity defers Destroy to the end of the frame, so childCount stays the same during
            // this loop.
            for (int i = 0; i < ddSystem.stageCtrl.cur_stage.temp_objs_layer.childCount; i++)
            {
                Transform temp_tran = ddSystem.stageCtrl.cur_stage.temp_objs_layer.GetChild(i);
                if (!temp_tran.name.Contains("Bomb"))
                {
                    if (temp_tran.localPosition.x > transform.localPosition.x - 3.2f)
                    {
                        Destroy(temp_tran.gameObject);
                    }
                }
            }
	}

    }
}
