/*
 * A decoy creature spawned by ScareCrowDoll. In Start it takes its HP and defence from synced and
 * inspector values and picks its layer. Under the hero layer it is a Player-type creature that
 * takes damage. Under the other layer it is Neutral and ignores damage. It plays "born", skips
 * knockback, and is destroyed on the server when a level loads.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class ScareCrow : Creature
    {
        /// <summary>
        /// Set by the spawner before NetworkServer.Spawn, so clients receive it as the initial
        /// synced value.
        /// </summary>
        [SyncVar]
        public int max_hp;
        public int defend = 20;
        private Animator animator;
        public bool isInOtherLayer = false;

        protected override void Start()
        {
            base.Start();

            animator = GetComponent<Animator>();
            if (!isInOtherLayer)
            {
                transform.parent = ddSystem.stageCtrl.cur_stage.hero_layer;
                m_creatureType = CreatureType.Player;
            }
            else
            {
                transform.parent = ddSystem.stageCtrl.cur_stage.other_layer;
                m_creatureType = CreatureType.Neutral;
            }
            // Read here, after spawn, so the synced max_hp is in place on every peer.
            propertiesInspector.maxHp = max_hp;
            propertiesInspector.CurrentHp = max_hp;
            propertiesInspector.defence = defend;
            if (isServer)
            {
                // Marks the NetworkTransform dirty so the server sends the starting position.
                GetComponent<NetworkTransform>().SetDirtyBit(1);
            }
            animator.Play("born", 0, 0);
        }

        public override void DamageCalculate(int damage)
        {
            if (m_creatureType == CreatureType.Neutral)
            {
                return;
            }
            base.DamageCalculate(damage);
        }

        public override void HardValueHandle(int hardValue, float backDis, Vector3 fellDownDir, float flellDownDis, int fellDownDamage = 10)
        {
            // A dead scarecrow runs die and skips the hit handling.
            if (!isAlive)
            {
                die();
                return;
            }
            base.HardValueHandle(hardValue, backDis, fellDownDir, flellDownDis, fellDownDamage);
            HardValueCalculate(hardValue, backDis, fellDownDir, flellDownDis, fellDownDamage);
        }

        protected override void BeAttacked()
        {
            base.BeAttacked();
            Debug.Log("beAttack");
            animator.CrossFade("beAttackedA", 0.1f);
        }

        /// <summary>
        /// Left empty so hits never push the scarecrow back.
        /// </summary>
        protected override void KnockBack(float backDis)
        {
        }

        void OnLevelWasLoaded(int level)
        {
            if (isServer)
            {
                Destroy(gameObject);
            }
        }
    }
}
