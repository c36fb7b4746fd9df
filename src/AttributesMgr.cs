/*
 * Holds three inspector-filled pools of equipment attributes, one per rarity tier, and returns a
 * random entry from the chosen pool; Equipment.InitAttribute draws from them under a shared seed
 * and clones what it gets.
 */
using UnityEngine;
using Solvenex;

namespace Solvenex
{
	public class AttributesMgr : MonoBehaviour {
		public Equipment.EquipAttribute[] attribute_rare1;
		public Equipment.EquipAttribute[] attribute_rare2;
		public Equipment.EquipAttribute[] attribute_rare3;
		
		// Use this for initialization
		void Start () {
		}
		
		/// <summary>
		/// Random.Range with int bounds excludes the maximum, so a pool of 4 yields index 0 to 3;
		/// each pool needs at least one entry.
		/// </summary>
		public Equipment.EquipAttribute getRandomAttrRare1()
		{
			int index = Random.Range(0,attribute_rare1.Length);
			Equipment.EquipAttribute attr = attribute_rare1[index];
			return attr;
		}
		
		public Equipment.EquipAttribute getRandomAttrRare2()
		{
			int index = Random.Range(0,attribute_rare2.Length);
			Equipment.EquipAttribute attr = attribute_rare2[index];
			return attr;
		}
		
		public Equipment.EquipAttribute getRandomAttrRare3()
		{
			int index = Random.Range(0,attribute_rare3.Length);
			Equipment.EquipAttribute attr = attribute_rare3[index];
			return attr;
		}
	}
}
