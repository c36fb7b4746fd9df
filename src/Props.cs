/*
 * Defines an Item subtype for game props and the enums that classify them. Each lifecycle override
 * calls the base Item logic first. It then uses BroadcastMessage to forward the event ("Use",
 * "PickUp" or "DiscardProps") to every component on this object and its children that has a method
 * of that name. DontRequireReceiver means nothing fails when no component handles the message.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    /**
     * 道具类
     */
	public class Props : Item
	{

		public PropsType props_type;

		/// <summary>
		/// HideInInspector keeps these public fields serialized but out of the Inspector view.
		/// </summary>
		[HideInInspector]
		public ActiveCategory active_category;

		[HideInInspector]
		public  PassiveType passive_type;

		[HideInInspector]
		public ElfCategory elf_category;
		[HideInInspector]
		public CommonCategory common_category;
		[HideInInspector]
		public TreasureCategory treasure_category;

		public bool isCanDrop = true;

		[HideInInspector]
		public  int drop_num = 1;

		[HideInInspector]
		public bool isHasLevel = false;

		protected override void Start ()
		{
			base.Start ();

		}

		public override void UseItem(int seed)
		{
			base.UseItem(seed);
      
			// The seed goes to the base only. Receivers of "Use" get no argument.
			BroadcastMessage("Use", SendMessageOptions.DontRequireReceiver);
		}

		public override bool PickUpOnLocal(NetworkInstanceId player_id)
		{
			// A failed base pickup is returned as false without any broadcast.
			if (!base.PickUpOnLocal(player_id))
			{
				return false;
			}
			// When the base has set isPickup, components receive "PickUp" and the method returns
			// false. It returns true only when the base succeeded but isPickup is not set.
			if (isPickup)
			{
				BroadcastMessage ("PickUp", SendMessageOptions.DontRequireReceiver);
				return false;
			}

			return true;
		}

		public override void GetWithoutPick(NetworkInstanceId player_id)
		{
			base.GetWithoutPick(player_id);
      
			// Broadcasts only when the base call left isPickup set.
			if (isPickup)
			{
				BroadcastMessage ("PickUp", SendMessageOptions.DontRequireReceiver);
			}
		}
        
		public override void Discard()
		{
			base.Discard();
      
			BroadcastMessage("DiscardProps", SendMessageOptions.DontRequireReceiver);
		}

       
        /// <summary>
        /// Unity serializes enum fields as their integer values. Inserting or reordering members
        /// would therefore change the meaning of values already saved on objects. New members are
        /// safest appended at the end.
        /// </summary>
        public enum PropsType
        {
            Active,
            Passive,
        }

        public enum PassiveType
        {
			Common,
			Elf,
			Treasure,
			None,
        }

		//法器
		public enum ActiveCategory
		{
			HunterTrap,
			MagicPendantTypeB,
			MagicOrb,
			Bomb,
			ScareCrowDoll,
			Mandara,
			LostPendent,
			SpellBook,
			Boomerang,
			MagicPendantTypeA,
			Dagger,
			MagicOrbOfFire,
			MagicOrbOfIce,
			MagicOrbOfPoision,
			WeirdBlood, //异兽之血
			SummonSkull, //召唤髅骨
		}
		//基础道具
		public enum CommonCategory
		{
			Sapphire,         //蓝宝石
			Amethyst,         //紫宝石
			Ruby,           //红宝石
			Topaz,          //黄宝石
		}

		//小精灵
		public enum ElfCategory
		{
			Flame_Elf,     //火焰小精灵
			Ghost_Fire,    //燃火小精灵
			MysteriousBone,  //奇异骨
			Snow_Elf,   //雪精灵
			Cure_Elf,    //疗愈小精灵
		}

		//宝藏
		public enum TreasureCategory
		{
			ShieldArmlet,  //盾臂
			PotionProbe,    //药水探测仪
			VampireTooth,   //吸血鬼之牙
			DemonHand,    //魔王之手
			Flintstone,    //燧石
			WeirdCarapax,    //奇怪的外壳
			ThiefRing,    //窃贼戒指
			BramblesFlower,    //荆棘之花
			DexterityShoes,    //敏捷之鞋
			Eyepatch,  //独眼眼罩
			LifeProtector, //生命守护者
			ArmletOfLife,   //生命臂铠
			GhostArmour,    //幽灵护甲
			SourceOfFlame,    //火焰之源
			SourceOfFreezing,   //冰冻之源
			SourceOfPoisoned,    //剧毒之源
			HeartOfRevenge,    //复仇者之心
			IronCaliga,    //铁质蹄甲
			FightingHorn,    //战斗之角
			ForceOfFireElemntScroll,  //火焰元素卷轴
			ForceOfIceElementScroll,  //冰岩元素卷轴
			ForceOfPoisonScroll,  //剧毒元素卷轴
			DiscountCard,    //折扣卡
			DemonFoot,      //恶魔之足
			TimePocketWatch,   //时光怀表
			LuxuryBackpack,    //豪华的背包
			ThrallHammer,       //奴役之锤
			HunterSight,     //猎手的视线
			/// <summary>
			/// The last member, so adding it did not shift earlier values.
			/// </summary>
			ForceOfElectricityScroll,//闪电元素智库
		}
    }
}
