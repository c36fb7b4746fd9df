/*
 * Drives a summoned monster through a timed sequence: it starts invisible, then beginSummon fades
 * it in, frightens the earl, walks it toward him and makes it attack. Update advances a private
 * state machine held in m_state and m_state_timer, and beginSummon is the only shown way out of
 * None. Coroutines schedule the attack hit and the music and roar alongside the fade.
 */
using UnityEngine;
using System.Collections;

namespace Solvenex{
	public class Chapter0_MonsterSummonByEarl : MonoBehaviour{
		public Chapter0_EvilEarl earl;
		Animator animator;
		MonsterState m_state;
		float m_state_timer;
		// Use this for initialization
		void Start () {
			animator = GetComponent<Animator> ();
			// Alpha is set on the whole child hierarchy, so nothing shows until the summon fades
			// it in.
			setMonsterAlpha (transform, 0f);
		}

		// Update is called once per frame
		void Update () {
			if (m_state == MonsterState.None) {
			} else if (m_state == MonsterState.Summon) {
				m_state_timer += Time.deltaTime;
				// Alpha is timer / 1.5, so at 0.75 s it is 0.5 and at 1.5 s it reaches 1. From 4 s
				// on, the earl's frightened move is requested every frame.
				if (m_state_timer < 4f) {
					setMonsterAlpha (transform, m_state_timer / 1.5f);
				} else {
					earl.beginFrightenedMove ();
				}
				// After 6 s the timer is reset and the monster starts walking, with its animation
				// slowed to 0.6 speed.
				if (m_state_timer > 6f) {
					m_state_timer = 0;
					m_state = MonsterState.MoveToEarl;
					animator.CrossFade ("move", 0.2f);
					animator.speed = 0.6f;
					Camera.main.GetComponent<Chapter0_Camera> ().MoveCamera (-2f, 2f);
				}
			} else if (m_state == MonsterState.MoveToEarl) {
				// Movement waits until the animator is actually in the move state, so nothing
				// moves during the 0.2 s cross-fade.
				if (animator.GetCurrentAnimatorStateInfo (0).fullPathHash == Animator.StringToHash ("Base Layer.move")) {
					Vector2 dis = earl.transform.position - transform.position;
					dis = dis.normalized * 1.5f * Time.deltaTime;
					Vector3 result = transform.position;
					result.x += dis.x;
					result.y += dis.y;
					transform.position = result;
				}

				// Only the horizontal distance is checked, so the attack starts within 2 units on
				// x whatever the y gap.
				if (Mathf.Abs(earl.transform.position.x-transform.position.x) < 2f) {
					animator.speed = 1f;
					m_state = MonsterState.AttackEarl;
					m_state_timer = 0f;
					animator.CrossFade ("idle", 0.1f);
					StartCoroutine(monsterAtk());
				}
			} else if (m_state == MonsterState.AttackEarl) {
			}
		}
		void setMonsterAlpha(Transform t,float alpha){
			SpriteRenderer sprite = t.GetComponent<SpriteRenderer> ();
			if (sprite != null) {
				Color clr = sprite.color;
				clr.a = alpha;
				sprite.color = clr;
			}
			for (int i = 0; i < t.childCount; i++) {
				setMonsterAlpha (t.GetChild (i), alpha);
			}
		}

		private enum MonsterState{
			None,
			Summon,
			MoveToEarl,
			AttackEarl,
		}

		public void beginSummon(){
			m_state = MonsterState.Summon;
			Camera.main.GetComponent<Chapter0_Camera> ().SummonMonster ();
			//audio
			GameObject.Find("system").GetComponent<DDSystem>().audioMgr.playSoundEffect("portal_summon", false, false, true);
			StartCoroutine (playTerribleHappenSound ());

		}
		IEnumerator monsterAtk(){
			yield return new WaitForSeconds(0.5f);
			animator.CrossFade ("attack0", 0.2f);
			earl.beAtked();
		}
		IEnumerator playTerribleHappenSound(){
			yield return new WaitForSeconds (2f);
			GameObject.Find ("system").GetComponent<DDSystem> ().audioMgr.playBkgMusic ("terrible_happen");
			yield return new WaitForSeconds (0.5f);
			GameObject.Find ("system").GetComponent<DDSystem> ().audioMgr.playSoundEffect ("beettaruis_roar", false, false, true);
		}
	}
}
