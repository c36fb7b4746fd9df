/*
 * A timed sequence starts on Start: after 0.1 seconds the goblin king's animation begins, and
 * after slimeKing_born_delay_timer a slime king is born at the king's position facing -1. Half a
 * second later the king's AI is disabled and marked dead, particles play and tank fragments are
 * thrown. Then the tank is hidden, the king dies, three helpers are knocked down and marked dead,
 * and one second later they play their death animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;

namespace Solvenex
{
	public class Slime_King_Break_Tank : MonoBehaviour
	{
		private DDSystem ddSystem;
		public float slimeKing_born_delay_timer;
		private const float col_speed = 2.0f;
		private const float row_speed = 6.0f;
		public Monster goblinKing_monster;
		public GameObject tank_obj;
		public Animator goblin_king_anim;
		public Animator goblin_drudgery_1_anim;
		public Animator goblin_drudgery_2_anim;
		public Animator goblin_drudgery_3_anim;
		public Animator slime_king_anim;
		public List<GameObject> m_breakFragmentList;
		private ParticleSystem[] particle_system_arr;

		private void Start()
		{
			ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
			particle_system_arr = this.GetComponentsInChildren<ParticleSystem>();
			breakTank();
		}

		private void Update()
		{
			
		}

		public void breakTank() 
		{
			StartCoroutine(BreakTankProcess());
		}

		private IEnumerator BreakTankProcess()
		{
			yield return new WaitForSeconds(0.1f);
			this.goblinKing_monster.GetComponent<GoblinKing_AI>().StartAnim();
			yield return new WaitForSeconds(this.slimeKing_born_delay_timer);
			this.slime_king_anim.Play("born");
			Vector3 slime_king_pos = this.goblinKing_monster.transform.position;
			slime_king_pos.y -= 0.01f;
			this.slime_king_anim.transform.position = slime_king_pos;
			this.slime_king_anim.GetComponent<Entity>().changeDir(-1);
			yield return new WaitForSeconds(0.5f);

			GoblinKing_AI king_ai = this.goblinKing_monster.GetComponent<GoblinKing_AI>();
            king_ai.enabled = false;
			// Marking the king dead through the networked isAlive property takes it out of play
			// alongside the disabled AI.
			goblinKing_monster.NetworkisAlive = false;

			for (int i=0; i<particle_system_arr.Length; i++)
			{
				particle_system_arr[i].Play();
			}

			Vector3 center_pos = tank_obj.transform.position;
			// Example: target_x_k -1.2 places the fragment 1.2 left of the tank and sets x_dir -1,
			// so its sideways speed is between -8 and -3; target_z_k offsets the spawn on y, and
			// target_y_k gives an upward speed of 2 to 3.
			foreach (GameObject item in m_breakFragmentList)
			{
				float target_x_k = Random.Range(-3.0f, 3.0f);
				float target_y_k = Random.Range(2.0f, 3.0f);
				float target_z_k = Random.Range(-1.0f, 1.0f);
				Vector3 target_pos_center = center_pos + new Vector3(target_x_k, target_z_k, 0);
				Vector3 target_velocity = new Vector3(0, target_y_k, 0);
				int x_dir = 1;
				if (target_x_k < 0) x_dir = -1;

				float random_z_speed = Random.Range(-2.0f, 2.0f);
				float random_x_speed = Random.Range(3.0f, 8.0f) * x_dir;
				Vector3 random_forward_velocity = new Vector3(random_x_speed, target_y_k, random_z_speed);

				GameObject fragment = GameObject.Instantiate(item);
				fragment.transform.parent = this.ddSystem.stageCtrl.cur_stage.temp_objs_layer;
				fragment.transform.position = target_pos_center;
				fragment.GetComponent<PhysicalSimulate>().Init(target_velocity, random_forward_velocity, target_y_k < 0);
			}

			// This short pause lets the fragments and particles show before the tank object
			// disappears.
			yield return new WaitForSeconds(0.2f);

			tank_obj.gameObject.SetActive(false);
			goblin_king_anim.Play("die");

			goblin_drudgery_1_anim.GetComponent<Monster>().NetworkisAlive = false;
			goblin_drudgery_1_anim.Play("beKnockedDown");
            goblin_drudgery_2_anim.GetComponent<Monster>().NetworkisAlive = false;
            goblin_drudgery_2_anim.Play("beKnockedDown");
            goblin_drudgery_3_anim.GetComponent<Monster>().NetworkisAlive = false;
            goblin_drudgery_3_anim.Play("beKnockedDown");

			// The helpers stay in their knocked-down pose for one second before switching to die.
			yield return new WaitForSeconds(1f);
			goblin_drudgery_1_anim.Play("die");
			goblin_drudgery_2_anim.Play("die");
			goblin_drudgery_3_anim.Play("die");
		}
	}
}
