/*
 * Fire trap that pushes its damage value into every child DamageInfo and, whenever it is enabled,
 * holds its animation still for start_delay seconds before letting it play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

namespace Solvenex
{
	public class FireTrap : MonoBehaviour {
	    public int damage;
	    public float start_delay; // 开始的就等待, 防止所有fire trap 都在一个时刻动
	    private Animator m_animator;
	    // Use this for initialization
	    void Start () {
	        DamageInfo[] info = GetComponentsInChildren<DamageInfo>();
	        foreach (DamageInfo trapInfo in info)
	        {
	            trapInfo.damage = damage;
	        }
	    }

	    IEnumerator StartTrapDelay()
	    {
	        // The wait starts after the current frame ends, so a delay of 2 resumes the animator
	        // at normal speed about 2 seconds after that frame.
	        yield return new WaitForEndOfFrame();
	        yield return new WaitForSeconds( start_delay );
	        m_animator.speed = 1.0f;
	    }

	    void OnEnable()
	    {
            m_animator = GetComponent<Animator>();
	        if ( start_delay != 0 )
	        {
                m_animator.speed = 0.0f;
                StartCoroutine( StartTrapDelay() );
	        }
	        else
	        {
	            m_animator.speed = 1.0f;
            }
	    }
	}
}
