/*
 * Wraps the Animator's layer 0 for a monster. It keeps a snapshot of the current state, refreshed
 * every frame and again at the start of most request methods. Request methods cross-fade to a
 * target state only from listed source states, and only when no transition is running. Attack
 * requests also pass the state name to Monster.CallRpcDoAttack. Query methods compare the
 * snapshot's fullPathHash with the hash of "Base Layer.<name>", so state names in the controller
 * must match these strings.
 */
using UnityEngine;



namespace Solvenex
{
	/// <summary>
	/// 播放动画，定义动画参数
	/// </summary>
	public class MonsterAnim : MonoBehaviour {


		/// <summary>
		/// Taken from the same GameObject in Awake.
		/// </summary>
		[System.NonSerialized]
		public Animator animator;
		 
		/// <summary>
		/// Used for the IsFellDown checks and for forwarding attack names through CallRpcDoAttack.
		/// </summary>
		protected Monster monster;
		/// <summary>
		/// Some methods read this snapshot without refreshing it, including isCanAtk, isCanSkill
		/// and the subclass checks.
		/// </summary>
		[System.NonSerialized]
		public AnimatorStateInfo cur_stateInfo;

	


		/// <summary>
		/// Subclasses that override this must call base, or animator and monster stay null.
		/// </summary>
		protected virtual void Awake()
		{
			animator = GetComponent<Animator>();
			monster = GetComponent<Monster>();
		}

		// Use this for initialization
		protected virtual void Start () 
		{


		}
		
		// Update is called once per frame
		void Update () 
		{

			UpdateCurrentStateInfo();
		
		}
		void LateUpdate()
		{


		}
		/// <summary>
		/// During a transition, the current state is still the source state, not the target state.
		/// </summary>
		protected void UpdateCurrentStateInfo()
		{
			cur_stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		}
		/// <summary>
		/// Only move and run are sent back to idle, so attack and hit animations are never cut
		/// short by this call.
		/// </summary>
		public virtual void idle()
		{
			UpdateCurrentStateInfo();

			if(animator.IsInTransition(0))
			{
				return;
			}

			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run")))
			{
				animator.CrossFade("idle", 0.1f);
			}


		}
		/// <summary>
		/// Meant to be called every frame. The first call from idle cross-fades and returns false,
		/// because the snapshot still says idle. It returns true only when move is the current
		/// state, and always returns false while the monster is fallen down.
		/// </summary>
		public virtual bool move()
		{
			UpdateCurrentStateInfo();
			
			if(animator.IsInTransition(0))
			{
				return false;
			}
			if(monster.IsFellDown)
			{
				return false;
			}

			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run")))
			{
				animator.CrossFade("move", 0.1f);
			}
			if(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
			{
					return true;
			}
			
			
			return false;
			
			
		}
		/// <summary>
		/// Works the same way as move, but starts from idle or move and waits for run.
		/// </summary>
		public virtual bool run()
		{
			UpdateCurrentStateInfo();
			
			if(animator.IsInTransition(0))
			{
				return false;
			}
			if(monster.IsFellDown)
			{
				return false;
			}
			
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")))
			{
				animator.CrossFade("run", 0.1f);
			}
			if(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
			{
					return true;
			}
			
			
			return false;
			
			
		}
		/// <summary>
		/// A dash attack can start only from run. The same string is used as the state name and as
		/// the attack name sent through the RPC.
		/// </summary>
		public virtual void dashAttack()
		{
			UpdateCurrentStateInfo();
			
			if(animator.IsInTransition(0))
			{
				return;
			}
			

			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run")))
			{
				animator.CrossFade("dashAttack", 0.1f);
				monster.CallRpcDoAttack("dashAttack");
			}
			
			

			
			
		}
		/// <summary>
		/// Attack0 to attack3 can start only from idle or move, and each sends its own name through
		/// the RPC.
		/// </summary>
		public virtual void attack0()
		{
			UpdateCurrentStateInfo();
			
			if(animator.IsInTransition(0))
			{
				return;
			}
			
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")))
			{
				animator.CrossFade("attack0", 0.1f);
				monster.CallRpcDoAttack("attack0");
			}
			
			

			
			
		}


		public virtual void attack1()
		{
			UpdateCurrentStateInfo();
			
			if(animator.IsInTransition(0))
			{
				return;
			}
			
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")))
			{
				animator.CrossFade("attack1", 0.1f);
				
				monster.CallRpcDoAttack("attack1");

			}
			
			
			
			
		}
		public virtual void attack2()
		{
			UpdateCurrentStateInfo();
			
			if(animator.IsInTransition(0))
			{
				return;
			}
			
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")))
			{
				animator.CrossFade("attack2", 0.1f);
				monster.CallRpcDoAttack("attack2");
			}
			
			
			
			
		}
		public virtual void attack3()
		{
			UpdateCurrentStateInfo();
			
			if(animator.IsInTransition(0))
			{
				return;
			}
			
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")))
			{
				animator.CrossFade("attack3", 0.1f);
				monster.CallRpcDoAttack("attack3");
			}
			
			
			
			
		}


		/// <summary>
		/// Unlike the plain attacks, a skill can also start from either hit reaction, so it can
		/// break out of being hit.
		/// </summary>
		public virtual void skill()
		{
			UpdateCurrentStateInfo();
			
			if(animator.IsInTransition(0))
			{
				return;
			}
			
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedA"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedB")))
			{
				animator.CrossFade("skill", 0.1f);
				monster.CallRpcDoAttack("skill");
			}
			
			
			

			
			
		}

