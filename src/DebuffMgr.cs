/*
 * Pools the four debuff kinds. Each getter hands out the first instance marked canReuse, or clones
 * the prefab. It then calls reuseDebuff and activates the instance, and the caller must attach it
 * under a creature. Each frame, Update finds finished, initialized instances that are not yet
 * reusable and adds to their canReuse_timer. After more than 2 seconds it marks them reusable,
 * moves them back under this manager and deactivates them. The lists only grow, and a warning is
 * logged once any passes 50.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Solvenex
{
	public class DebuffMgr : MonoBehaviour
	{
		/// <summary>
		/// Each prefab must carry the matching Debuff subclass, because the GetComponent result is
		/// used without a check.
		/// </summary>
		public GameObject debuff_poinsoned_prefab;
		public GameObject debuff_burned_prefab;
		public GameObject debuff_freezing_prefab;
		public GameObject debuff_electrical_preafb;


		/// <summary>
		/// Each list holds every instance ever made of its kind, whether active or pooled.
		/// </summary>
		private List<DebuffPoinsoned> poinsoned_objs;
		private List<DebuffBurned> burned_objs;
		private List<DebuffFreezing> freezing_objs;
		private List<DebuffElectrical> electrical_objs;

		void Awake()
		{
			poinsoned_objs = new List<DebuffPoinsoned>();
			burned_objs = new List<DebuffBurned>();
			freezing_objs = new List<DebuffFreezing>();
			electrical_objs = new List<DebuffElectrical>();
		}

		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
			// List.Remove takes out at most one null entry per list per frame, so the loops below
			// also check each element for null.
			poinsoned_objs.Remove(null);
			burned_objs.Remove(null);
			freezing_objs.Remove(null);

			for(int i = 0; i < poinsoned_objs.Count;i ++)
			{
				DebuffPoinsoned tempPoinsoned = poinsoned_objs[i];
				// Only finished, initialized instances that are not yet reusable start their
				// cooldown. A freshly handed-out instance has isOver false and needInit true, so
				// it is skipped.
				if(null != tempPoinsoned && tempPoinsoned.isOver && !tempPoinsoned.canReuse && !tempPoinsoned.NeedInit)
				{
					tempPoinsoned.canReuse_timer += Time.deltaTime;
					// At 60 frames per second, each frame adds about 0.0167, so the cooldown takes
					// roughly 121 frames.
					if(tempPoinsoned.canReuse_timer > 2)
					{
						tempPoinsoned.setCanReuse();
						// Moving the instance under the manager detaches it from the creature, and
						// deactivating it stops its Update until it is handed out again.
						tempPoinsoned.transform.parent = transform;
						tempPoinsoned.transform.localPosition = Vector3.zero;
						tempPoinsoned.gameObject.SetActive(false);
					}
				}
			}

			for(int i = 0; i < burned_objs.Count;i ++)
			{
				DebuffBurned tempBurned = burned_objs[i];
				if(null != tempBurned && tempBurned.isOver && !tempBurned.canReuse && !tempBurned.NeedInit)
				{
					tempBurned.canReuse_timer += Time.deltaTime;
					if(tempBurned.canReuse_timer > 2)
					{
						tempBurned.setCanReuse();
						tempBurned.transform.parent = transform;
						tempBurned.transform.localPosition = Vector3.zero;
						tempBurned.gameObject.SetActive(false);
					}
				}
			}

			for(int i = 0; i < freezing_objs.Count;i ++)
			{
				DebuffFreezing tempFreezing = freezing_objs[i];
				if(null != tempFreezing && tempFreezing.isOver && !tempFreezing.canReuse && !tempFreezing.NeedInit)
				{
					tempFreezing.canReuse_timer += Time.deltaTime;
					if(tempFreezing.canReuse_timer > 2)
					{
						tempFreezing.setCanReuse();
						tempFreezing.transform.parent = transform;
						tempFreezing.transform.localPosition = Vector3.zero;
						tempFreezing.gameObject.SetActive(false);
					}
				}
			}

			for(int i = 0; i < electrical_objs.Count;i ++)
			{
				DebuffElectrical tempElectrical = electrical_objs[i];
				if(null != tempElectrical && tempElectrical.isOver && !tempElectrical.canReuse && !tempElectrical.NeedInit)
				{
					tempElectrical.canReuse_timer += Time.deltaTime;
					if(tempElectrical.canReuse_timer > 2)
					{
						tempElectrical.setCanReuse();
						tempElectrical.transform.parent = transform;
						tempElectrical.transform.localPosition = Vector3.zero;
						tempElectrical.gameObject.SetActive(false);
					}
				}
			}

			// Only logs, and puts no cap on the number of instances.
			if(poinsoned_objs.Count > 50 || burned_objs.Count > 50 || freezing_objs.Count > 50 || electrical_objs.Count > 50 )
			{
				Debug.Log("DebuffMgr objs count is too many. May be a Bug! ");
			}
		}

		/// <summary>
		/// Searches in list order, so the oldest reusable instance is handed out first. reuseDebuff
		/// clears canReuse, so that instance cannot be handed out again until it finishes and cools
		/// down.
		/// </summary>
		public DebuffPoinsoned getDebuffPoinsonedInCache()
		{
			DebuffPoinsoned tempDebuff_poinsoned = null;
			for(int i = 0; i < poinsoned_objs.Count;i ++)
			{
				DebuffPoinsoned temp = poinsoned_objs[i];
				if(null != temp && temp.canReuse)
				{
					tempDebuff_poinsoned = temp;
					break;
				}
			}

			if(null == tempDebuff_poinsoned)
			{
				tempDebuff_poinsoned = ((GameObject)Instantiate(debuff_poinsoned_prefab)).GetComponent<DebuffPoinsoned>();
				// Strips the suffix Unity appends to cloned object names.
				tempDebuff_poinsoned.name = tempDebuff_poinsoned.name.Replace("(Clone)",string.Empty);
				poinsoned_objs.Add(tempDebuff_poinsoned);
			}

			// The instance comes back active but with needInit set, so its effect starts only
			// after the caller gives it a creature parent.
			tempDebuff_poinsoned.reuseDebuff();
			tempDebuff_poinsoned.gameObject.SetActive(true);
			return tempDebuff_poinsoned;
		}

		/// <summary>
		/// Same search, clone and reset steps as the poisoned getter, using the burned list and
		/// prefab.
		/// </summary>
		public DebuffBurned getDebuffBurnedInCache()
		{
			DebuffBurned tempBurned = null;
			for(int i = 0; i < burned_objs.Count;i ++)
			{
				DebuffBurned temp = burned_objs[i];
				if(null != temp && temp.canReuse)
				{
					tempBurned = temp;
					break;
				}
			}
			
			if(null == tempBurned)
			{
				tempBurned = ((GameObject)Instantiate(debuff_burned_prefab)).GetComponent<DebuffBurned>();
                tempBurned.name = tempBurned.name.Replace("(Clone)", string.Empty);
				burned_objs.Add(tempBurned);
			}
			
			tempBurned.reuseDebuff();
			tempBurned.gameObject.SetActive(true);
			return tempBurned;
		}

		/// <summary>
		/// Same steps for freezing. The caller should attach the instance before its PreInit runs,
		/// since that method reads the grandparent.
		/// </summary>
		public DebuffFreezing getDebuffFreezingInCache()
		{
			DebuffFreezing tempFreezing = null;
			for(int i = 0; i < freezing_objs.Count;i ++)
			{
				DebuffFreezing temp = freezing_objs[i];
				if(null != temp && temp.canReuse)
				{
					tempFreezing = temp;
					break;
				}
			}
			
			if(null == tempFreezing)
			{
				tempFreezing = ((GameObject)Instantiate(debuff_freezing_prefab)).GetComponent<DebuffFreezing>();
                tempFreezing.name = tempFreezing.name.Replace("(Clone)", string.Empty);
                freezing_objs.Add(tempFreezing);
			}
			
			tempFreezing.reuseDebuff();
			tempFreezing.gameObject.SetActive(true);
			return tempFreezing;
		}

		/// <summary>
		/// Same steps for electrical. The returned instance's PreInit needs both the creature
		/// hierarchy and the particle_sys reference in place.
		/// </summary>
		public DebuffElectrical getDebuffElectricalInCache()
		{
			DebuffElectrical tempElectrical = null;
			for(int i = 0; i < electrical_objs.Count;i ++)
			{
				DebuffElectrical temp = electrical_objs[i];
				if(null != temp && temp.canReuse)
				{
					tempElectrical = temp;
					break;
				}
			}

            if (null == tempElectrical)
            {
                tempElectrical = ((GameObject)Instantiate(debuff_electrical_preafb)).GetComponent<DebuffElectrical>();
                tempElectrical.name = tempElectrical.name.Replace("(Clone)", string.Empty);
                electrical_objs.Add(tempElectrical);
            }
			
			tempElectrical.reuseDebuff();
			tempElectrical.gameObject.SetActive(true);
			return tempElectrical;
		}

	}
}
