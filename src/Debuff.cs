/*
 * Runs a timed status effect on the creature it is attached under. The creature sits two parent
 * levels above the debuff. Update retries init each frame until that hierarchy exists, then
 * notifies the creature once. After that it advances a duration timer and a tick timer: takeEffect
 * fires every takeEffect_interval, and takeEffect then debuffOver fire once the duration is
 * passed. Subclasses set debuff_type in Start and override init, takeEffect and debuffOver.
 * isOver, canReuse and canReuse_timer are shared with DebuffMgr, which recycles finished instances
 * and calls reuseDebuff so init runs again under a new creature.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex
{
	public class Debuff : MonoBehaviour
	{
	    /// <summary>
	    /// Plain record of a debuff's type, damage, total duration and tick interval. The factories
	    /// fill it with per-type defaults, but Debuff itself builds its own record in init and
	    /// ResetDuration from its inspector fields.
	    /// </summary>
	    public class DebuffInfo
	    {
			public DebuffType debuffType;
			public int damage;
			public float duration_time;
			public float interval;

			/// <summary>
			/// The default burn lasts 4 seconds with one tick per second.
			/// </summary>
			public static DebuffInfo getBurnedInstance(int damage, float duration = 4, float interval = 1)
			{
				DebuffInfo info = new DebuffInfo();
				info.debuffType = DebuffType.Burned;
				info.damage = damage;
				info.duration_time = duration;
				info.interval = interval;
				return info;
			}

			/// <summary>
			/// The electrical default is the shortest and fastest: 2 seconds at 0.2 seconds per
			/// tick, about ten ticks.
			/// </summary>
			public static DebuffInfo getElectricalInstance(int damage, float duration = 2, float interval = 0.2f)
			{
				DebuffInfo info = new DebuffInfo();
				info.debuffType = DebuffType.Electrical;
				info.damage = damage;
				info.duration_time = duration;
				info.interval = interval;
				return info;
			}

			public static DebuffInfo getFreezingInstance(int damage, float duration = 5, float interval = 2f)
			{
				DebuffInfo info = new DebuffInfo();
				info.debuffType = DebuffType.Freezing;
				info.damage = damage;
				info.duration_time = duration;
				info.interval = interval;
				return info;
			}

			public static DebuffInfo getPoisonedInstance(int damage, float duration = 4, float interval = 1)
			{
				DebuffInfo info = new DebuffInfo();
				info.debuffType = DebuffType.Poisoned;
				info.damage = damage;
				info.duration_time = duration;
				info.interval = interval;
				return info;
			}
		}

		/// <summary>
		/// None is the starting value of debuff_type until a subclass's Start replaces it.
		/// </summary>
		public enum DebuffType
		{
			Burned = 0,
			Freezing = 1, 
			Poisoned = 2, 
			Electrical = 3,
			None = 4, 
		}


		protected DDSystem ddSystem;
		protected Creature creature;
		protected Transform noumenon;
		protected DamageInfo damageInfo;


		/// <summary>
		/// These inspector values are copied into debuffInfo on each successful init. ResetDuration
		/// can later replace only the duration.
		/// </summary>
		public int damage_value;
		public float duration_time = 5;
		public float takeEffect_interval = 0.5f;
		/// <summary>
		/// duration_timer counts up toward debuffInfo.duration_time. takeEffect_timer counts up to
		/// takeEffect_interval and restarts at 0.
		/// </summary>
		protected float duration_timer = 0;
		protected float takeEffect_timer = 0;
		[System.NonSerialized]
		public bool isOver = false;
		[System.NonSerialized]
        public bool canReuse = false;
        [System.NonSerialized]
        public float canReuse_timer = 0;
		/// <summary>
		/// Stays true until init finds both a parent and a grandparent. While it is true,
		/// debuffOver and the DebuffMgr cooldown both ignore this instance.
		/// </summary>
		protected bool needInit = true;
	    protected DebuffInfo debuffInfo = null;
	    protected DebuffType debuff_type = DebuffType.None;

	    public bool NeedInit
	    {
	        get { return needInit; }
	    }

	    protected virtual void Start()
	    {
	        // Start runs before the first Update, so ddSystem is set before any init or takeEffect
	        // in subclasses uses it.
	        ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
	    }

		protected virtual void Update()
		{
			// DebufferTrigger fires only on the frame when init succeeds, not on frames where it
			// keeps waiting for a parent.
			if(needInit)
			{
				init();
			    if (!needInit)
			    {
			        DebufferTrigger();
			    }
			}


            if (debuffInfo != null)
			{
				// Setting the timer to the full duration makes the next step exceed it, so a dead
				// creature gets one last takeEffect and debuffOver in this same frame.
				if(!creature.isAlive) 
				{
					duration_timer = debuffInfo.duration_time;
				}
	
				// duration update
				if(!isOver)
				{
					duration_timer += Time.deltaTime;
	
					if(duration_timer > debuffInfo.duration_time) 
					{
						takeEffect();
						debuffOver();
					}
	
					// The tick timer starts at 0.618 of the interval. With 0.5 seconds, the first
					// tick comes after about 0.19 seconds and every 0.5 seconds after that.
					takeEffect_timer += Time.deltaTime;
					// take effect func ( e.g. : burned damage ) update
					if(takeEffect_timer >= takeEffect_interval)
					{
						takeEffect_timer = 0;
						takeEffect();
					}
				}
			}
		}

        /// <summary>
        /// Restarts the duration count with a new length. If called before init, it builds the
        /// record from the fields. An existing record keeps its damage and interval, and Update
        /// reads takeEffect_interval rather than debuffInfo.interval.
        /// </summary>
        public void ResetDuration(float duration)
        {
            duration_timer = 0;
            if (debuffInfo == null)
            {
                debuffInfo = new DebuffInfo();
                debuffInfo.debuffType = debuff_type;
                debuffInfo.damage = damage_value;
                debuffInfo.interval = takeEffect_interval;
            }
            debuffInfo.duration_time = duration;
        }

		/// <summary>
		/// DebuffMgr calls this when handing out an instance. Setting needInit makes the next
		/// Update run init against whatever parent the caller has attached.
		/// </summary>
		public void reuseDebuff()
		{
			needInit = true;
			canReuse = false;
			isOver = false;
			canReuse_timer = 0;
		}

		protected virtual void init()
		{
			if(transform.parent == null)
			{
				// Returning here leaves needInit true, so Update tries again next frame.
				return;
			}

			if(transform.parent.parent == null)
			{
				return;
			}
			needInit = false;

			creature = transform.parent.parent.GetComponent<Creature>();
			// noumenon is looked up as a child of the intermediate parent, a sibling of this
			// debuff.
			noumenon = transform.parent.FindChild("noumenon");

			// Init needs a child named damageObject that carries a DamageInfo.
			damageInfo = transform.FindChild("damageObject").GetComponent<DamageInfo>();
			damageInfo.fell_dowm_dis = 1;

			canReuse = false;
			isOver = false;
			duration_timer = 0;
			takeEffect_timer = takeEffect_interval * 0.618f;
			canReuse_timer = 0;

            debuffInfo = new DebuffInfo();
		    debuffInfo.debuffType = debuff_type;
            debuffInfo.damage = damage_value;
            debuffInfo.duration_time = duration_time;
            debuffInfo.interval = takeEffect_interval;

		    // A monster with m_isEffectByDebuff false gets no lasting effect: only one delayed
		    // hit, then the debuff ends.
		    if (creature is Monster)
		    {
		        Monster monster = (Monster) creature;
		        if (!monster.m_isEffectByDebuff)
                {
                    StartCoroutine(CastOnceDamageDelay());
		        }
		    }
		}

		/// <summary>
		/// Waits two end-of-frame points, then hits only if damage plus defence stays below current
		/// HP. Damage 10 with defence 5 hits at 20 HP, since 15 &lt; 20, but is skipped at 15 HP.
		/// The debuff ends either way.
		/// </summary>
		private IEnumerator CastOnceDamageDelay()
		{
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            if (creature != null && damage_value + creature.propertiesInspector.defence < creature.propertiesInspector.CurrentHp)
            {
                creature.BeAttackedByDebuff(damage_value, debuff_type);
                creature.HardValueHandle(0, 0f, new Vector3(-creature.getDir(), 0, 0), 0.2f, 10);
            }

            debuffOver();
		}

	    /// <summary>
	    /// Empty hook. The electrical and freezing subclasses use it to fetch the creature before
	    /// init runs.
	    /// </summary>
	    public virtual void PreInit()
	    {
            
        }

        public void DebufferTrigger()
        {
            // Does nothing until init has set creature.
            if (creature != null)
            {
                creature.DebuffTrigger(this);
            }

        }

		/// <summary>
		/// Restarts the duration and clears the end flags without re-running init. The tick timer
		/// is left as it is.
		/// </summary>
		public void ResetTimer()
		{
			duration_timer = 0;
			canReuse = false;
			isOver = false;
		}

		//	effect execute over handle func
		public virtual void debuffOver()
		{
			// The two guards make ending happen at most once per activation and skip instances
			// that were never initialized. The rest stops every particle system under a child
			// named debuff_effect.
			if(isOver)
			{
				return;
			}
		
			if (needInit)
			{
				return;
			}
		    isOver = true;
		    needInit = false;

			Transform par = transform.FindChild("debuff_effect");
			if(par != null)
			{
				ParticleSystem[] effects = par.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem child in effects)
				{
					child.Stop();
				}
			}
		}

		// duration time interval effect func
		public virtual void takeEffect()
		{

		}

		/// <summary>
		/// DebuffMgr calls this once a finished instance has cooled down for 2 seconds.
		/// </summary>
		public virtual void setCanReuse()
		{
			canReuse = true;
		}

		void OnDestroy() 
		{
			// Ends an active debuff when it is destroyed, so the subclass's debuffOver cleanup
			// still runs.
			if(!canReuse && !needInit && !isOver)
			{
				debuffOver();
			}
		}

	    public DebuffInfo getInfo()
	    {
			// Returns null until init or ResetDuration has built the record.
			return debuffInfo;
		}
	}
}
