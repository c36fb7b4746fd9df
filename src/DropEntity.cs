/*
 * Plays a networked item drop: the item hops along a half-sine arc for move_time seconds while
 * sliding sideways. Afterwards its ItemOnGround and ItemCollidePickup components are enabled
 * again. Drop starts it locally with a known velocity. Alternatively, the server sets speed_x and
 * speed_y through SetSpeed, which are synced by OnSerialize and OnDeserialize, and RpcDrop starts
 * the hop on clients. Each client copies the synced speeds into move_speed on its first active
 * Update. moveHandler zeroes motion toward sides that unableMoveDir has blocked.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex{
	public class DropEntity:NetworkBehaviour{
        /// <summary>
        /// All four flags start true and are reset at every drop. A false flag blocks only motion
        /// toward that side.
        /// </summary>
        public MoveHandler moveHandler = new MoveHandler();
		//=======class define========
		public class MoveHandler{
			public bool canLeft;
			public bool canRight;
			public bool canUp;
			public bool canDown;
			public MoveHandler(){
				canLeft = true;
				canRight = true;
				canUp = true;
				canDown = true;
			}
			public void reset(){
				canLeft = true;
				canRight = true;
				canUp = true;
				canDown = true;
			}
		}

		//========fix variable define=======
		private const float max_height = 1.2f;
		private const float move_time = 0.5f;
		private const float startHeight = 0.6f;
		
		//========separate define=========
		private Vector3 move_speed;
		private float timer;
		private float total_time;
		private Transform noumenon;
        private bool isStart;
        private float oldHeight;

        //==========Sync Var==========
        [SyncVar]
        private float speed_x;
        [SyncVar]
        private float speed_y;
        private bool isInit = false;

        void Start()
        {
            // Start expects "noumenon" and "shadow" children. The shadow gets a
            // MoveCollideDetector, and the noumenon's starting y becomes the base of the arc.
            noumenon = transform.FindChild("noumenon");
            transform.FindChild("shadow").gameObject.AddComponent<MoveCollideDetector>();
            oldHeight = noumenon.transform.localPosition.y;
            GameObject src = Resources.Load<GameObject>("item_effect");
            GameObject effect = Instantiate(src);
            effect.transform.parent = transform;
            effect.transform.localPosition = Vector3.zero;
            // Renaming keeps the effect's name equal to the prefab name instead of the
            // instantiated name.
            effect.name = src.name;
        }

		//====================== Update ============================
		void Update () {
			if(isStart){
                // On the RPC path, isInit is false, so the synced speeds are read here on the
                // first active frame rather than when the RPC arrives.
                if (!isInit) Init();
				timer +=Time.deltaTime;
				// When the hop ends, pickup is re-enabled, and the dirty bit makes
				// NetworkTransform send the resting position.
				if(timer >= move_time){
					//end
					isStart = false;
					ItemOnGround itog = GetComponent<ItemOnGround> ();
					if (itog != null) {
						itog.enabled = true;
					}
					ItemCollidePickup collide_pick_area = GetComponentInChildren<ItemCollidePickup> ();
					if(collide_pick_area != null){
						collide_pick_area.enabled = true;
					}

					if(isServer){
						GetComponent<NetworkTransform>().SetDirtyBit(0x0001);
					}
					GetComponent<NetworkTransform>().SetDirtyBit(0x0001);
				}else{
					// timer starts at 1/12 s, so timer/move_time*PI starts at PI/6 and the height
					// at 0.5*1.2 + oldHeight = 0.6 + oldHeight. It peaks at 1.2 + oldHeight at
					// 0.25 s and returns to oldHeight at 0.5 s.
					float height = Mathf.Sin(timer/move_time*Mathf.PI)*max_height + oldHeight;
					noumenon.transform.localPosition = new Vector3(0, height, 0);
                    // Blocked sides zero the component heading that way and leave the other axis
                    // moving.
                    if (moveHandler.canLeft == false && move_speed.x < 0) {
                        move_speed.x = 0;
                    } else if (moveHandler.canRight == false && move_speed.x > 0) {
                        move_speed.x = 0;
                    }
                    if (moveHandler.canUp == false && move_speed.y > 0) {
                        move_speed.y = 0;
                    } else if (moveHandler.canDown == false && move_speed.y < 0) {
                        move_speed.y = 0;
                    }

                        transform.localPosition += move_speed * Time.deltaTime;
				}
			}
		}

        private void Init()
        {
            // Copies the synced speeds into the local velocity; z stays 0.
            move_speed = new Vector3(speed_x, speed_y, 0);
            isInit = true;
        }

		[Server]
		public void SetSpeed(float speedX,float speedY){
            this.speed_x = speedX;
            this.speed_y = speedY;
		}

		[ClientRpc]
		public void RpcDrop(){
            isInit = false;
			ItemOnGround itog = GetComponent<ItemOnGround> ();
			if (itog != null) {
				itog.enabled = false;
			}
			isStart = true;
			// Mathf.Asin(0.5) is PI/6, so timer starts at (PI/6)/PI*0.5 = 1/12 s. The arc
			// therefore begins halfway up the sine rather than at the ground.
			timer = Mathf.Asin(0.5f)/Mathf.PI*0.5f;
			moveHandler.reset ();
		}

		public void Drop(){
			// Each axis is drawn uniformly in -3..3 units per second.
			float speedX = Random.Range(-3f, 3f);
			float speedY = Random.Range(-3f, 3f);
			Drop (new Vector3 (speedX, speedY, 0));
		}
		public void Drop(Vector3 speed){
            // The speed is given directly, so isInit is set to keep Update from overwriting
            // move_speed with the synced fields.
            isInit = true;
			ItemOnGround itog = GetComponent<ItemOnGround> ();
			if (itog != null) {
				itog.enabled = false;
			}
			isStart = true;
            move_speed = speed;
			timer = Mathf.Asin(0.5f)/Mathf.PI*0.5f;
			moveHandler.reset ();
		}

		protected void unableMoveDir(DIR dir){
			// Any value outside the four directions leaves every flag unchanged.
			switch(dir){
			case DIR.LEFT:
				moveHandler.canLeft = false;
				break;
			case DIR.RIGHT:
				moveHandler.canRight = false;
				break;
			case DIR.UP:
				moveHandler.canUp = false;
				break;
			case DIR.DOWN:
				moveHandler.canDown = false;
				break;
			}
		}

		protected void needResetDir(){
		}

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool result;
            // A full state always writes both floats and reports a change.
            if (forceAll)
            {
                writer.Write(this.speed_x);
                writer.Write(this.speed_y);
                result = true;
                return result;
            }
            bool flag = false;
            // Bit 1 marks speed_x and bit 2 marks speed_y. The mask is written once, before the
            // first changed field.
            if ((base.syncVarDirtyBits & 1u) != 0u)
            {
                if (!flag)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    flag = true;
                }
                writer.Write(this.speed_x);
            }
            if ((base.syncVarDirtyBits & 2u) != 0u)
            {
                if (!flag)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    flag = true;
                }
                writer.Write(this.speed_y);
            }
            // With nothing dirty, the mask is still written so the reader can parse it, and false
            // is returned.
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
            }
            result = flag;
            return result;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            // Reads must follow the writer's order: both floats in the initial state, otherwise
            // the mask and then each flagged field.
            if (initialState)
            {
                this.speed_x = reader.ReadSingle();
                this.speed_y = reader.ReadSingle();
                return;
            }
            int num = (int)reader.ReadPackedUInt32();
            if ((num & 1) != 0)
            {
                this.speed_x = reader.ReadSingle();
            }
            if ((num & 2) != 0)
            {
                this.speed_y = reader.ReadSingle();
            }
        }

		private static int kRpcRpcDrop;

		protected static void InvokeRpcRpcDrop(NetworkBehaviour obj, NetworkReader reader)
		{
			// The handler is registered under kRpcRpcDrop and runs RpcDrop only where a client is
			// active.
			if (!NetworkClient.active)
			{
				Debug.LogError("RPC RpcDrop called on server.");
				return;
			}
			((DropEntity)obj).RpcDrop();
		}

		public void CallRpcDrop()
		{
			// Only an active server may send. The message carries two short header values, the RPC
			// id and the object's netId on channel 0.
			if (!NetworkServer.active)
			{
				Debug.LogError("RPC Function RpcDrop called on client.");
				return;
			}
			NetworkWriter networkWriter = new NetworkWriter();
			networkWriter.Write((short)0);
			networkWriter.Write((short)2);
			networkWriter.WritePackedUInt32((uint)DropEntity.kRpcRpcDrop);
			networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
			base.SendRPCInternal(networkWriter, 0, "RpcDrop");
		}

		static DropEntity()
		{
			// Binds kRpcRpcDrop to InvokeRpcRpcDrop, so incoming messages with that id reach
			// RpcDrop.
			DropEntity.kRpcRpcDrop = 614284968;
			NetworkBehaviour.RegisterRpcDelegate(typeof(DropEntity), DropEntity.kRpcRpcDrop, new NetworkBehaviour.CmdDelegate(DropEntity.InvokeRpcRpcDrop));
			NetworkCRC.RegisterBehaviour("DropEntity", 0);
		}
	}
}
