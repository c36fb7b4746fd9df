/*
 * Mirrors Steam achievement state into PlayerPrefs and sends counted progress back to Steam. Start
 * copies each AchievementType's unlocked flag and progress stat from Steam into the keys
 * Name_finish and Name_progress, and writes fixed Name_target thresholds. The Save methods then
 * raise Name_progress locally, and UploadAchievementData, run on each StageChanged notification,
 * copies unfinished progress to Steam stats. A Name_finish of 1 makes the unlock, save and upload
 * methods skip that achievement, and the stored-achievement callback is what sets it to 1.
 */
using UnityEngine;
using Steamworks;

namespace Solvenex{
	public class AchievementMgr : MonoBehaviour, Observer {


		protected Callback<UserStatsStored_t> m_UserStatsStored;
		protected Callback<UserAchievementStored_t> m_UserAchievementStored;

		void Start(){
			if (SteamManager.Initialized) {
				// Callback handles are kept in fields; the two handlers below run when Steam
				// reports a stats store or an achievement store.
				m_UserStatsStored = Callback<UserStatsStored_t>.Create (OnUserStatsStored);
				m_UserAchievementStored = Callback<UserAchievementStored_t>.Create (OnUserAchievementStored);
				SteamUserStats.RequestCurrentStats ();
				string log = string.Empty;
				// Each enum value's name is used directly as the Steam achievement API name, and
				// with _progress appended as its stat name, so renaming an enum member changes
				// which Steam entries are read.
				foreach (AchievementType e in System.Enum.GetValues(typeof(AchievementType))) {
					bool isGet = false;
					SteamUserStats.GetAchievement(e.ToString(), out isGet);
					// Steam's unlocked flag overwrites whatever _finish was saved locally, so each
					// session with Steam starts with the local flag matching Steam.
					if(isGet){
						PlayerPrefs.SetInt(e.ToString() + "_finish",1);
					}else{
						PlayerPrefs.SetInt(e.ToString() + "_finish",0);
					}
					int value=0;
					SteamUserStats.GetStat(e.ToString() + "_progress",out value);
					PlayerPrefs.SetInt(e.ToString() + "_progress",value);
					log += e.ToString() + " is finish :  " + isGet +"     progress:"+value+ "   \n";
						
				}
				Debug.Log(log);

				//成就计数系统暂时内部初始化
				PlayerPrefs.SetInt(AchievementType.Rookie_Treasure_Hunter + "_target",10);
				// These thresholds are read by the two Save methods; an achievement given no
				// _target here reads 0, so any save of it meets its threshold at once.
				PlayerPrefs.SetInt(AchievementType.Senior_Treasure_Hunter + "_target",30);
				PlayerPrefs.SetInt(AchievementType.A_Private_Coffer + "_target",500);
				PlayerPrefs.SetInt(AchievementType.Banker + "_target",3000);
				PlayerPrefs.SetInt(AchievementType.Rescue_Expert + "_target",50);
				PlayerPrefs.SetInt(AchievementType.I_ll_Come_Back + "_target",5);
				PlayerPrefs.SetInt(AchievementType.Fearless_of_Death + "_target",30);
				PlayerPrefs.SetInt(AchievementType.Smell_of_Treasure + "_target",30);
				PlayerPrefs.SetInt(AchievementType.Cornucopia + "_target",100);

				PlayerPrefs.SetInt(AchievementType.Purification_of_Evil + "_target",100);
				PlayerPrefs.SetInt(AchievementType.Embodiment_of_Justice + "_target",1000);
				PlayerPrefs.SetInt(AchievementType.Potion_Addict + "_target",100);
				PlayerPrefs.SetInt(AchievementType.Blood_Oath + "_target",5);
				PlayerPrefs.SetInt(AchievementType.Gambler + "_target",100);
				PlayerPrefs.SetInt(AchievementType.Soul_Reaper + "_target",3000);
				PlayerPrefs.SetInt(AchievementType.Too_Darn_Hot + "_target",100);
				PlayerPrefs.SetInt(AchievementType.Give_Me_A_Coat + "_target",100);
				PlayerPrefs.SetInt(AchievementType.Poisonous + "_target",100);

				PlayerPrefs.SetInt(AchievementType.Warrior + "_target",500);
				PlayerPrefs.SetInt(AchievementType.Guardian + "_target",500);
				PlayerPrefs.SetInt(AchievementType.Lancer + "_target",500);
				PlayerPrefs.SetInt(AchievementType.Rifleman + "_target",500);
				PlayerPrefs.SetInt(AchievementType.Magician + "_target",500);
				PlayerPrefs.SetInt(AchievementType.Assassin + "_target",500);
				PlayerPrefs.SetInt(AchievementType.Ranger + "_target",500);
			}
			// Registration happens even without Steam, but UploadAchievementData returns early in
			// that case.
			StageChangedSub.getSingleton ().addObserver (this);
		}

		void OnDestroy(){
			ClearSelfFromSub ();
		}

