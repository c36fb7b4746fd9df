/*
 * Builds a list of MonsterData from the direct children of this object in Awake, in hierarchy
 * order. getMonsterData searches that list linearly and returns the first entry whose Name matches
 * exactly, or null if none does. getAllMonstersName returns the names in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
	/// <summary>
	/// 用以存储怪物动态创建的需要的数据，注意专家AI类型的boss，也在其中
	/// </summary>
	public class MonsterDataMgr : MonoBehaviour {


		List<MonsterData> monsterDatas;
		public List<MonsterData> MonsterDatas
		{
			get
			{
				return monsterDatas;
			}
		}

		void Awake () 
		{
			init();
		}
		
		// Use this for initialization
		void Start () {
		
		}

		public void init()
		{
			monsterDatas = new List<MonsterData>();
			for(int i = 0;i<transform.childCount;i++)
			{
				// A child without a MonsterData component still adds an entry, and that entry is
				// null.
				MonsterData data = transform.GetChild(i).GetComponent<MonsterData>();
				monsterDatas.Add(data);
			}
		}

		public MonsterData getMonsterData(string monster_name)
		{
			for(int i = 0;i<monsterDatas.Count;i++)
			{
				if(monsterDatas[i].Name.Equals(monster_name))
				{
					return monsterDatas[i];
				}
			}
			return null;
		}

		public string[] getAllMonstersName()
		{
			string[] allmonsters = new string[monsterDatas.Count];
			for(int i = 0;i<monsterDatas.Count;i++)
			{
				allmonsters[i] = monsterDatas[i].Name;
			}
			return allmonsters;
		}
	}
}
