/*
 * Describes an item that is worn as armor or wielded as a weapon, and rolls its extra attributes
 * and weapon skill identically on every peer. On the server Start copies the current Random seed
 * into the synced sync_seed; once a peer's Update sees a non-zero seed it runs InitAttribute once.
 * That method reseeds Unity's Random, rolls the three rarity chances against AttributesMgr and,
 * for weapons, picks a skill, then restores the old seed. GetIntro renders the rolled attributes
 * as rich text, and getValueForAttrType totals one attribute type across all sources.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using Solvenex;


namespace Solvenex
{
	public class Equipment : Item {

        public GameObject main_hand_prefab;
        public GameObject off_hand_prefab;

        public Sprite helmet_sprite;//帽子
        public Sprite haircut_sprite;//頭髮
        public Sprite clothes_sprite;//衣服
        public Sprite shoulder_sprite;//肩甲
        public Sprite glove_sprite;//手套
        public Sprite shoes_sprite;//鞋子

		public enum EquipType {
			WEAPON, ARMOR
		}
		public enum EquipCategory {
			TWO_HANDED_MELEE,SINGLE_HANDED_MELEE,STAFF,LIGHT,NORMAL,HEAVY,GUN,SPEAR,Dual_Sword,Bow
		}

		public EquipType type;

		public enum EquipAttributeType
		{
			ATTACK = 0,
			DEFENCE = 1,
			HP = 2,
			CRITICAL=3,
			ReductionOfCD=4,
			Speed=5
		}

		[System.Serializable]
		public class EquipAttribute
		{
			public EquipAttributeType type;
			public int value;
			public string reserve;
			
			public EquipAttribute clone()
			{
				EquipAttribute newAttr = new EquipAttribute(){type = this.type, value = this.value, reserve = this.reserve};
				return newAttr;
			}
		}
		public EquipCategory category;
		//保留参数(填写\n区分)
		public string reserve;
		public List<EquipAttribute> basicAttributes;
		public List<EquipAttribute> weaponAdditionAttributes;
		/// <summary>
		/// Weapon categories that unlock weaponAdditionAttributes on this armor; see
		/// getValueForAttrType.
		/// </summary>
		public List<EquipCategory> weaponCategory_of_additionAttributes;
		/// <summary>
		/// Filled only by InitAttribute from the synced seed, so each instance starts empty and
		/// builds its own list.
		/// </summary>
		[System.NonSerialized]
		public List<EquipAttribute> appendAttributes = new List<EquipAttribute>();
		/// <summary>
		/// Percent chances of rolling one attribute from the matching AttributesMgr pool: 0 skips
		/// the roll and consumes no random number, 100 or more always adds one.
		/// </summary>
		public int appendRandomAttr1;
		public int appendRandomAttr2;
		public int appendRandomAttr3;
		[System.NonSerialized]
		public EquipAttribute enchantAttribute = null;
		public GameObject fly_prefab;
		public bool isRandomSkill = false;			// 是否随机赋予技能，在编辑器变量上实现，目前只有武器使用
		[HideInInspector]
		public string skill = string.Empty;
		
		/// <summary>
		/// Set on the server and replicated, so clients reproduce the same roll; 0 means not yet
		/// seeded.
		/// </summary>
		[SyncVar]
		private int sync_seed;

		public bool isCanDrop = true;

		private bool isInt = false;  // 是否已初始化randomAttribute

		// Use this for initialization
		protected override void Start () {
			base.Start();
			// Only the server seeds, and only while unset; clients wait for the replicated value.
			if( base.isServer && 0 == sync_seed )
			{
				init();
			}
		}

		protected override void Update()
		{
			base.Update();
			// Update意味着是服务器已经将seed同步下来了
			if ( false == isInt && 0 != sync_seed )
			{
				// The flag is set first so InitAttribute runs once per instance although Update
				// keeps running.
				isInt = true;
				InitAttribute();
			}
		}

		#region 继承自Item
		public override string GetIntro()
		{
			GameLanguage gl = GameSettingMgr.singleton.language;
			string basicText = intro[ gl ] + "\n";
			if ( null != GetComponent<ActionInfo>() )
			{
				// The intro text is a format string; {0} receives the skill name when an
				// ActionInfo is attached, such as one cloned in InitAttribute.
				basicText = string.Format( basicText, GetComponent<ActionInfo>().GetSkillName );
			}

			// 浮动属性的显示
			string addativeText = string.Empty;
			if ( appendAttributes.Count > 0 )
			{
				addativeText = "<color=yellow>";
				addativeText += ddSystem.equipMgr.appendAttributeIntro[ gl ];
				// Each attribute adds its localized name, indexed by the enum's int value, then
				// its value; only positive values get an added "+", so ATTACK 12 prints "+12" and
				// -3 prints "-3", and critical adds "%".
				foreach ( var attr in appendAttributes )
				{
					if( attr.type == EquipAttributeType.ReductionOfCD )
					{
						// Cooldown reduction shows its sign inverted: value 10 prints "-10%",
						// value -5 prints "+5%".
						addativeText = addativeText +ddSystem.equipMgr.attributeTypeNameList[ (int)(attr.type) ][ gl ] + ( attr.value > 0 ? "-":"+" )  +  Mathf.Abs( attr.value ) + "%" ;
					}
					else if(attr.type == EquipAttributeType.CRITICAL)
						addativeText = addativeText +ddSystem.equipMgr.attributeTypeNameList[ (int)(attr.type) ][ gl ] + ( attr.value > 0 ? "+":"" )  +  attr.value +  "%" ;
					else
						addativeText =addativeText +ddSystem.equipMgr.attributeTypeNameList[ (int)(attr.type) ][ gl ] + ( attr.value > 0 ? "+":"" )  +  attr.value;
				}
				addativeText += "</color>\n";
			}

			return basicText + addativeText;
		}

		/// <summary>
		/// item data on local
		/// </summary>
		public override bool PickUpOnLocal( NetworkInstanceId player_id )
		{
			// A refused base pickup returns before the sound, so the sound plays only for accepted
			// pickups.
			if ( !base.PickUpOnLocal( player_id ) )
			{
				return false;
			}

			ddSystem.audioMgr.playSoundEffect( AudioCategory.pickup_equip.ToString( ), false, false, true );
			return true;
		}
		#endregion

		private void InitAttribute()
		{
			// Unity's Random is global; restoring the saved seed at the end keeps this reseeding
			// from shaping the sequence other code sees afterwards.
			int oldseed = UnityEngine.Random.seed;
			// With the same seed every peer gets the same dice below, so all build identical
			// appendAttributes and skill, given the same tier chances, pools and fixed roll order.
			UnityEngine.Random.seed = sync_seed;
			
			// ddSystem is resolved from the "system" object here if it is still null.
			if ( null == ddSystem ) {
				ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
			}
			
			AttributesMgr attrMgr = ddSystem.attrsMgr;
			if( appendRandomAttr1 != 0 )
			{
				// Range(0,100) yields 0 to 99, so with appendRandomAttr1 = 30 the attribute is
				// added for 30 of the 100 values.
				int dice = UnityEngine.Random.Range( 0, 100 );
				if( dice < appendRandomAttr1 )
				{
					EquipAttribute attr = attrMgr.getRandomAttrRare1();
					// The pool entry is cloned so changes to this item's attribute never reach the
					// shared AttributesMgr entry.
					appendAttributes.Add( attr.clone() );
				}
			}
			if( appendRandomAttr2 != 0 )
			{
				int dice = UnityEngine.Random.Range( 0, 100 );
				if( dice < appendRandomAttr2 )
				{
					EquipAttribute attr = attrMgr.getRandomAttrRare2();
					appendAttributes.Add( attr.clone() );
				}
			}
			if( appendRandomAttr3 != 0 )
			{
				int dice = UnityEngine.Random.Range( 0, 100 );
				if( dice < appendRandomAttr3 )
				{
					EquipAttribute attr = attrMgr.getRandomAttrRare3();
					appendAttributes.Add( attr.clone() );
				}
			}
			if( type == EquipType.WEAPON )
			{
				List<ActionInfo> villagerSkillList =  ddSystem.actionMgr.GetSkillListByType( this.category );
				if( isRandomSkill && null != villagerSkillList && villagerSkillList.Count > 0 )				// 是否需要觉得装备带有随机技能，目前村民武器需要随机技能
				{
					// This draw comes after the three tier rolls in the seeded sequence, so every
					// peer picks the same skill name.
					int r = UnityEngine.Random.Range( 0, villagerSkillList.Count );
					ActionInfo a = villagerSkillList[ r ];
					skill = a.gameObject.name;
				}
				
				if( skill != " " && null != villagerSkillList )
				{
					// This loop runs only when villagerSkillList exists and skill is not a single
					// space.
					foreach( ActionInfo ai in villagerSkillList )
					{
						if( ai.name.Equals( skill ) )
						{
							// The matching template ActionInfo is copied into a new component on
							// this item; only the first name match is used.
							this.gameObject.AddComponent< ActionInfo >( ).Clone( ai );
							break;
						}
					}
				}
			}
			
			UnityEngine.Random.seed = oldseed;
		}

		/// <summary>
		/// Attaches the ActionInfo named by skill without reseeding or rolling attributes; it looks
		/// up ddSystem again on each call and iterates the category list directly.
		/// </summary>
		public void InitSkill()
		{
			if( skill != " " )
			{
				ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();

				List<ActionInfo> villagerSkillList =  ddSystem.actionMgr.GetSkillListByType( this.category );
				foreach( ActionInfo ai in villagerSkillList )
				{
					if( ai.name.Equals( skill ) )
					{
						this.gameObject.AddComponent< ActionInfo >( ).Clone( ai );
						break;
					}
				}
			}
		}

		public void init()
		{
			// A current global seed of 0 would leave sync_seed at 0, which Update treats as not
			// yet seeded.
			this.sync_seed = Random.seed;
		}
		
		public override void UseItem (int seed)
		{
			base.UseItem (seed);
			
			// After the base handling the item goes to its owner as armor or weapon, so owner must
			// be set.
			switch( type )
			{
			case EquipType.ARMOR:
				owner.ChangeArmor(this);
				break;
			case EquipType.WEAPON:
				owner.ChangeWeapon(this);
				break;
			}
		}
		
		/// <summary>
		/// Sums one attribute type over base, rolled, armor bonus and enchant values; e.g. DEFENCE
		/// 5 base + 3 rolled + 2 bonus (armor whose owner holds a listed weapon category) with no
		/// enchant gives 10. Armor needs an owner here.
		/// </summary>
		public int getValueForAttrType( EquipAttributeType type )
		{
			int value = 0;
			foreach( var attr in basicAttributes )
			{
				if( attr.type == type )
				{
					value +=  attr.value;
				}
			}
			foreach( var attr in appendAttributes )
			{
				if( attr.type == type )
				{
					value +=  attr.value;
				}
			}
			// 如果是防具
			if( this.type == EquipType.ARMOR )
			{
				// 如果正在装备武器
				if( null != owner.Weapon )
				{
					// Any single listed category matching the owner's weapon unlocks the whole
					// bonus list; repeated categories change nothing.
					bool isMath = false;
					// 防具的加成列表中有和武器的属性列表中的类型吗
					foreach ( var weaponCategory in weaponCategory_of_additionAttributes )
					{
						if( owner.Weapon.category == weaponCategory )
						{
							// 说明匹配，需要加防具的加成属性
							isMath = true;
							break;
						}
					}
					if( isMath )
					{
						foreach( var attr in weaponAdditionAttributes )
						{
							if( attr.type == type )
							{
								value +=  attr.value;
							}
						}
					}
				}
			}

			// enchantAttribute stays null unless assigned, and then adds nothing.
			if( null != this.enchantAttribute && this.enchantAttribute.type == type )
			{
				value += this.enchantAttribute.value;
			}

			return value;
		}
	}
}
