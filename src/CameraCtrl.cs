/*
 * Moves the main camera each frame in one of three modes: following the heroes, sliding between
 * adjacent map stages, or a timed scripted drift. Update runs only while a local hero exists and
 * the game state is playing. In single-player the camera centers on one hero. In two-player it
 * frames every tracked hero and widens the orthographic size as they spread apart. Fades and
 * shakes go to the sibling CameraEffectCtrl, and Start registers this component on the DDSystem
 * found on the object named system.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

namespace Solvenex{
	public class CameraCtrl : MonoBehaviour
	{
		#region 总控制器
		private DDSystem ddSystem;
		private CameraEffectCtrl camEffectCtrl;
		#endregion

		#region 角色跟随
		/// <summary>
		/// These limits clamp the target position, not the camera itself. They are applied after
		/// the follow offset and the 1.5 upward lift: y is raised to at least cam_min_y and x is
		/// held between cam_min_x and cam_max_x.
		/// </summary>
		[System.NonSerialized]
		public float cam_min_x;//相机左边界(地图上的位置限制)
		[System.NonSerialized]
		public float cam_max_x;//相机最右边界(地图上的位置限制)
		[System.NonSerialized]
		public float cam_min_y;//相机最下边界(地图上的位置限制)

		/// <summary>
		/// Set when the followed hero has died in single-player. While it is set,
		/// focusHeroDieAndFocusAnotherOne_timer counts down from 3.5 seconds before the focus jumps
		/// to the first living hero in ddSystem.heros.
		/// </summary>
		private bool isFocusHeroDieAndFocusAnotherOne;
		private float focusHeroDieAndFocusAnotherOne_timer;
		/// <summary>
		/// The hero the single-player path centers on. Two-player mode also frames only this hero's
		/// position when focus_hero_list is empty, and sets it to the expiring hero when that hero
		/// is the last one tracked.
		/// </summary>
		private Hero focus_hero;
		/// <summary>
		/// Heroes framed in two-player mode. A dead hero stays here until its timer in
		/// delete_player_timer runs out, so the camera keeps it in view for 3.5 seconds after
		/// death.
		/// </summary>
		private List<Hero>focus_hero_list;
		[System.NonSerialized]
		public float cam_move_speed = 6.0f;//相机的自动移动速度
		private float target_camera_size;
		
		[System.NonSerialized]
		public Vector2 follow_offset=Vector2.zero;

		/// <summary>
		/// Distance below which speed scales down linearly. At 0.6 units away the speed is 6 * 0.6
		/// / 1.2 = 3 units per second; at 1.2 or more it is the full cam_move_speed.
		/// </summary>
		private float cam_speedup_dis = 1.2f;

		/// <summary>
		/// Two-player setup waits until ddSystem.heros holds as many heroes as GameSettingMgr lists
		/// player types; until then MultiPlayerMove returns without moving.
		/// </summary>
		private bool isInit;
		/// <summary>
		/// Parallel lists: delete_player_timer[i] is the seconds left before delete_player_list[i]
		/// is dropped from focus_hero_list, so every add or removal must change both lists at the
		/// same index.
		/// </summary>
		private List<Hero> delete_player_list;
		private List<float> delete_player_timer;

		public enum CameraFollowType{//跟随类型
			OnePlayerMode=0,//单人游戏模式
			TwoPlayerMode=1,//双人游戏模式
		}
		private CameraFollowType cameraFollowType;
		#endregion

		#region 更换大地图区域过渡
		private bool stage_transition=false;//是否正在进行最上层大地图场景的过渡切换
		private DIR stage_transition_dir;//切换的方向
		private float stage_transition_timer;//切换时间控制
		private Vector2 stage_transition_speed=Vector2.zero;//切换速度
		/// <summary>
		/// Guards the single call to beginStageChange once the outgoing slide has run for
		/// transition_half seconds.
		/// </summary>
		private bool get_next_stage;
		private bool to_next_stage;//是否是进入下一个大地图
		/// <summary>
		/// Length of the outgoing slide in seconds. The slide speed is 20 / transition_half, so the
		/// camera covers about 20 units whatever this value is.
		/// </summary>
		private float transition_half=0.3f;
		#endregion

		#region 相机动作 如过场动画

		/// <summary>
		/// While set, Update runs only UpdateCamAct, so following and stage transitions both pause.
		/// </summary>
		private bool isCamAct;
		private DIR camAct_move_dir;
		private float camAct_move_speed;
		private float camAct_move_timer;
		#endregion

		void Start ()
		{
			// Registers itself on the system object, so other code can reach the camera through
			// ddSystem.camCtrl.
			ddSystem=GameObject.Find("system").GetComponent<DDSystem>();
			ddSystem.camCtrl=this;
			camEffectCtrl=GetComponent<CameraEffectCtrl>();
			// The mode is fixed once here. More than one player type selects TwoPlayerMode, and a
			// later change in player count does not switch modes.
			if(GameSettingMgr.singleton.type_list.Count>1){//多人游戏
				focus_hero_list=new List<Hero>();
				cameraFollowType=CameraFollowType.TwoPlayerMode;
			}else{//单人游戏
				cameraFollowType=CameraFollowType.OnePlayerMode;
				
			}
		}
		
		void Update ()
		{
			if(!ddSystem.IsHadLocalHero())//需要有角色
				return;
			if(!GameStateController.getsSingleton().isPlaying())//状态为游戏中
				return;
			// Priority order: a scripted drift beats a stage transition, which beats normal
			// following.
			if(isCamAct){
				UpdateCamAct();
				return;
			}
			if(stage_transition==false){
				UpdateFollowCharacter();
			}else{
				UpdateStageTransition();
			}
		}
		public void resetPosition(){
		}
		#region 角色跟随模块
		private void UpdateFollowCharacter(){
			if(cameraFollowType==CameraFollowType.OnePlayerMode){
				OnePlayerMove();
			}else if(cameraFollowType==CameraFollowType.TwoPlayerMode){
				MultiPlayerMove();
			}
		}
		/// <summary>
		/// 单人游戏情况下相机移动.
		/// </summary>
		private void OnePlayerMove(){
			// Focus tracks controller 0's hero while it lives. When that hero is dead, the camera
			// stays on the last focus until the delay below switches it.
			Hero one_player=ddSystem.GetLocalPlayerByPlayerControllerID(0);
			if(one_player==null){
				return;
			}

			if(one_player.isAlive==true){
				focus_hero=one_player;
				isFocusHeroDieAndFocusAnotherOne=false;
			}
			else{
				// Starts the 3.5-second delay only on the first frame when both the local hero and
				// the current focus are dead. If the focus is already another living hero, nothing
				// starts.
				if(focus_hero.isAlive==false&&isFocusHeroDieAndFocusAnotherOne==false){
					isFocusHeroDieAndFocusAnotherOne=true;
					focusHeroDieAndFocusAnotherOne_timer=3.5f;
				}
				if(isFocusHeroDieAndFocusAnotherOne==true){
					focusHeroDieAndFocusAnotherOne_timer-=Time.deltaTime;
					if(focusHeroDieAndFocusAnotherOne_timer<0){
						isFocusHeroDieAndFocusAnotherOne=false;
						// Picks the first living hero. If none is alive, focus_hero stays the
						// same, and the delay starts again on the next frame.
						foreach(Hero hero in ddSystem.heros){
							if(hero.isAlive){
								focus_hero=hero;
								break;
							}
						}
					}
				}
			}
			#region 角色跟随,设置相机位置
			Vector2 target_pos=Vector2.zero;
			target_pos=focus_hero.transform.localPosition;
			target_pos+=follow_offset;
			target_pos.y+=1.5f;
			if(target_pos.y<cam_min_y){
				target_pos.y=cam_min_y;
			}
			if(target_pos.x<cam_min_x){
				target_pos.x=cam_min_x;
			}else if(target_pos.x>cam_max_x){
				target_pos.x=cam_max_x;
			}

			
			float target_dis=Vector2.Distance(target_pos,transform.localPosition);
			// Within 0.1 units the camera does not move, which leaves a small dead zone around the
			// target.
			if(target_dis<0.1f){
				return;
			}
			Vector2 target_dir=target_pos-(Vector2)transform.localPosition;
			target_dir=target_dir.normalized;
			// Inside cam_speedup_dis the speed falls in proportion to the distance, so the
			// approach slows down instead of stopping at full speed.
			if(target_dis<cam_speedup_dis){
				float value_speed=cam_move_speed*(target_dis/cam_speedup_dis);
				transform.Translate(target_dir*Time.deltaTime*value_speed);
			}
			else{
				transform.Translate(target_dir*Time.deltaTime*cam_move_speed);
			}
			#endregion
		}
		/// <summary>
		/// 多人游戏模式下相机移动.
		/// </summary>
		private void MultiPlayerMove(){
			if(isInit==false){
				if(ddSystem.heros.Count==GameSettingMgr.singleton.type_list.Count){
					focus_hero_list=new List<Hero>();
					foreach(Hero hero in ddSystem.heros){
						focus_hero_list.Add(hero);
					}
					delete_player_list=new List<Hero>();
					delete_player_timer=new List<float>();
					isInit=true;
				}
				return;
			}


			// The box starts inverted so the first hero position replaces both corners. At the
			// end, lu_pos holds the minimum x and y and rd_pos holds the maximum.
			Vector2 lu_pos=new Vector2(int.MaxValue,int.MaxValue);
			Vector2 rd_pos=new Vector2(int.MinValue,int.MinValue);

			// With nobody tracked, the box collapses to focus_hero's position and the living
			// heroes are added, so they are framed from the next frame on.
			if(focus_hero_list.Count<=0){//若增加监视的角色为0，即监视对象为场景中少于两个角色
				lu_pos=rd_pos=focus_hero.transform.localPosition;
				foreach(Hero hero in ddSystem.heros){
					if(hero.isAlive==true){
						focus_hero_list.Add(hero);
					}
				}
			}
			else{
				
				//check player,add in
				foreach(Hero hero in ddSystem.heros){
					// A revived hero rejoins tracking, and its pending removal is cancelled at the
					// same index in both parallel lists.
					if(hero.isAlive==true&&focus_hero_list.Contains(hero)==false){
						focus_hero_list.Add(hero);
						if(delete_player_list.Contains(hero)==true){
							int tmpi=delete_player_list.IndexOf(hero);
							delete_player_list.Remove(hero);
							delete_player_timer.RemoveAt(tmpi);
						}
					}
				}

				//check player,add out
				foreach(Hero hero in focus_hero_list){
					// Each dead hero gets one 3.5-second timer; it stays inside the box until the
					// timer runs out.
					if(hero.isAlive==false&&delete_player_list.Contains(hero)==false){
						delete_player_list.Add(hero);
						delete_player_timer.Add(3.5f);
					}
					Vector3 tmp_pos=hero.transform.localPosition;
					if(tmp_pos.x<lu_pos.x){
						lu_pos.x=tmp_pos.x;
					}
					if(tmp_pos.x>rd_pos.x){
						rd_pos.x=tmp_pos.x;
					}
					if(tmp_pos.y<lu_pos.y){
						lu_pos.y=tmp_pos.y;
					}
					if(tmp_pos.y>rd_pos.y){
						rd_pos.y=tmp_pos.y;
					}
				}
			}
			//delete player
			int delete_count=delete_player_list.Count;
			int delete_index=-1;
			// Every pending timer counts down, but only the last expired index is removed this
			// frame. Other expired entries are removed on later frames.
			for(int i=0;i<delete_count;i++){
				delete_player_timer[i]-=Time.deltaTime;
				if(delete_player_timer[i]<=0){
					// If the expiring hero is the only one still tracked, it becomes focus_hero,
					// so the emptied list frames its position next frame.
					if(focus_hero_list.Count==1){
						focus_hero=delete_player_list[i];
					}
					delete_index=i;
				}
			}
			if(delete_index!=-1){
				focus_hero_list.Remove(delete_player_list[delete_index]);
				delete_player_list.RemoveAt(delete_index);
				delete_player_timer.RemoveAt(delete_index);
			}

			Vector2 target_pos=Vector2.zero;
			// The target is the box center before the offset and clamping; heroes at x=2 and x=8
			// give x=5.
			target_pos=(lu_pos+rd_pos)/2.0f;
			target_pos+=follow_offset;
			target_pos.y+=1.5f;
			if(target_pos.y<cam_min_y){
				target_pos.y=cam_min_y;
			}
			if(target_pos.x<cam_min_x){
				target_pos.x=cam_min_x;
			}else if(target_pos.x>cam_max_x){
				target_pos.x=cam_max_x;
			}
			float target_dis=Vector2.Distance(target_pos,transform.localPosition);
			if(target_dis>0.1f){
				Vector2 target_dir=target_pos-(Vector2)transform.localPosition;
				target_dir=target_dir.normalized;
				if(target_dis<cam_speedup_dis){
					float value_speed=cam_move_speed*(target_dis/cam_speedup_dis);
					transform.Translate(target_dir*Time.deltaTime*value_speed);
				}
				else{
					transform.Translate(target_dir*Time.deltaTime*cam_move_speed);
				}
			}

			// Zoom compares the box with a 10 by 3.6 unit span. A width of 15 gives ratio 1.5 and
			// size 5.4 * 1.5 = 8.1, which is capped at 8. A spread inside the span keeps size 5.4.
			float width=Mathf.Abs(lu_pos.x-rd_pos.x);
			float height=Mathf.Abs(lu_pos.y-rd_pos.y);
			float camera_size=Camera.main.orthographicSize;
			float width_ratio=width/10.0f;
			float height_ratio=height/3.6f;
			float max_ratio=1;
			if(width_ratio>1f&&width_ratio>max_ratio){
				max_ratio=width_ratio;
			}
			if(height_ratio>1f&&height_ratio>max_ratio){
				max_ratio=height_ratio;
			}
			camera_size=5.4f*max_ratio;
			if(camera_size>8.0f){
				camera_size=8.0f;
			}

			// The size eases toward its target by the remaining difference times deltaTime, then
			// snaps to it once within 0.1.
			if(Mathf.Abs(Camera.main.orthographicSize-camera_size)>0.1f){
				Camera.main.orthographicSize+=(camera_size-Camera.main.orthographicSize)*Time.deltaTime;
			}else{
				Camera.main.orthographicSize=camera_size;
			}
			// During game input, any living hero outside the horizontal view is put back one unit
			// inside. The half-width 9.6 scales by the target size over 5.4, so at size 8 it is
			// about 14.2 units.
			if(ddSystem.inputCtrl.inputLayer==InputController.InputLayer.GAME){
				float left_size=Camera.main.transform.position.x-9.6f*(camera_size/5.4f);
				float right_size=Camera.main.transform.position.x+9.6f*(camera_size/5.4f);

				for(int i=0;i<ddSystem.heros.Count;i++){
					Hero tmp_hero=ddSystem.heros[i];
					if(tmp_hero!=null&&tmp_hero.isAlive){
						if(tmp_hero.transform.position.x<left_size){
							Vector3 tmp_pos=tmp_hero.transform.position;
							tmp_pos.x=left_size+1;
							tmp_hero.transform.position=tmp_pos;
						}
						if(tmp_hero.transform.position.x>right_size){
							Vector3 tmp_pos=tmp_hero.transform.position;
							tmp_pos.x=right_size-1;
							tmp_hero.transform.position=tmp_pos;
						}
					}
				}
			}
		}
		#endregion

		#region 场景更换过渡模块
		//开始过渡到当前场景相邻的另一个场景（启动场景切换过渡）
		public void beginStageTransition(DIR dir){
			// Starts the outgoing phase: the camera slides in dir while the screen fades out over
			// 0.5 seconds. to_next_stage stays false until beginToNextStage sets it.
			stage_transition=true;
			stage_transition_dir=dir;
			stage_transition_timer=0;
			stage_transition_speed=Vector2.zero;
			if(stage_transition_dir==DIR.LEFT){
				stage_transition_speed.x=-1;
			}else if(stage_transition_dir==DIR.RIGHT){
				stage_transition_speed.x=1;
			}else if(stage_transition_dir==DIR.UP){
				stage_transition_speed.y=1;
			}else if(stage_transition_dir==DIR.DOWN){
				stage_transition_speed.y=-1;
			}

			get_next_stage=false;
			to_next_stage=false;
			camEffectCtrl.FadeOutCamera(0.5f);
		}

		void UpdateStageTransition(){
			// Two phases share this method. Before to_next_stage is set, it slides out, then asks
			// stageCtrl once to change stage and parks the camera at (30, 50). After
			// beginToNextStage, it chases controller 0's hero at up to 60 units per second.
			stage_transition_timer+=Time.deltaTime;
			if(to_next_stage==false){
				if(stage_transition_timer<transition_half){
					transform.Translate(stage_transition_speed*Time.deltaTime*(20/transition_half));
				}else{
					if(get_next_stage==false){
						get_next_stage=true;
						ddSystem.stageCtrl.beginStageChange();
						Vector3 tmp_pos=transform.position;
						tmp_pos.x=30;
						tmp_pos.y=50;
						transform.position=tmp_pos;
					}
				}
			}else{
				Hero tmp_player=ddSystem.GetLocalPlayerByPlayerControllerID(0);
				Vector2 target_pos=Vector2.zero;
				target_pos=tmp_player.transform.localPosition;
				target_pos.y+=1.5f;
				if(target_pos.y<cam_min_y){
					target_pos.y=cam_min_y;
				}
				if(target_pos.x<cam_min_x){
					target_pos.x=cam_min_x;
				}else if(target_pos.x>cam_max_x){
					target_pos.x=cam_max_x;
				}
				
				float target_dis=Vector2.Distance(target_pos,transform.localPosition);
				// The chase ends when the camera is close or has passed the target along the slide
				// direction. For example, when sliding LEFT, it ends once the target's x exceeds
				// the camera's. Clearing stage_transition hands Update back to following.
				if(target_dis<0.1f||(stage_transition_dir==DIR.LEFT&&target_pos.x>transform.position.x)
				   ||(stage_transition_dir==DIR.RIGHT&&target_pos.x<transform.position.x)
				   ||(stage_transition_dir==DIR.UP&&target_pos.y<transform.position.y)
				   ||(stage_transition_dir==DIR.DOWN&&target_pos.y>transform.position.y)){
					to_next_stage=false;
					stage_transition=false;
					return;
				}
				Vector2 target_dir=target_pos-(Vector2)transform.localPosition;
				target_dir=target_dir.normalized;
				if(target_dis<cam_speedup_dis){
					float value_speed=60*(target_dis/cam_speedup_dis);
					transform.Translate(target_dir*Time.deltaTime*value_speed);
				}
				else{
					transform.Translate(target_dir*Time.deltaTime*60);
				}
			}
		}

		//开始过渡到当前相邻的另一个场景（不过渡，直接跳入场景）
		public void beginToNextStage(){
			stage_transition=true;
			to_next_stage=true;
			DIR dir=DIR.LEFT;
			// The way last used to push into this stage gives the direction; without one, the
			// stage's entry way is used.
			if(ddSystem.stageCtrl.cur_stage.lasted_activated_stageWay==null){
				dir=ddSystem.stageCtrl.cur_stage.entry_way.inputToMove;
			}else{
				dir=ddSystem.stageCtrl.cur_stage.lasted_activated_stageWay.inputToMove;
			}
			// The slide runs opposite to the way the player moved. Moving RIGHT gives a LEFT
			// slide, with the camera starting 15 units to the right of the hero.
			if(dir==DIR.LEFT){
				stage_transition_dir=DIR.RIGHT;
			}else if(dir==DIR.RIGHT){
				stage_transition_dir=DIR.LEFT;
			}else if(dir==DIR.UP){
				stage_transition_dir=DIR.DOWN;
			}else if(dir==DIR.DOWN){
				stage_transition_dir=DIR.UP;
			}
			Vector3 offset_pos=Vector3.zero;
			if(stage_transition_dir==DIR.LEFT){
				offset_pos.x=15;
			}else if(stage_transition_dir==DIR.RIGHT){
				offset_pos.x=-15;
			}else if(stage_transition_dir==DIR.UP){
				offset_pos.y=-10;
			}else if(stage_transition_dir==DIR.DOWN){
				offset_pos.y=10;
			}
			Hero tmp_player=ddSystem.GetLocalPlayerByPlayerControllerID(0);
			Vector3 tmp_pos=offset_pos+tmp_player.transform.localPosition;
			tmp_pos.y+=1.5f;
			// z is set to -10 because the whole local position is replaced here.
			tmp_pos.z=-10.0f;

			// Each clamp is skipped on the side the camera starts from, so the 15 or 10 unit
			// offset is not cut back by the map limits before the slide.
			if(stage_transition_dir!=DIR.UP&&tmp_pos.y<cam_min_y){
				tmp_pos.y=cam_min_y;
			}
			if(stage_transition_dir!=DIR.RIGHT&&tmp_pos.x<cam_min_x){
				tmp_pos.x=cam_min_x;
			}
			if(stage_transition_dir!=DIR.LEFT&&tmp_pos.x>cam_max_x){
				tmp_pos.x=cam_max_x;
			}
			transform.localPosition=tmp_pos;
			// The fade-in runs for 0.7 seconds while UpdateStageTransition carries the camera onto
			// the hero.
			camEffectCtrl.FadeInCamera(0.7f);
		}
		#endregion

		#region 摄像机动作
		/// <summary>
		/// move_speed is in units per second and move_time in seconds. The drift runs only while
		/// Update's hero and playing checks pass.
		/// </summary>
		public void beginCamAct(DIR move_dir,float move_speed,float move_time){
			isCamAct=true;
			camAct_move_dir=move_dir;
			camAct_move_speed=move_speed;
			camAct_move_timer=move_time;
			return;
		}
		private void UpdateCamAct(){
			if(isCamAct==false){
				return;
			}
			Vector3 tmp_pos=transform.localPosition;
			if(camAct_move_dir==DIR.LEFT){
				tmp_pos.x-=camAct_move_speed*Time.deltaTime;
			}else if(camAct_move_dir==DIR.RIGHT){
				tmp_pos.x+=camAct_move_speed*Time.deltaTime;
			}else if(camAct_move_dir==DIR.UP){
				tmp_pos.y+=camAct_move_speed*Time.deltaTime;
			}else if(camAct_move_dir==DIR.DOWN){
				tmp_pos.y-=camAct_move_speed*Time.deltaTime;
			}
			transform.localPosition=tmp_pos;
			camAct_move_timer-=Time.deltaTime;
			// The move is applied before the timer check, so the last frame still moves and the
			// drift lasts at least move_time.
			if(camAct_move_timer<0){
				isCamAct=false;
				return;
			}
		}
		#endregion
		#region 相机的特效效果
		//抖动效果：
		public void Shake(){
			camEffectCtrl.shakeCam(0.15f,0.1f);
			// Also rumbles the joystick for 0.3 seconds; the overload with explicit time and
			// amount shakes only the camera.
			ddSystem.joystickCtrl.ShakeJoystick(0.3f);
		}
		//比较轻微的抖动效果
		public void SoftShake(){
			camEffectCtrl.shakeCam(0.12f,0.05f);
			ddSystem.joystickCtrl.SoftShakeJoystick(0.3f);
		}
		public void Shake(float shakeTime,float amount){
			camEffectCtrl.shakeCam(shakeTime,amount);
		}
		//glow光的效果，第一次调用出来光状，第二次调用后续期光状消失
		public void blurCamera(bool isBlur){
			camEffectCtrl.blurCamera(isBlur);
		}
		//拖影效果
		public void blurMotionCamera(float blurMotion_time){
			// Fetches the component here as well, so this works even if it is called before Start
			// has run.
			if(camEffectCtrl==null){
				camEffectCtrl=GetComponent<CameraEffectCtrl>();
			}
			camEffectCtrl.blurMotionCamera(blurMotion_time);
		}
		//中间清晰，上下边缘模糊
		public void blurTiltShiftHdr(float blurTiltShiftHdr_time){
			camEffectCtrl.blurTiltShiftHdr(blurTiltShiftHdr_time);
		}
		#endregion
	}
}
