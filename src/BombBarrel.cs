/*
 * At Start, copies bombDamge and a hard value of 50 into the child DamageInfo; Bomb just
 * cross-fades to the "bomb" animation state.
 */
using UnityEngine;
using Solvenex;

namespace Solvenex
{
    public class BombBarrel : MonoBehaviour
    {

        public int bombDamge = 50;
        private Animator animator;
        // Use this for initialization
        void Start()
        {
            animator = GetComponent<Animator>();
            var damageInfo = GetComponentInChildren<DamageInfo>();
            damageInfo.damage = bombDamge;
            damageInfo.hard_value = 50;
        }

        public void Bomb()
        {
            animator.CrossFade("bomb", 0.03f);
        }
    }
}
