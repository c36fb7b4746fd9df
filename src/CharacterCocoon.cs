/*
 * A networked cocoon that holds a hero until the local player wriggles out. OnStartLocalPlayer
 * finds the owning hero and sends the start command. The server relays it through an RPC, so every
 * client records the hero and isEnd, and LateUpdate then hides the hero's body parts and keeps the
 * cocoon on the hero. HandleInput swings the cocoon left and right, and UpdateCocoon counts each
 * change of side down from 10. Below zero, or when the hero dies or falls, it plays break and
 * sends the end command, after which LateUpdate restores the hero and stops the updates.
 */
namespace Solvenex {
    using UnityEngine;
    using UnityEngine.Networking;


    public class CharacterCocoon : Entity
    {
        private Animator animator;

        /// <summary>
        /// Set to 10 in Start. The cocoon breaks once this goes below 0, which is on the eleventh
        /// counted change of side.
        /// </summary>
        private float recover_times;

        /// <summary>
        /// Side last counted, so staying on one side does not count twice.
        /// </summary>
        private DIR dir;

        /// <summary>
        /// Cleared by LateUpdate once isEnd arrives, which stops UpdateCocoon from running.
        /// </summary>
        private bool isBegin;

        private Hero hero;

        public GameObject tips_prefab;

        private GameObject tips_obj;

        /// <summary>
        /// Set on every client by RpcCocoonCtr. False keeps the hero hidden; true restores it.
        /// </summary>
        private bool isEnd;


	    // Use this for initialization
	    protected override void Start () {
		    base.Start();
		
		    transform.parent = ddSystem.stageCtrl.cur_stage.other_layer;
		
		    //保存下
		    animator = GetComponent<Animator>();
		
		
		    recover_times = 10;
		
		    isBegin       = true;
		
		
	    }
	
	    // Update is called once per frame
	    protected override void Update () {
		    base.Update();

            // Only the owning client runs the struggle logic; other clients just follow the RPC
            // state in LateUpdate.
            if (isLocalPlayer == false)
            {
                return;
            }
		
		    if(!isBegin)
			    return;
		
		    UpdateCocoon();
	    }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();

            DDSystem dd_system = GameObject.Find("system").GetComponent<DDSystem>();
            // The cocoon's player controller id is its hero's plus PlayerType.CharaCocoon (Hero.BecomeOther).
            short player_idx = (short)(playerControllerId - (short)PlayerType.CharaCocoon);
            hero = dd_system.GetLocalPlayerByPlayerControllerID(player_idx);
	        hero.SetCharacterCocoon(this.gameObject);

            // Passing false starts the cocoon: the server creates the tips object, and clients
            // learn which hero to hide.
            CallCmdCocoonCtr(hero.netId, false);
        }
		
	
	    public void HandleInput(InputController.KeyType input)
	    {
		    AnimatorStateInfo curAniState = this.animator.GetCurrentAnimatorStateInfo(0);
		
		    switch(input){
		    case InputController.KeyType.Left:
			    // From idle the turn starts at time 0. animator.Update(0) applies it at once, so
			    // state reads in the same frame already see the turn.
			    if(curAniState.fullPathHash == Animator.StringToHash("Base Layer.idle")){
				    animator.Play("turn_left", 0, 0f);
				    animator.Update(0);
			    }
			    else if(curAniState.fullPathHash == Animator.StringToHash("Base Layer.turn_right")){
				    // Mid-turn, the opposite key only raises a flag. UpdateCocoon clears it as
				    // soon as the matching turn state is entered, so it acts as a one-shot
				    // request.
				    animator.SetBool("to_left", true);
			    }
			    break;
		    case InputController.KeyType.Right:
			    if(curAniState.fullPathHash == Animator.StringToHash("Base Layer.idle")){
				    animator.Play("turn_right", 0, 0f);
				    animator.Update(0);
			    }else if(curAniState.fullPathHash == Animator.StringToHash("Base Layer.turn_left")){
				    animator.SetBool("to_right", true);
			    }
			    break;
		    }
	    }
	