		/// <summary>
		/// 游戏重开时应强行检查不应有未达成的成就
		/// </summary>
		private void ResetAchievementFinish(){
			string log = string.Empty;
			foreach (AchievementType e in System.Enum.GetValues(typeof(AchievementType))) {
				bool isGet = false;
				SteamUserStats.GetAchievement(e.ToString(), out isGet);
				if(isGet){
					PlayerPrefs.SetInt(e.ToString() + "_finish",1);
				}else{
					PlayerPrefs.SetInt(e.ToString() + "_finish",0);
				}
				log += e.ToString() + " is finish :  " + isGet +"  \n";

			}
			Debug.Log(log);
		}

		/// <summary>
		/// Unlocks at once on Steam unless the achievement is already marked finished; nothing here
		/// sets _finish, which waits for OnUserAchievementStored.
		/// </summary>
		public void GainAchievement(AchievementType achievement){//即时解锁菜单上的成就需要用到

			if (!SteamManager.Initialized) {
				return;
			}

			int isNotFinish = PlayerPrefs.GetInt(achievement.ToString()+"_finish",0);
			if(isNotFinish == 0){
				Debug.Log("try to unlock achievement:  "+achievement);
				SteamUserStats.SetAchievement(achievement.ToString());
				SteamUserStats.StoreStats();
			}


		}
		private void UpdateAchievementProgress(AchievementType achievement,int data){
			if (!SteamManager.Initialized) {
				return;
			}
			int isNotFinish = PlayerPrefs.GetInt(achievement.ToString()+"_finish",0);
			if(isNotFinish == 0){
				Debug.Log("try to update achievement stats : "+achievement +"   progress : "+data);
				SteamUserStats.SetStat(achievement.ToString()+ "_progress",data);

				SteamUserStats.StoreStats();
			}
				
		}

		private void OnUserStatsStored(UserStatsStored_t pCallback) {
			if (pCallback.m_eResult == EResult.k_EResultOK) {

			} else {
				Debug.Log("update achievement progress failed.");
			}
		}

		private void OnUserAchievementStored(UserAchievementStored_t pCallback) {
			// Equal current and maximum progress marks the achievement finished locally by its API
			// name, which stops later saves and uploads for it.
			if (pCallback.m_nCurProgress == pCallback.m_nMaxProgress) {
				PlayerPrefs.SetInt (pCallback.m_rgchAchievementName + "_finish", 1);
				Debug.Log ("finish achievement : "+pCallback.m_rgchAchievementName);
			}
		}

		/// <summary>
		/// Adds addup_value to the local progress; on reaching the target it sends the target
		/// itself, not the larger sum. Example: Rookie_Treasure_Hunter at 9 with target 10 plus 1
		/// gives 10, so stat 10 is stored; at 12 it would still send 10.
		/// </summary>
		public void SaveAchievementDataInPrefs(AchievementType achievement,int addup_value = 1){
			if (!SteamManager.Initialized) {
				return;
			}
			// Zero or negative increments are ignored, so progress does not go down through this
			// method.
			if (addup_value <= 0) {
				return;
			}
			int isNotFinish = PlayerPrefs.GetInt(achievement.ToString()+"_finish",0);
			if(isNotFinish == 0){
				int value = PlayerPrefs.GetInt(achievement.ToString()+"_progress",0);
				value += addup_value;
				PlayerPrefs.SetInt(achievement.ToString()+"_progress",value);

				int target_value = PlayerPrefs.GetInt(achievement.ToString()+"_target",0);
				if(value>=target_value){
					UpdateAchievementProgress(achievement,target_value);
				}
			}
		}

		/// <summary>
		/// Replaces local progress with const_value rather than adding, so a lower value lowers it;
		/// reaching the target sends the target as in SaveAchievementDataInPrefs.
		/// </summary>
		public void SaveAchievementConstInPrefs(AchievementType achievement,int const_value){
			if (!SteamManager.Initialized) {
				return;
			}
			int isNotFinish = PlayerPrefs.GetInt(achievement.ToString()+"_finish",0);
			if(isNotFinish == 0){
				int value = const_value;
				PlayerPrefs.SetInt(achievement.ToString()+"_progress",value);

				int target_value = PlayerPrefs.GetInt(achievement.ToString()+"_target",0);
				if(value>=target_value){
					UpdateAchievementProgress(achievement,target_value);
				}
			}
		}

		#region  Observer   
		public void onNotify(ObEvent obEvent){
			if (obEvent.type == ObEventType.StageChanged) {
				UploadAchievementData ();
			}
		}

		public void ClearSelfFromSub(){
			StageChangedSub.getSingleton ().removeObserver (this);
		}
		#endregion Observer
		/// <summary>
		/// 单挑时将计数类成就数据写入steam服务器中，以便下次重载时恢复
		/// </summary>
		public void UploadAchievementData(){
			if (!SteamManager.Initialized) {
				return;
			}
			// Sends the raw local progress, which may be below the target, for every unfinished
			// achievement with nonzero progress; StoreStats then runs once for the whole batch.
			foreach (AchievementType e in System.Enum.GetValues(typeof(AchievementType))) {
				int isNotFinish = PlayerPrefs.GetInt(e.ToString()+"_finish",0);
				if(isNotFinish == 0){
					int value = PlayerPrefs.GetInt(e.ToString()+"_progress",0);
					if(value != 0){
						SteamUserStats.SetStat(e.ToString()+ "_progress",value);
					}
				}
			}
			SteamUserStats.StoreStats();
		}
	}
}
