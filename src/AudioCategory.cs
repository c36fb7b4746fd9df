namespace Solvenex
{
	/// <summary>
	/// Names of the sounds; AudioMgr looks a clip up by the member's name (ToString) in its clip keys.
	/// </summary>
	public enum AudioCategory
	{
		opening_bgm,
		sceneBGM_courtyard,
		sceneBGM_skullDungeon,
		sceneBGM_goblinTower,
		sceneBGM_demonCastle,
		bossBGM_goblinKing,
		bossBGM_demonSpider,
		bossBGM_deathLord,
		bossBGM_nightmareGuard,
		bossBGM_demonLord,
		start_game_button,
		change_button,
		click_button,
		back_button,
		error_button,
		upgrade_button,
		pickup_coin,
		pickup_equip,
		pickup_item,
		pickup_supply,
		hit_woods_1,
		hit_woods_2,
		hit_bones_1,
		hit_bones_2,
		breaking_woods,
		breaking_woods_2,
		breaking_bones,
		breaking_bones_2,
		demon_attack,
		evil_laugh,
		OneArmBandit_active,
		OneArmBandit_good,
		OneArmBandit_bad,
		OneArmBandit_fail
	}
}