		//parameter "state_name" this is skill name
		public void otherAttack(string state_name)
		{
			// The caller's string is used unchecked as both the state name and the RPC attack
			// name; isHasAnim can confirm that the state exists first.
			UpdateCurrentStateInfo();
			
			if(animator.IsInTransition(0))
			{
				return;
			}
			
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")))
			{
				animator.CrossFade(state_name, 0.1f);
				monster.CallRpcDoAttack(state_name);
			}
			




			
		}

		/// <summary>
		/// Skill and dash attack cannot be interrupted. Otherwise, even times play beAttackedA and
		/// odd times play beAttackedB, so 0 and 2 give A while 1, 3 and -1 give B.
		/// </summary>
		public virtual void beAttackedA(int times)
		{
			UpdateCurrentStateInfo();
			
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.skill"))
			   ||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.dashAttack")))
			{
				return;
			}

			if((times%2) == 0)
			{
				animator.CrossFade("beAttackedA", 0.1f);
			}else
			{
				animator.CrossFade("beAttackedB", 0.1f);
			}
			
		}
		/// <summary>
		/// Uses Play rather than a cross-fade and has no source-state guard, so it cuts into any
		/// state at once.
		/// </summary>
		public virtual void beKnockedDown()
		{
			animator.Play("beKnockedDown");
		}
		/// <summary>
		/// The name must match an integer parameter in the controller.
		/// </summary>
		public virtual void SetParament(string para,int value)
		{
			animator.SetInteger(para,value);
		}
		public virtual void die()
		{
			animator.CrossFade("die", 0.1f);
		}
		/// <summary>
		/// Starts discover from time 0 and then updates the animator by one frame's delta, so the
		/// new state applies right away rather than on the next animator pass.
		/// </summary>
		public virtual void discover()
		{
			if(monster.IsFellDown)
			{
				return;
			}

			UpdateCurrentStateInfo();

			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move")))
			{
				animator.Play("discover",0,0);
				animator.Update(Time.deltaTime);
			}
			
		}
		public virtual void unactivated()
		{
			// Updating by zero applies the first frame of the state at once without advancing
			// time; born and Talking use the same pattern.
			animator.Play("unactivated",0,0);
			animator.Update(0);

		}
		public virtual void born()
		{

			animator.Play("born",0,0);

			animator.Update(0);
			  
		}
		public virtual void Talking()
		{
			animator.Play("talking",0,0);
			animator.Update(0);
			
		}

		//has attack anim
		public virtual bool isAttacking()
		{

			// Dash attack is not counted here; isDashAttack covers it.
			UpdateCurrentStateInfo();
			
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack0"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack1"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack2"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.attack3"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.skill")))
			{
				return true;
			}
			else
			{
				return false;
			}

		

		}

		public virtual bool isRun()
		{
			UpdateCurrentStateInfo();
			
			if(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
			{
				return true;
			}
			else
			{
				return false;
			}
			
			
			
		}
		public virtual bool isDashAttack()
		{
			UpdateCurrentStateInfo();
			
			if(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.dashAttack"))
			{
				return true;
			}
			else
			{
				return false;
			}
			
			
			
		}

		public virtual bool isBeKnockedDown()
		{
			UpdateCurrentStateInfo();
			
			if(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beKnockedDown"))
			{
				return true;
			}
			else
			{
				return false;
			}

		}
		public virtual bool isBeAttacked()
		{
			UpdateCurrentStateInfo();
			
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedA"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedB")))
			{
				return true;
			}
			else
			{
				return false;
			}


		}
		public virtual bool isNotInState(string name)
		{
			UpdateCurrentStateInfo();
			
			// The given name gets the "Base Layer." prefix, so only base-layer state names work
			// here.
			if(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer."+name))
			{
				return false;
			}
			else
			{
				return true;
			}
			
			
		}

	

		//这里面没有skill 用于double attack
		public virtual bool isCanAtk()
		{

			// Uses the snapshot as it stands, without refreshing it first.
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run")))
			{
				return true;
			}
			else
			{
				return false;
			}

		}

		//用于各种技能的前置攻击
		public virtual bool isCanSkill()
		{
			
			// Hit reactions count here as well as run, so a follow-up attack can start from being
			// hit.
			if((cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.idle"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.move"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.run"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedA"))
				||(cur_stateInfo.fullPathHash == Animator.StringToHash("Base Layer.beAttackedB")))
			{
				return true;
			}
			else
			{
				return false;
			}
			
		}

		public bool isHasAnim(string state_name)
		{
			// Two conditions must both hold: the state must exist on layer 0, and the controller
			// must contain a clip with exactly the same name. For example, a state "attack2" whose
			// clip has a different name returns false.
			bool tmp = animator.HasState(0, Animator.StringToHash("Base Layer."+state_name));
			if(!tmp)
			{
				return false;
			}

			bool bo = false;
			AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
			for(int i = 0;i<clips.Length;i++)
			{
				if(clips[i].name.Equals(state_name))
				{
					bo = true;
					break;
				}
			}
			
			if(bo)
			{
				return true;
			}
			else
			{
				return false;
			}
			
		}
	





	}
}
