/*
 * Implements a chest that a hero opens once and that then releases randomized loot over time.
 * Opening sets the synced isOpened flag, plays the open animation, may double the coin count and
 * sends an achievement RPC. On the server, dropThings rolls each loot category against its
 * percentage and queues the results in item_list. Update then hands off to UpdateDropThings, which
 * releases one random queued item every 0.05 to 0.2 seconds. Each released item is launched on a
 * random downward arc, spawned on the network and told to drop. TreatureGenius and
 * TreatureGeniusEnd raise and lower the counts and chances in matching steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
namespace Solvenex
{
    public class Chest : SceneItem {

        /// <summary>
        /// Percent chances are compared against Random.Range(0,100), which yields 0 to 99. A value
        /// of 90 means a 90% chance, 100 or more always passes, and 0 never does. This one is used
        /// for both supplies and coins.
        /// </summary>
        public int basic_item_drop_prob = 90 ;
        public int drop_passive_common_prob = 40 ;
        /// <summary>
        /// Chances left unset start at 0, so that category never drops unless set in the inspector
        /// or raised by TreatureGenius.
        /// </summary>
        public int drop_potion_prob ;
        public int drop_passive_treasure_prob ;
        public int drop_equip_prob ;
        public int drop_active_prob ;
        /// <summary>
        /// These counts are numbers of rolls, not guaranteed items.
        /// </summary>
        public int supply_num = 0 ;
        public int coin_num = 0 ;
        public int common_props_num = 0 ;
        public int potion_num = 0 ;
        public int active_props_num = 0 ;
        /// <summary>
        /// Synced from the server so IsCanInteraction gives the same answer on every client.
        /// </summary>
        [SyncVar]
        protected bool isOpened = false;
        protected Animator animator ;
        private BoxCollider2D detectCollider;

        /// <summary>
        /// isDropThings and drop_timer drive the staged release; item_list holds the items still
        /// waiting to be released.
        /// </summary>
        private bool isDropThings = false;
        private float drop_timer = 0 ;
        private List<Item> item_list;



        protected override void Start()
        {
            base.Start ();
            // A chest placed without a parent is moved under the current stage's other layer.
            if ( null == transform.parent )
            {
                transform.parent = ddSystem.stageCtrl.cur_stage.other_layer ;
            }
            
            // Start requires a child named chest_collide carrying a BoxCollider2D.
            detectCollider  = transform.FindChild("chest_collide").GetComponent<BoxCollider2D>();
            animator = GetComponent<Animator>();
            
            item_list = new List<Item>();
        }

        protected override void Update()
        {
            base.Update ();
            if ( isDropThings )
            {
                UpdateDropThings();
            }
        }


        public override void Interaction (NetworkInstanceId playerId)
        {
            base.Interaction (playerId);
            OpenChest(playerId);
        }



        public override bool IsCanInteraction ()
        {
            return !isOpened;
        }

		/// <summary>
		/// The isOpened guard makes the body run once per chest. Coin doubling changes coin_num,
		/// which the coin loop in dropThings reads, e.g. 3 rolls become 6.
		/// </summary>
		public virtual void OpenChest ( NetworkInstanceId playerId )
        {
            if ( ! isOpened)
            {
                isOpened = true;
                animator.CrossFade("open",0.1f);
                Hero the_player = ClientScene.objects[playerId].gameObject.GetComponent<Hero>()  ;
                    if ( the_player.isHadWeathltyPotion  )
                    {
                        coin_num *= 2 ;
                    }

                // Turns off the child SceneItemCollideDetector once the chest is open.
                GetComponentInChildren<SceneItemCollideDetector>().enabled = false ;

                //成就一触即发
                RpcAchievementForChest();

            }
        }

        /// <summary>
        /// Each client records both achievement counters in its own prefs.
        /// </summary>
        [ClientRpc]
        private void RpcAchievementForChest(){
            ddSystem.achievementMgr.SaveAchievementDataInPrefs( AchievementType.Smell_of_Treasure , 1 ) ;
            ddSystem.achievementMgr.SaveAchievementDataInPrefs( AchievementType.Cornucopia , 1 ) ;
        }


        /// <summary>
        /// Only the server builds the loot queue. The timer is armed at 0.2 seconds, so the first
        /// item appears after that delay.
        /// </summary>
        private void dropThings()
        {
            //v0.2.10 多人模式只由服务器控制
            if ( ! isServer )
            {
                return;
            }

            isDropThings = true ;

            drop_timer = .2f ;

            int rand_num ;
            for ( int i = 0; i < supply_num; i++ )
            {
                // With basic_item_drop_prob 90, a roll of 37 queues a supply while a roll of 95
                // does not.
                rand_num = Random.Range(0, 100 ) ;
                if ( rand_num < basic_item_drop_prob )
                {
                    Supply the_drop = ddSystem.supplyMgr.getSupplyColneByRandom();

                    item_list.Add( the_drop );
                }
            }

            for ( int i = 0; i < coin_num; i++ )
            {
                rand_num = Random.Range(0, 100 ) ;
                if ( rand_num < basic_item_drop_prob )
                {
                    Coin the_drop = ddSystem.coinMgr.getCoinCloneByRandomProb();

                    item_list.Add( the_drop );
                }
            }

            for ( int i = 0; i < potion_num; i++ )
            {
                rand_num = Random.Range(0, 100 ) ;
                if ( rand_num < drop_potion_prob )
                {
                    Potion the_drop = ddSystem.potionMgr.GetAllPotionByRandom();

                    item_list.Add( the_drop );
                }
            }

            for ( int i = 0; i < common_props_num; i++ )
            {
                rand_num = Random.Range(0, 100 ) ;
                if ( rand_num < drop_passive_common_prob )
                {
                    Props the_drop = ddSystem.propsMgr.GetPassPropsByConditonRandom( Props.PassiveType.Common , appear_condition );

                    item_list.Add( the_drop );
                }
            }
            
            // Treasure and equipment get one roll each, not one per count. A treasure lookup that
            // returns null is simply not queued.
            rand_num = Random.Range(0, 100 ) ;
            if ( rand_num < drop_passive_treasure_prob )
            {
                Props the_drop = ddSystem.propsMgr.GetPassPropsByConditonRandom( Props.PassiveType.Treasure , appear_condition );
                if ( null != the_drop )
                {
                    item_list.Add( the_drop );
                }
            }
            
            rand_num = Random.Range(0, 100 ) ;
            if ( rand_num < drop_equip_prob )
            {
                Equipment the_drop = ddSystem.equipMgr.GetEquipmentByConditionRandom( appear_condition );

                item_list.Add( the_drop );
            }
            
            for ( int i = 0; i < active_props_num; i++ )
            {
                rand_num = Random.Range(0, 100 ) ;
                
                if ( rand_num < drop_active_prob )
                {
                    // One successful active roll can queue several props, since every entry of the
                    // returned list is added.
                    List<Props> the_drop = ddSystem.propsMgr.GetActivePropsByRandom();
                    for ( int j = 0; j < the_drop.Count; j ++ )
                    {
                        item_list.Add( the_drop[j] );
                    }
                }
            }
        }



        [Server]
        private void UpdateDropThings()
        {
            // An empty queue ends the release and stops Update from calling this method.
            if ( item_list.Count == 0 )
            {
                isDropThings = false ;
                return ;
            }

            drop_timer -= Time.deltaTime ;
            
            if ( drop_timer < 0 )
            {
                // Sets a new random gap before the next item.
                drop_timer = Random.Range( .05f , 0.2f ); 

                // A random index means items leave in shuffled order.
                int rand_result = Random.Range(0 , item_list.Count );

                Item the_drop = item_list[rand_result ] ;
                if ( null == the_drop )
                    return;
                the_drop.gameObject.SetActive(true);
                DropEntity dp_et = the_drop.GetComponent< DropEntity >(); 

                the_drop.transform.localPosition = transform.localPosition;
                // The integer range gives -180 to -1 degrees, the lower half-circle, and cos/sin
                // turn it into velocity. Angles between -60 and -120 are slowed by 30%, e.g. speed
                // 5 at -90 becomes 3.5, falling straight down.
                int rand_angle = Random.Range(-180, 0 ) ;
                float rand_speed = Random.Range(2.5f, 6.0f ) ;
                if ( rand_angle < - 60 && rand_angle > -120 ){
                    rand_speed *= 0.7f;
                }
                dp_et.SetSpeed ( Mathf.Cos( rand_angle * Mathf.Deg2Rad ) * rand_speed , Mathf.Sin( rand_angle * Mathf.Deg2Rad  ) * rand_speed);
                
                the_drop.transform.FindChild("shadow").GetComponent<BoxCollider2D>().enabled=true;
                // The item is removed before spawning so it cannot be picked again.
                item_list.Remove(  the_drop );

                // The object is spawned first so it exists on clients before the RpcDrop call on
                // it.
                NetworkServer.Spawn(the_drop.gameObject);

                dp_et.RpcDrop();
                
            }
        }


        /// <summary>
        /// Every buff must be undone by exactly one TreatureGeniusEnd, or the values drift, e.g.
        /// drop_active_prob 10 goes to 18 and back to 10.
        /// </summary>
        public virtual void TreatureGenius()
        {
            supply_num ++;
            coin_num ++ ;
            drop_passive_common_prob += 3;
            drop_passive_treasure_prob += 3;
            drop_equip_prob += 3 ;
            drop_active_prob += 8 ;
        }

        public virtual void TreatureGeniusEnd()
        {
            supply_num --;
            coin_num -- ;
            drop_passive_common_prob -= 3;
            drop_passive_treasure_prob -= 3;
            drop_equip_prob -= 3 ;
            drop_active_prob -= 8 ;
        }

        /// <summary>
        /// Places 25 landing effects in a box of x ±1.5 and y -0.8 to +0.2 around the chest,
        /// shaking the camera on each one.
        /// </summary>
        private void FallToGround(){
            for(int i=0;i<25;i++){
                GameObject effect_jumpOnGround = ddSystem.effectsMgr.getEffectByName( "JumpOnGroundEffect" );
                float widthRan = Random.Range(-1.5f, 1.5f);
                float heightRan = Random.Range(-0.8f, 0.2f);
                Vector3 effectV3 = transform.localPosition;
                effectV3.x += widthRan;
                effectV3.y += heightRan;
                effect_jumpOnGround.transform.localPosition = effectV3;
                ddSystem.camCtrl.Shake();
            }
        }



        

        
        
        public void SetDetectable(bool isCanDetect){
            if (isCanDetect) {
				detectCollider.enabled = true;                
            }else{
				detectCollider.enabled = false;
            }
        }

        /// <summary>
        /// The animator is fetched here if it is still null, which covers an RPC arriving before
        /// Start has run.
        /// </summary>
        [ClientRpc]
        public void RpcFallToGround(Vector3 pos){
			if (null == animator) {
				animator = GetComponent<Animator>();
			}

            animator.Play("fall");
            StartCoroutine(DelayShow(pos));
        }

        /// <summary>
        /// The chest moves to pos only two end-of-frames after the fall animation has been started.
        /// </summary>
        IEnumerator DelayShow(Vector3 pos){
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            transform.position = pos;
        }
    }
}
