using UnityEngine;
using System.Collections.Generic;



namespace Solvenex
{
/// <summary>
/// For Manage Prpos 
/// this script attach in level_1 manager gameObject 
/// </summary>
public class PropsMgr : MonoBehaviour
{
	
	DDSystem ddSystem;

	/*Active Item*/
	public List<Props> active_level_1_list;
	public List<Props> active_level_2_list;
	public List<Props> active_level_3_list;
	public List<Props> active_level_4_list;
	public List<Props> active_level_5_list;
	public List<int>   active_weight_list;

	/*Passive Item*/
	public List<Props> passive_elf_list ;
	public List<Props> passive_common_list;
	public List<Props> passive_treasure_list;

	/// <summary>
	/// Props whose drop state is gated by unlocking; every entry starts unable to drop until
	/// unlocked.
	/// </summary>
	public List<Props> lock_list;
	#region
	void Start () 
	{
		// Must run before any stage-based query, since those read ddSystem.stageCtrl.
		ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
		ResetUnLockProps ();
	}

	#endregion

	/// <summary>
	/// Sets every prop in lock_list back to not droppable, so only later unlocks make them drop.
	/// </summary>
	public void ResetUnLockProps()
	{
		int lockSize = lock_list.Count;
		for(int i=0; i<lockSize; ++i)
		{
			lock_list [i].isCanDrop = false;
		}
	}
	/// <summary>
	/// Uns the lock props.
	/// List<string>string path
	/// </summary>
	/// <param name="unLock">Un lock.</param>
	public void UnLockProps( List<string> unLock )
	{
		if(null == unLock)
		{
			return;
		}
		if(unLock.Count == 0)
		{
			return;
		}

		int un_size = unLock.Count;
		for(int i=0; i<un_size; ++i)
		{

			foreach(Props pro in lock_list)
			{
				if(pro.transform.name.Equals(unLock[i]))
				{
					pro.isCanDrop = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Marks the given props as droppable and hands the same list to gameDataMgr; a null or empty
	/// list returns before gameDataMgr is called.
	/// </summary>
	public void UnLockProps( List<Props> props_list )
	{
		if (null == props_list) 
		{
			return;
		}
		if (props_list.Count == 0) 
		{
			return;
		}
		int unLockSize = props_list.Count;
		for (int i = 0; i < unLockSize; ++i) 
		{
			props_list [i].isCanDrop = true;
		}

		ddSystem.gameDataMgr.UnLockProps (props_list);
	}






	/// <summary>
	/// 
	/// Get the pass props list. 
	/// by gamesettingmgr gameround and then return the can use List<Props>
	/// </summary>
	/// <returns>the pass props list.</returns>
	/// <param name="pass_type">Pass type.</param>
	public List<Props> GetPassPropsListByGameRound( Props.PassiveType pass_type )
	{
		List<Props> propList = new List<Props> ();
		List<Props> getList  = new List<Props> ();

		#region 區分各種道具被動的類型
		switch( pass_type )
		{
		case Props.PassiveType.Common:
			getList = passive_common_list;
			break;
		case Props.PassiveType.Elf:
			getList = passive_elf_list;
			break;
		case Props.PassiveType.Treasure:
			getList = passive_treasure_list;
			break;
		default:
			getList = passive_common_list;
			break;
		}
		#endregion

		int getListSize = getList.Count;
		for( int i=0; i<getListSize; ++i)
		{
			Props p = getList[i];
			if( ( GameSettingMgr.singleton.gameRound >= p.m_dropConditions.gameRound ) &&
				( p.isCanDrop ) )
			{
				propList.Add(p);
			}
		}

		return propList;

	}

	/// <summary>
	/// Gets the pass props list by stage level. 
	/// by IngameStageModle's stagelevel and then get the right StageLevel props
	/// 並且 符合 條件 : 在 Stage level 之前的 所有別的 Stage level
	/// </summary>
	/// <returns>The pass props list by stage level.</returns>
	/// <param name="pass_type">Pass type.</param>
	public List<Props> GetPassPropsListByStageLevel( Props.PassiveType pass_type )
	{
		List<Props> propList = new List<Props> ();
		List<Props> getList  = new List<Props> ();

		#region 區分各種道具被動的類型
		switch( pass_type )
		{
		case Props.PassiveType.Common:
			getList = passive_common_list;
			break;
		case Props.PassiveType.Elf:
			getList = passive_elf_list;
			break;
		case Props.PassiveType.Treasure:
			getList = passive_treasure_list;
			break;
		default:
			getList = passive_common_list;
			break;
		}
		#endregion
		
		int getListSize = getList.Count;
		for( int i=0; i<getListSize; ++i)
		{
			Props p = getList[i];
			if( ( p.isCanDrop ) &&
				( GameSettingMgr.singleton.gameRound >= p.m_dropConditions.gameRound ) &&
				( ddSystem.stageCtrl.level >= p.m_dropConditions.stageLevel ))
			{
				propList.Add(p);
			}
		}
		
		return propList;
		
	}

	/// <summary>
	/// Looks one stage level ahead: at level 2, props needing level 3 or lower qualify.
	/// </summary>
	public List<Props> GetPassPropsListByNextStageLevel( Props.PassiveType pass_type )
	{
		List<Props> propList = new List<Props> ();
		List<Props> getList  = new List<Props> ();
		
		#region 區分各種道具被動的類型
		switch( pass_type )
		{
		case Props.PassiveType.Common:
			getList = passive_common_list;
			break;
		case Props.PassiveType.Elf:
			getList = passive_elf_list;
			break;
		case Props.PassiveType.Treasure:
			getList = passive_treasure_list;
			break;
		default:
			getList = passive_common_list;
			break;
		}
		#endregion
		
		int getListSize = getList.Count;
		for( int i=0; i<getListSize; ++i)
		{
			Props p = getList[i];
			if( ( p.isCanDrop ) &&
			   ( GameSettingMgr.singleton.gameRound >= p.m_dropConditions.gameRound ) &&
			   ( ddSystem.stageCtrl.level + 1 >= p.m_dropConditions.stageLevel ))
			{
				propList.Add(p);
			}

		}

		return propList;
		
	}

	/// <summary>
	/// Gets the pass props list by stage index. 
	/// by IngameStageModle's StageIndex and then get the right StageIndex props
	/// 並且 符合 條件 : 在 Stage index 之前 的所有別的 stage  index 
	/// 如果 解鎖 比當前關卡晚 不 觸發  (當前關卡大於解鎖關卡)
	/// </summary>
	/// <returns>The pass props list by stage index.</returns>
	/// <param name="pass_type">Pass type.</param>
	public List<Props> GetPassPropsListByStageIndex( Props.PassiveType pass_type )
	{
		List<Props> propList = new List<Props> ();
		List<Props> getList  = new List<Props> ();
		
		#region 區分各種道具被動的類型
		switch( pass_type )
		{
		case Props.PassiveType.Common:
			getList = passive_common_list;
			break;
		case Props.PassiveType.Elf:
			getList = passive_elf_list;
			break;
		case Props.PassiveType.Treasure:
			getList = passive_treasure_list;
			break;
		default:
			getList = passive_common_list;
			break;
		}
		#endregion
		
		int getListSize = getList.Count;
		for( int i=0; i<getListSize; ++i)
		{
			Props p = getList[i];

			if( ( p.isCanDrop ) &&
			   ( GameSettingMgr.singleton.gameRound >= p.m_dropConditions.gameRound ) &&
			   ( ( ddSystem.stageCtrl.level > p.m_dropConditions.stageLevel ) ||
			     ( ddSystem.stageCtrl.level == p.m_dropConditions.stageLevel &&
			       ddSystem.stageCtrl.stageIndex >= p.m_dropConditions.stageIndex ) )   ) 
			{
				propList.Add(p);
			}
		}
		
		return propList;
		
	}


	//============================================== All props
	//common
	/// <summary>
	/// Gets the common props by type.
	/// and return the List<Props> 
	/// </summary>
	/// <returns>The common props by type.</returns>
	/// <param name="common_category">Common_category.</param>
	public Props getCommonPropsCloneByType(Props.CommonCategory common_category)
	{

		int size = passive_common_list.Count;
		Props p = null;

		for (int i = 0; i < size; ++i) 
		{
			if( passive_common_list[i].common_category == common_category )
			{
				p = passive_common_list[i];
				break;
			}
		}
		if( null == p )
		{
			return null;
		}
		Props clone_p = Instantiate (p) as Props;
		// Unity appends "(Clone)" to instantiated names; it is stripped so the clone keeps the
		// prefab's name, the same name UnLockProps matches on.
		clone_p.transform.name = clone_p.transform.name.Replace ("(Clone)", string.Empty);
		
		return clone_p;
		
	}


	/// <summary>
	/// Gets all common props clone by random.
	/// </summary>
	/// <returns>The all common props clone by random.</returns>
	public Props getAllCommonPropsCloneByRandom()
	{
		// The int overload of Random.Range excludes the maximum, so the index stays inside the
		// list.
		int index = Random.Range (0, passive_common_list.Count);
		
		Props getProps = passive_common_list[index];
		
		Props p = UnityEngine.Object.Instantiate (getProps) as Props;
		p.transform.name = p.transform.name.Replace ("(Clone)", string.Empty);
		
		return p;
		
	}

	//elf
	/// <summary>
	/// Gets the elf props by type.
	/// and return the List<Props> 
	/// </summary>
	/// <returns>The elf props by type.</returns>
	/// <param name="elf_category">Elf_category.</param>
	public Props getElfPropsCloneByType(Props.ElfCategory elf_category)
	{
		
		int size = passive_elf_list.Count;
		Props p = null;
		
		for (int i = 0; i < size; ++i) 
		{
			if( passive_elf_list[i].elf_category == elf_category )
			{
				p = passive_elf_list[i];
				break;
			}
		}
		if( null == p )
		{
			return null;
		}
		Props clone_p = Instantiate (p) as Props;
		clone_p.transform.name = clone_p.transform.name.Replace ("(Clone)", string.Empty);
		
		return clone_p;
		
	}
	/// <summary>
	/// Gets all elf props clone by random.
	/// </summary>
	/// <returns>The all elf props clone by random.</returns>
	public Props getAllElfPropsCloneByRandom()
	{
		int index = Random.Range (0, passive_elf_list.Count);
		
		Props getProps = passive_elf_list[index];
		
		Props p = UnityEngine.Object.Instantiate (getProps) as Props;
		p.transform.name = p.transform.name.Replace ("(Clone)", string.Empty);
		
		return p;
		
	}

	//treaseure
	/// <summary>
	/// Gets the treasure clone by type.
	/// and return the List<Props> 
	/// </summary>
	/// <returns>The treasure clone by type.</returns>
	/// <param name="treasure_category">Treasure_category.</param>
	public Props getTreasureCloneByType(Props.TreasureCategory treasure_category)
	{
		
		int size = passive_treasure_list.Count;
		Props p = null;
		
		for (int i = 0; i < size; ++i) 
		{
			if( passive_treasure_list[i].treasure_category == treasure_category )
			{
				p = passive_treasure_list[i];
				break;
			}
		}
		if( null == p )
		{
			return null;
		}
		Props clone_p = Instantiate (p) as Props;
		clone_p.transform.name = clone_p.transform.name.Replace ("(Clone)", string.Empty);
		
		return clone_p;
		
	}

	/// <summary>
	/// Gets all treasure clone by random.
	/// </summary>
	/// <returns>The all treasure clone by random.</returns>
	public Props getAllTreasureCloneByRandom()
	{
		int index = Random.Range (0, passive_treasure_list.Count);
		
		Props getProps = passive_treasure_list[index];
		
		Props p = UnityEngine.Object.Instantiate (getProps) as Props;
		p.transform.name = p.transform.name.Replace ("(Clone)", string.Empty);
		
		return p;
		
	}







	/// <summary>
	/// Gets the pass props by conditon random.
	/// and return the Props
	/// </summary>
	/// <returns>The pass props by conditon random.</returns>
	/// <param name="pass_type">Pass type.</param>
	public Props GetPassPropsByConditonRandom( Props.PassiveType pass_type ,ConditionLevel level = ConditionLevel.StageIndex )
	{

		List<Props> getList = new List<Props> ();

		switch (level) 
		{
		case ConditionLevel.GameRound:
			getList = GetPassPropsListByGameRound( pass_type );
			break;
		case ConditionLevel.StageLevel:
			getList = GetPassPropsListByStageLevel( pass_type );
			break;
		case ConditionLevel.StageIndex:
			getList = GetPassPropsListByStageIndex( pass_type );
			break;
		case ConditionLevel.NextStageLevel:
			getList = GetPassPropsListByNextStageLevel( pass_type );
			break;
		default:
			getList = GetPassPropsListByStageIndex( pass_type );
			break;

		}

		if( getList.Count == 0 )
		{
			return null;
		}

		int index = Random.Range (0, getList.Count);

		Props getProps = getList[ index ];

		Props p = UnityEngine.Object.Instantiate (getProps) as Props;
		p.transform.name = p.transform.name.Replace ("(Clone)", string.Empty);
		
		return p;
	}




	/// <summary>
	/// Gets the actived props list by type.
	/// </summary>
	/// <returns>The actived props list by type.</returns>
	/// <param name="type">Type.</param>
	public List<Props> GetActivedPropsByType( Props.ActiveCategory type )
	{
		bool isFind = false;
		Props found = null;

		List<Props> activeList = new List<Props> ();

		#region search list order by level 1~5

		foreach (Props p in active_level_1_list) 
		{
			if (p.active_category == type) 
			{
				isFind = true;
				found = p;
				break;
			}
		}
		if (!isFind) 
		{
			foreach (Props p in active_level_2_list) 
			{
				if (p.active_category == type) 
				{
					isFind = true;
					found = p;
					break;
				}
			}
		}
		if (!isFind) 
		{
			foreach (Props p in active_level_3_list) 
			{
				if (p.active_category == type) 
				{
					isFind = true;
					found = p;
					break;
				}
			}
		}
		if (!isFind) 
		{
			foreach (Props p in active_level_4_list) 
			{
				if (p.active_category == type) 
				{
					isFind = true;
					found = p;
					break;
				}
			}
		}
		if (!isFind) 
		{
			foreach (Props p in active_level_5_list) 
			{
				if (p.active_category == type) 
				{
					isFind = true;
					found = p;
					break;
				}
			}
		}

		#endregion

		if (found != null) 
		{
			int dropNum = found.drop_num;
			for( int i=0; i<dropNum; ++i)
			{
				Props p = UnityEngine.Object.Instantiate (found) as Props;
				p.transform.name = p.transform.name.Replace ("(Clone)", string.Empty);
				activeList.Add( p );
			}
		}


		return activeList;
	}



	/// <summary>
	/// Picks a level by weight: with weights 50,30,20 the roll is 0..99, and 0-49 gives level 0,
	/// 50-79 level 1, 80-99 level 2.
	/// </summary>
	public List<Props> GetActivePropsByRandom()
	{
		List<Props> getActiveList = new List<Props>();

		//============= 依照權重 取得 level 道具  
		int weight_all_size = 0;
		for (int i = 0; i < active_weight_list.Count; ++i) 
		{
			weight_all_size += active_weight_list [i];
		}
		int random_wight = UnityEngine.Random.Range (0, weight_all_size);
		// Assumes active_weight_list holds at least one entry and at most five, one for each level
		// list.
		int sum_wight    = active_weight_list [0];
		for (int i = 1; i <= active_weight_list.Count; ++i) 
		{
			// Strict less-than keeps each level's share equal to its weight, since Random.Range
			// never returns the total.
			if (random_wight < sum_wight)
			{
				return GetActivePropsByLevel (i-1);
			} 
			else
			{
				if(i == active_weight_list.Count)
				{
					Debug.LogError("active drop error");
				}
				sum_wight += active_weight_list [i];

			}
		}
		Debug.LogError("active drop error");


		return getActiveList;
	}


	/// <summary>
	/// 
	/// Gets the actived props by level.
	/// </summary>
	/// <returns>The actived props by level.</returns>
	/// <param name="level">Level.</param>
	public List<Props> GetActivePropsByLevel(int level)
	{		
		List<Props> level_list = new List<Props> ();
		List<Props> active_drop_list = new List<Props> ();

		switch (level) 
		{
		case 0:
			level_list = active_level_1_list;
			break;
		case 1:
			level_list = active_level_2_list;
			break;
		case 2:
			level_list = active_level_3_list;
			break;
		case 3:
			level_list = active_level_4_list;
			break;
		case 4:
			level_list = active_level_5_list;
			break;
		}

		for (int i = 0; i < level_list.Count; ++i) 
		{
			Props p = level_list [i];
			// Active props check unlock state and stage level only, not game round or stage index.
			if(p.isCanDrop && ddSystem.stageCtrl.level >= p.m_dropConditions.stageLevel)
			{
				active_drop_list.Add(p);
			}
		}


		int index = Random.Range (0, active_drop_list.Count);
		List<Props> activeList = new List<Props> ();

		if (active_drop_list.Count > 0) 
		{
			// The chosen prop is cloned drop_num times, so every returned entry is the same kind.
			int dropNum = active_drop_list[index].drop_num;
			for( int i=0; i<dropNum; ++i)
			{
				Props p = UnityEngine.Object.Instantiate (active_drop_list[index]) as Props;
				p.transform.name = p.transform.name.Replace ("(Clone)", string.Empty);
				activeList.Add( p );
			}
			
			return activeList;
		}

		Debug.LogError("Error active item "+level);
		return activeList;
	}


}
}
