/*
 * Scripts a boss encounter on each instance. On start it can lock input and pan the camera to the
 * first boss, then trigger the bosses' start animations, show the boss painting, switch music by
 * scene name and release the camera; PaintingEnd later restores input and hands off to each boss
 * AI. Update watches boss_list and, the first time every boss is dead, runs bossDie once. bossDie
 * can lock input again, centre the camera on the boss, spawn a gold chest on the server and grant
 * an achievement after a delay. ChanegBoss swaps in a new boss set and rearms that check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

namespace Solvenex
{
	public class BossStageCtrl : NetworkBehaviour
	{
		public Transform born_gold_chest_pos;  // gold chest's birthplace
		public GameObject gold_chest_prefab;   // the prefab of gold chest

		public List<Monster> boss_list;

		public BossType boss_type;
		
		public bool isNeed_boss_enter_InputCtrl;   // 是否需要在boss开始时接管输入
		public float cam_move_speed = 11;          // 锁定摄像头时的移动速度
		public Vector3 cam_boss_offset;            // 摄像头目标偏移量
		public float can_show_boss_start_anim_timer;
		public float can_show_boss_painting_timer; // 经过多久后显示boss画像
		public float cam_reset_timer;              // 经过多久后移动解除摄像头锁定
		public float recover_input_timer;          // 经过多久后恢复输入

		/// <summary>
		/// Delay before bossDiscover runs; zero or less skips it in PaintingEnd.
		/// </summary>
		public float boss_discover_timer;


		public bool isNeed_boss_die_InputCtrl;    // 是否需要在boss死亡时接管输入
		public float boss_die_recover_input_timer;    // 经过多久后恢复输入
		public float born_gold_chest_timer;           // 经过多久后born金宝箱

		private DDSystem ddSystem;
		/// <summary>
		/// Camera speed saved by beginCamCtrl and restored by recoverInput.
		/// </summary>
		private float old_cam_speed;

		/// <summary>
		/// Latch so bossDie runs once per boss set; ChanegBoss clears it.
		/// </summary>
		private bool isBossDie;
		private BossStageUI bossStageUI;

		void Start()
		{
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			bossStageUI = GetComponent<BossStageUI>();

			// beginCamCtrl and OverCamCtrl run side by side, each timing from this frame.
			if (isNeed_boss_enter_InputCtrl)
			{
				StartCoroutine(beginCamCtrl());
				StartCoroutine(OverCamCtrl());
			}
		}

        private void Update()
        {
            if (isBossDie == false)
            {
                bool is_boss_die = true;
                // An empty boss_list counts as all dead.
                foreach (var boss in boss_list)
                {
                    if (boss.isAlive)
                    {
                        is_boss_die = false;
                        break;
                    }
                }
                if (is_boss_die == true)
                {
                    isBossDie = true;
                    bossDie();
                }
            }
        }

        public void ChanegBoss(List<Monster> boss)
        {
            // Clearing the latch lets Update detect the death of the new set.
            boss_list = boss;
            isBossDie = false;
        }

        // boss进场时摄像头控制
        IEnumerator beginCamCtrl()
		{
            yield return new WaitForSeconds(0.8f);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			Hero local_player = ddSystem.GetLocalPlayerByPlayerControllerID(0);
			// The offset makes the camera target the first boss plus cam_boss_offset: a boss at x
			// 20, a player at x 5 and a zero cam_boss_offset give a follow_offset x of 15.
			Camera.main.GetComponent<CameraCtrl>().follow_offset = boss_list[0].transform.position - local_player.transform.position + cam_boss_offset;
			old_cam_speed = Camera.main.GetComponent<CameraCtrl>().cam_move_speed;
			Camera.main.GetComponent<CameraCtrl>().cam_move_speed = cam_move_speed;

			ddSystem.inputCtrl.IgnoreInput(true);
			yield return new WaitForSeconds(1);
			ddSystem.inputCtrl.IgnoreInput(true);
			

		}

		// boss发现
		IEnumerator bossDiscover()
		{
			yield return new WaitForSeconds(boss_discover_timer);
			ddSystem.inputCtrl.IgnoreInput(true);
			foreach (var m in boss_list)
			{
				m.GetComponent<MonsterAnim>().discover();
			}
		}
		
		// 摄像头解除锁定
		IEnumerator OverCamCtrl()
		{
			// Each boss's StartAnim is called; the base BossAI version idles every hero.
			yield return new WaitForSeconds(can_show_boss_start_anim_timer);
			foreach (var m in boss_list)
			{
				m.GetComponent<BossAI>().StartAnim();
			}

			// The two waits add up to can_show_boss_painting_timer after the start animations.
			yield return new WaitForSeconds(can_show_boss_painting_timer - 0.7f);

			yield return new WaitForSeconds(0.7f);
			bossStageUI.StartBossPainting();

            // Play boss music
            string cur_scene_name = SceneManager.GetActiveScene().name;
            // Music is chosen by exact scene name; scenes not listed keep whatever music is
            // already playing.
            if (cur_scene_name.Equals("boss_goblin_king"))
            {
                ddSystem.audioMgr.StopBkgMusic();
                ddSystem.audioMgr.playBkgMusic(AudioCategory.bossBGM_goblinKing.ToString());
            }
            else if (cur_scene_name.Equals("boss_the_puppy"))
            {
                ddSystem.audioMgr.StopBkgMusic();
                ddSystem.audioMgr.playBkgMusic(AudioCategory.bossBGM_goblinKing.ToString());
            }
            else if (cur_scene_name.Equals("boss_devil_spider"))
            {
                ddSystem.audioMgr.StopBkgMusic();
                ddSystem.audioMgr.playBkgMusic(AudioCategory.bossBGM_demonSpider.ToString());
            }
            else if (cur_scene_name.Equals("boss_the_puppy_level2"))
            {
                ddSystem.audioMgr.StopBkgMusic();
                ddSystem.audioMgr.playBkgMusic(AudioCategory.bossBGM_goblinKing.ToString());
            }
            else if (cur_scene_name.Equals("boss_death_lord"))
            {
                ddSystem.audioMgr.StopBkgMusic();
                ddSystem.audioMgr.playBkgMusic(AudioCategory.bossBGM_deathLord.ToString());
            }
            else if (cur_scene_name.Equals("boss_demon_Beettarius_C") || cur_scene_name.Equals("boss_demon_Beettarius_D") || cur_scene_name.Equals("boss_demon_Beettarius_CD"))
            {
                ddSystem.audioMgr.StopBkgMusic();
                ddSystem.audioMgr.playBkgMusic(AudioCategory.bossBGM_nightmareGuard.ToString());
            }
            else if (cur_scene_name.Equals("boss_demon_lord"))
            {
                ddSystem.audioMgr.StopBkgMusic();
                ddSystem.audioMgr.playBkgMusic(AudioCategory.bossBGM_demonLord.ToString());
            }

            // The camera returns to following the player after cam_reset_timer, but its speed
            // stays changed until recoverInput runs.
            yield return new WaitForSeconds(cam_reset_timer);
			Camera.main.GetComponent<CameraCtrl>().follow_offset = Vector3.zero;
		}
		
		// boss进场恢复输入
		IEnumerator recoverInput()
		{
			// Started from PaintingEnd; this is the point where the entry lock on input and camera
			// speed is lifted.
			yield return new WaitForSeconds(recover_input_timer);
			Camera.main.GetComponent<CameraCtrl>().cam_move_speed = old_cam_speed;
			ddSystem.inputCtrl.IgnoreInput(false);
			
		}

		// boss死亡后经过一定时间恢复输入
		IEnumerator bossDieRecoverInput()
		{
			// Started only by bossDie when isNeed_boss_die_InputCtrl is set.
			yield return new WaitForSeconds(boss_die_recover_input_timer);
			UIMgr uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
			ddSystem.inputCtrl.IgnoreInput(false);
			Camera.main.GetComponent<CameraCtrl>().follow_offset = Vector3.zero;
		}

		// 出生宝箱
		IEnumerator bornGoldChest()
		{
			yield return new WaitForSeconds(born_gold_chest_timer);

			// Only the server instantiates and spawns the chest; clients receive it through the
			// network spawn.
			if (isServer)
			{
				GameObject goldChest_obj = Instantiate(gold_chest_prefab);
				goldChest_obj.transform.position = born_gold_chest_pos.position;
				goldChest_obj.GetComponent<Animator>().Play("fall", 0, 0);
				NetworkServer.Spawn(goldChest_obj);
			}

			yield return new WaitForSeconds(1.5f);

			// Runs on every instance, server or not, 1.5 s after the chest, and only on the first
			// boss.
			boss_list[0].ItemUnLock();
		}

		// boss死亡
		private void bossDie()
		{
			// Without death input control, the input release, camera reset and chest are all
			// skipped; only the UI hide and the achievement still run.
			if (isNeed_boss_die_InputCtrl)
			{
				ddSystem.inputCtrl.IgnoreInput(true);
				Hero hero = ddSystem.GetLocalPlayerByPlayerControllerID(0);
				Camera.main.GetComponent<CameraCtrl>().follow_offset = boss_list[0].transform.position-hero.transform.position + cam_boss_offset;
				foreach (Hero h in ddSystem.heros)
				{
					h.ToIdleState();
				}

				StartCoroutine(bossDieRecoverInput());
				StartCoroutine(bornGoldChest());
			}

			bossStageUI.HideBossUI();

			// Unlock boss slayer
			StartCoroutine(UnlockBossAchievement());
		}

		IEnumerator UnlockBossAchievement()
        {
			// Waits the same born_gold_chest_timer as the chest. Boss types not in the chain, such
			// as AI_Boss_Big_Head, grant nothing, while the C and D Beettarius bosses share one
			// achievement.
			yield return new WaitForSeconds(born_gold_chest_timer);

			BossAI bossAI = boss_list[0].GetComponent<BossAI>();
			if(bossAI is GoblinKing_AI)
            {
				ddSystem.achievementMgr.GainAchievement(AchievementType.King_Slayer);
            }
			else if(bossAI is AI_Boss_DevilSpider)
            {
				ddSystem.achievementMgr.GainAchievement(AchievementType.Spider_Killer);
			}
			else if(bossAI is AI_Boss_DeathLord)
            {
				ddSystem.achievementMgr.GainAchievement(AchievementType.The_Conquerer_of_Death);
			}
			else if(bossAI is AI_Boss_Beettarius_C || bossAI is AI_Boss_Beettarius_D)
            {
				ddSystem.achievementMgr.GainAchievement(AchievementType.Nightmare_Crasher);
			}
			else if(bossAI is AI_Boss_DemonLord_Final)
            {
				ddSystem.achievementMgr.GainAchievement(AchievementType.The_Regicides);
			}
		}
		
		/// <summary>
		/// Starts input recovery after recover_input_timer, starts the discover step only when
		/// boss_discover_timer is positive, and forwards PaintingEnd to each boss's BossAI.
		/// </summary>
		public void PaintingEnd()
		{
			StartCoroutine(recoverInput());
			if (boss_discover_timer > 0)
			{
				StartCoroutine(bossDiscover());
			}

			foreach (var item in boss_list)
			{
				item.GetComponent<BossAI>().PaintingEnd();
			}
		}
	}
}
