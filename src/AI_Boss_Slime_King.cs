/*
 * Boss controller that waits 15 seconds after Start, then on the server runs move and attack steps
 * every frame until its Monster reports it is no longer alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex
{
	/**
 * BOSS black slime
 * */
	public class AI_Boss_Slime_King : BossAI
	{
		private Monster m_monsterBoss;
		private Animator m_animator;

		private bool isStart;
		private bool isBossDie;

		private void Start() 
		{
			m_animator = GetComponent<Animator>();	
			m_monsterBoss = GetComponent<Monster>();


			StartCoroutine(StartAIDelay());
		}

		private void Update ()
		{
			if (!isStart) return;

			//		若非服务器或者boss已死亡
			if (!isServer) return;
			if (isBossDie) return;

			// The frame that detects death still runs UpdateMove and UpdateAtk once; from the next
			// frame the isBossDie check returns early.
			if (!isBossDie && !m_monsterBoss.isAlive)
			{
				isBossDie = true;
			}

			UpdateMove();
			UpdateAtk();
		}

		private void EvtStartAI()
		{
			// Calling this again after the first delay has finished leaves isStart true, so it
			// does not pause the boss.
			StartCoroutine(StartAIDelay());
		}


		private IEnumerator StartAIDelay()
		{
			yield return new WaitForSeconds(15.0f);
			isStart = true;
		}

		private void UpdateTarget()
		{
		}

		private void UpdateMove()
		{
		}

		private void UpdateAtk()
		{
		}
	}


}
