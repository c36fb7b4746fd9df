/*
 * Attaches a debuff chosen by debuffType to the damage object under noumenon, once, on the first
 * Update rather than in Start. Strength is damage/5+1, so damage 10 gives 3. Unlisted debuff types
 * leave the damage object unchanged.
 */
namespace Solvenex {
using UnityEngine;

public class SetDebuff : MonoBehaviour {

	public Debuff.DebuffType debuffType;
	
	bool isInit = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isInit){
			return;
		}
		// Set before the work, so every later frame returns at once.
		isInit = true;
		
		
		
		DamageInfo damage_obj = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();

		Debuff.DebuffInfo debuff       = null;
		switch(debuffType){
		case Debuff.DebuffType.Burned:
			debuff           = Debuff.DebuffInfo.getBurnedInstance(damage_obj.damage/5+1, 4f, 1f);
			break;
		case Debuff.DebuffType.Electrical:
			debuff           = Debuff.DebuffInfo.getElectricalInstance(damage_obj.damage/5+1, 2f, 0.2f);
			break;
		case Debuff.DebuffType.Freezing:
			debuff           = Debuff.DebuffInfo.getFreezingInstance(damage_obj.damage/5+1, 5f, 2f);
			break;
		case Debuff.DebuffType.Poisoned:
			debuff           = Debuff.DebuffInfo.getPoisonedInstance(damage_obj.damage/5+1, 4f, 1f);
			break;
		}
		if(debuff != null){
			damage_obj.debuff_obj     = debuff;
		}
	}
}
}
