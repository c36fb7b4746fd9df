/*
 * Implements a one-use altar that trades a hero's HP for a permanent attack, defence or critical
 * bonus. The server-side Interaction checks isCanUsed and then broadcasts RpcSacrifice, so
 * Sacrifice runs on every client against that client's copy of the hero. If the hero can pay,
 * Sacrifice clears isCanUsed and raises the stat chosen by alterType. It then places a use effect
 * and blood effects, charges cost_value as damage and records an achievement for the local player.
 * If the hero cannot pay, the hero speaks a localized refusal line instead.
 */
using UnityEngine;
using UnityEngine.Networking;
namespace Solvenex
{
    public class Altar : SceneItem {
        /// <summary>
        /// HP price of one use; it also fills the {0} slot of the intro text and is passed to
        /// DamageCalculate.
        /// </summary>
        public int cost_value = 50;
        /// <summary>
        /// Amount added to the chosen stat; it fills the {1} slot of the intro text.
        /// </summary>
        public int transform_value = 2;

        /// <summary>
        /// Cleared only inside Sacrifice, which runs through the RPC, so each peer flips its own
        /// copy; this is a plain field, not a SyncVar.
        /// </summary>
        private bool isCanUsed =true ;

        /// <summary>
        /// Selects which of the hero's stats the sacrifice raises.
        /// </summary>
        public enum AltarType{
            HpToAtk ,
            HpToDef ,
            HpToCri
        }

        public AltarType alterType;
    
        /// <summary>
        /// Localized line keyed by the current game language; the hero says it when HP is below
        /// cost_value.
        /// </summary>
        public Solvenex.DictionaryOfGameLanguageAndString cannot_use_dialog;

        public GameObject use_effect_prefab;

        protected override void Start(){
            base.Start ();

            
        }

        public override string GetItemIntro ( string player_name ) {
            // The per-language intro is a format string, e.g. cost 50 and transform 2 give {0}=50
            // and {1}=2.
            return string.Format( itemIntro[GameSettingMgr.singleton.language] , cost_value , transform_value );
        }



        public override bool IsCanInteraction ()
        {
            return isCanUsed;
        }

        /// <summary>
        /// Runs only on the server; an already used altar returns early, otherwise clients apply
        /// the effect through the RPC.
        /// </summary>
        [Server]
        public override void Interaction(NetworkInstanceId playerId)
        {
            if( ! isCanUsed )
                return;

            base.Interaction (playerId);
            
            RpcSacrifice ( playerId );
            
        }

        [ClientRpc]
        private void RpcSacrifice(NetworkInstanceId p_id){
            Sacrifice ( p_id );
        }

        /// <summary>
        /// The HP check is made with each client's view of the hero found through
        /// ClientScene.objects.
        /// </summary>
        private void Sacrifice(NetworkInstanceId playerId)
        {
            Hero the_player = ClientScene.objects[playerId].gameObject.GetComponent<Hero>()  ;
            int player_hp = the_player.propertiesInspector.CurrentHp ;
            // Equal HP passes, e.g. HP 50 against cost 50 still buys the bonus.
            if ( player_hp >= cost_value) {
            isCanUsed = false ;
            switch ( alterType)
            {
                case AltarType.HpToAtk:
                    // Both the inspector values and Attribute are raised together so the two stay
                    // in step.
                    the_player.propertiesInspector.attack += transform_value ;
                    the_player.Attribute.Attack += transform_value ;
                    Debug.Log ( the_player.propertiesInspector.attack );
                break;

                case AltarType.HpToDef:
                    the_player.propertiesInspector.defence += transform_value ;
                    the_player.Attribute.Defence += transform_value ;
                break;

                case AltarType.HpToCri:
                    the_player.propertiesInspector.critical += transform_value ;
                    the_player.Attribute.Critical += transform_value ;
                break;

            }
            
            // The use effect goes under the stage's other layer, 0.01 below the altar so it draws
            // just in front of it.
            GameObject use_effect = GameObject.Instantiate(use_effect_prefab);
                        use_effect.transform.parent = ddSystem.stageCtrl.cur_stage.other_layer ;
                        Vector3 tp = transform.position;
                        tp.y -= 0.01f;
                        use_effect.transform.position = tp;



                        // Five blood splashes surround the hero at offsets (-0.5,-0.01),
                        // (+0.5,-0.01), (0,-0.3), (-0.25,-0.15) and (+0.25,-0.15).
                        GameObject effect_bloodSprd = ddSystem.effectsMgr.getEffectByName( "blood_spread_effect" );
                        tp = the_player.transform.position;
                        tp.y -= 0.01f;
                        tp.x -= 0.5f ;
                        effect_bloodSprd.transform.position = tp ;

                        
                        effect_bloodSprd = ddSystem.effectsMgr.getEffectByName( "blood_spread_effect" );
                        tp = the_player.transform.position;
                        tp.y -= 0.01f;
                        tp.x += 0.5f ;
                        effect_bloodSprd.transform.position = tp ;



                        effect_bloodSprd = ddSystem.effectsMgr.getEffectByName( "blood_spread_effect" );
                        tp = the_player.transform.position;
                        tp.y -= 0.3f ;
                        effect_bloodSprd.transform.position = tp ;

                        
                        effect_bloodSprd = ddSystem.effectsMgr.getEffectByName( "blood_spread_effect" );
                        tp = the_player.transform.position;
                        tp.y -= 0.15f ;
                        tp.x -= 0.25f ;
                        effect_bloodSprd.transform.position = tp ;

                        
                        effect_bloodSprd = ddSystem.effectsMgr.getEffectByName( "blood_spread_effect" );
                        tp = the_player.transform.position;
                        tp.y -= 0.15f ;
                        tp.x += 0.25f ;
                        effect_bloodSprd.transform.position = tp ;




            // The HP cost is applied only after the stat is raised, through the hero's normal
            // damage path.
            the_player.DamageCalculate ( cost_value ) ;

            the_player.GetComponent<HeroAnim>().beAttacked ( 1 ) ;

            //成就：血脉契约
            if(the_player.isLocalPlayer)
                ddSystem.achievementMgr.SaveAchievementDataInPrefs( AchievementType.Blood_Oath , 1 ) ;

            }else{
            // The refusal path leaves isCanUsed true, so the altar can be tried again later.
            the_player.Talking ( cannot_use_dialog[GameSettingMgr.singleton.language] , true );
            }
        }
    }


}