	    void UpdateCocoon()
	    {
		    AnimatorStateInfo curAniState = this.animator.GetCurrentAnimatorStateInfo(0);
		
		    if(curAniState.fullPathHash == Animator.StringToHash("Base Layer.turn_left")){
			    animator.SetBool("to_left", false);
			
			    // A side counts once the turn is past 30% of its animation and differs from the
			    // last counted side, so left, right, left counts 3.
			    if(curAniState.normalizedTime > 0.3f && dir != DIR.LEFT){
				    dir = DIR.LEFT;
				
				    recover_times --;
			    }
		    }
		    else if(curAniState.fullPathHash == Animator.StringToHash("Base Layer.turn_right")){
			    animator.SetBool("to_right", false);
			    if(curAniState.normalizedTime > 0.3f && dir != DIR.RIGHT){
				    dir = DIR.RIGHT;
				
				    recover_times --;
			    }
		    }
		
		    // This is checked every frame until LateUpdate sees isEnd and clears isBegin, since
		    // UpdateCocoon runs only while isBegin is true.
		    if(hero.isAlive == false || hero.IsFellDown || recover_times < 0){
			    animator.CrossFade("break", 0.1f);
                hero.CharacterCocoonBreak();
                CallCmdCocoonCtr(hero.netId, true);
			
		    }
		
	    }

        [Command]
        void CmdCocoonCtr(NetworkInstanceId player_id, bool isEnd)
        {
            RpcCocoonCtr(player_id, isEnd);

            if (!isEnd)
            {
                // Created where the command runs, parented to the cocoon at zero offset, and
                // destroyed by the end command.
                tips_obj = (GameObject)Object.Instantiate(tips_prefab);
                tips_obj.transform.parent = this.transform;
                tips_obj.transform.localPosition = Vector3.zero;
            }
            else
            {
                Destroy(tips_obj);
            }
        }

        [ClientRpc]
        void RpcCocoonCtr(NetworkInstanceId player_id, bool isEnd)
        {
            // Resolved from the network id, so clients other than the owner also know which hero
            // to hide.
            hero = ClientScene.objects[player_id].gameObject.GetComponent<Hero>();
            this.isEnd = isEnd;
        }

        void LateUpdate()
        {
            if (hero == null)
            {
                return;
            }

            if (isEnd)
            {
                hero.transform.FindChild("noumenon/Lhand").gameObject.SetActive(true);
                hero.transform.FindChild("noumenon/Rhand").gameObject.SetActive(true);
                hero.transform.FindChild("noumenon/body").gameObject.SetActive(true);

                isBegin = false;
            }
            else
            {
                // Follows the hero every frame, 0.01 lower in local y, while the cocoon lasts.
                transform.localPosition = hero.transform.localPosition + new Vector3(0, -0.01f, 0);
                hero.transform.FindChild("noumenon/Lhand").gameObject.SetActive(false);
                hero.transform.FindChild("noumenon/Rhand").gameObject.SetActive(false);
                hero.transform.FindChild("noumenon/body").gameObject.SetActive(false);
            }
        }

        private static int kCmdCmdCocoonCtr;

        protected static void InvokeCmdCmdCocoonCtr(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdCocoonCtr called on client.");
                return;
            }
            ((CharacterCocoon)obj).CmdCocoonCtr(reader.ReadNetworkId(), reader.ReadBoolean());
        }

        public void CallCmdCocoonCtr(NetworkInstanceId player_id, bool isEnd)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdCocoonCtr called on server.");
                return;
            }
            // On a host the command runs directly, with no message sent.
            if (base.isServer)
            {
                this.CmdCocoonCtr(player_id, isEnd);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            // The id registered in the static constructor lets the receiver route this message to
            // InvokeCmdCmdCocoonCtr. This object's netId, written next, selects the target
            // instance.
            networkWriter.WritePackedUInt32((uint)CharacterCocoon.kCmdCmdCocoonCtr);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(player_id);
            networkWriter.Write(isEnd);
            base.SendCommandInternal(networkWriter, 0, "CmdCocoonCtr");
        }

        static CharacterCocoon()
        {
            CharacterCocoon.kCmdCmdCocoonCtr = 322784468;
            // Registration pairs kCmdCmdCocoonCtr with its handler before any instance can send or
            // receive the command.
            NetworkBehaviour.RegisterCommandDelegate(typeof(CharacterCocoon), CharacterCocoon.kCmdCmdCocoonCtr, new NetworkBehaviour.CmdDelegate(CharacterCocoon.InvokeCmdCmdCocoonCtr));
            NetworkCRC.RegisterBehaviour("CharacterCocoon", 0);
        }
    }
}
