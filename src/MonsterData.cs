using UnityEngine;
using System.Collections.Generic;
namespace Solvenex
{
	/// <summary>
	/// 因为这些在游戏进行过程中一直不变
	/// 这些数据用以动态创建Monster
	/// 注意:挂在MonsterDataArr对象下
	/// </summary>
	public class MonsterData : MonoBehaviour {

		[System.Serializable]
		public class ActionData
		{
			public string action;
			/// <summary>
			/// hardValue together with back_dis sets how far a target is knocked back.
			/// </summary>
			public int hardValue = 1;
			public float damage_factor = 1;//伤害系数
			public float back_dis = 0.2f;//被击退距离系数，和hardValue一起确定击退距离（derectly in AI script）
			public float fell_down_dis = 2;//被击倒距离系数（derectly in AI script）
			public float damage_width = 0.2f;//攻击宽度系数，这个只在range<3的时候起作用(derectly in AI script)
			public string attack_effect = string.Empty;
		}



		public string Name;
		public int hp;
		public int attack;
		public int defence;
		public int Speed;
		public int Attack_Dis;
		/// <summary>
		/// Hidden from the Inspector but still serialized, so values set earlier stay on the
		/// object.
		/// </summary>
		[HideInInspector]
		public List<ActionData> Attack_Data;
		public string Reserve;
		public int Equip_Drop;
		void Start ()
		{

		}

	

	}
}
