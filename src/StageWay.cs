/*
 * Server-side trigger that sends the party to the next stage once every hero stands in it. When a
 * hero's "hero_shadow" collider enters or stays while the hero is alive and moving, the hero's
 * focusStageWay is set to this way; leaving clears it. When all heroes in the system's list point
 * here, the server sends RpcToNextStage, and each client hands this way to the stage controller.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
	public class StageWay : NetworkBehaviour 
	{

		public StageWayType wayType;
		
		public DIR inputToMove;

		public bool isToNextLayer;
		[System.NonSerialized]
		public bool isRoomWay = false;
		
		[System.NonSerialized]
		public string to_scene_name;

		[System.NonSerialized]
		public int to_scene_InstanceId;
		
		private DDSystem ddSystem;
	
		void Start ()
		{
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
		}


		[ServerCallback]
		void OnTriggerEnter2D(Collider2D other)
		{
			if( !NetworkServer.active )
			{
				return;
			}
			
			// No focus changes or RPCs happen while the stage controller reports a change in
			// progress.
			if( ddSystem.stageCtrl.IsStageChanging )
				return;

			if( other.tag.Equals("hero_shadow") ) 
			{
				Hero hero = other.attachedRigidbody.GetComponent<Hero>();
				
				HeroAnim hero_anim = hero.GetComponent<HeroAnim>();
				
				if( hero.isAlive && hero_anim.isMoving() )	
				{
						hero.focusStageWay = this;
				}
					
				// Every hero, not just this one, must have focus here; with an empty hero list the
				// flag stays true.
				bool hero_all_in = true;
				foreach(Hero temp_hero in ddSystem.heros)
				{
					if( temp_hero.focusStageWay != this )
					{
						hero_all_in = false;
						break;
					}
				}
					
				if( hero_all_in )
				{
					RpcToNextStage();
				}

			}
		}

		[ServerCallback]
		void OnTriggerStay2D(Collider2D other)
		{
			if( !NetworkServer.active )
			{
				return;
			}
			
			if( ddSystem.stageCtrl.IsStageChanging )
				return;

			if( other.tag.Equals("hero_shadow") ) 
			{
				Hero hero = other.attachedRigidbody.GetComponent<Hero>();
				
				HeroAnim hero_anim = hero.GetComponent<HeroAnim>();
				
				if( hero.isAlive && hero_anim.isMoving() )	
				{
					if( inputToMove == DIR.RIGHT && hero.getDir() == 1)
					{
						hero.focusStageWay = this;
					}
					else if ( inputToMove == DIR.LEFT && hero.getDir() == -1)
					{
						hero.focusStageWay = this;
					}
					else
					{
						hero.focusStageWay = this;
					}
				}
					
				bool hero_all_in = true;
				foreach(Hero temp_hero in ddSystem.heros)
				{
					if( temp_hero.focusStageWay != this )
					{
						hero_all_in = false;
						break;
					}
				}
					
				if( hero_all_in )
				{
					RpcToNextStage();
				}

			}
		}

		[ServerCallback]
		void OnTriggerExit2D(Collider2D other)
		{	
			if( !NetworkServer.active )
			{
				return;
			}

			if( other.tag.Equals("hero_shadow") )
			{
				Hero hero = other.attachedRigidbody.GetComponent<Hero>();
				// There is no stage-change check here, so focus is dropped on leaving even
				// mid-change.
				hero.focusStageWay = null;
			}
		}

		[ClientRpc]
		void RpcToNextStage()
		{
			// Looks the system up again in case Start has not run on this instance yet.
			if( ddSystem == null )
			{
				ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			}

			ddSystem.stageCtrl.StageWayActive(this);
		}
	}

}
