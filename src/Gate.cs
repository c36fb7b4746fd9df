/*
 * Network gate whose starting type sets the isOpen flag, the first animation frame and which
 * colliders are active. These are the StageWay collider that leads onward and an optional
 * move_collide that blocks movement. OpenGate runs on the server, sets isOpen, and plays an open
 * or unlock animation. HasOpened, when called, re-enables the StageWay collider and shrinks
 * move_collide and shifts it far away instead of disabling it. A Closing gate starts showing the
 * open frame but cannot be passed, and plays its close animation when respond_time runs out after
 * isInit is cleared.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
	public class Gate : NetworkBehaviour {

		public enum GateType {
			Opened,
			Closed,
			Locked,
			Closing,	// 默认是打开的，打开后自动关闭
		}

		public StageWay stageWay;
		public GateType gateType;
		public BoxCollider2D move_collide;

		[System.NonSerialized]
		[SyncVar]
		public bool isOpen;
		private Animator animator;
		public bool isInit = true;
		private float respond_time = 0.3f;

		// Use this for initialization
		void Start () {
			this.animator = GetComponent<Animator> ();

			if (gateType == GateType.Opened) {
				this.isOpen = true;
				this.animator.Play ("opened", 0, 0);
				this.stageWay.GetComponent<Collider2D> ().enabled = true;
				if (null != move_collide) {
					move_collide.enabled = false;
				}
			} else if(gateType == GateType.Closed) {
				this.isOpen = false;
				this.animator.Play ("closed", 0, 0);
				this.stageWay.GetComponent<Collider2D> ().enabled = false;
				if (null != move_collide) {
					move_collide.enabled = true;
				}
			} else if(gateType == GateType.Locked) {
				this.isOpen = false;
				this.animator.Play ("locked", 0, 0);
				this.stageWay.GetComponent<Collider2D> ().enabled = false;
				if (null != move_collide) {
					move_collide.enabled = true;
				}
			} else if(gateType == GateType.Closing) {
				this.isOpen = false;
				this.animator.Play ("opened", 0, 0);
				this.stageWay.GetComponent<Collider2D> ().enabled = false;
				if (null != move_collide) {
					move_collide.enabled = true;
				}
			}
		}

		/// <summary>
		/// Nothing happens while isInit keeps its default of true. Once it is set to false, the
		/// flag resets after 0.3 seconds, and respond_time is not refilled.
		/// </summary>
		void Update() {
			if (false == isInit) {
				respond_time -= Time.deltaTime;
				if (respond_time < 0) {
					isInit = true;
					if (gateType == GateType.Closing) {
						animator.Play ("close", 0, 0);
					}
				}
			}
		}

		[Server]
		public void OpenGate() {
			// An Opened gate is already open from Start, so it returns here without playing
			// anything.
			if (false == isOpen) {
				this.isOpen = true;
				if (gateType == GateType.Closed || gateType == GateType.Closing) {
					this.animator.Play ("open", 0, 0);
				} else if (gateType == GateType.Locked) {
					this.animator.Play ("unlock", 0, 0);
				}
			}
		}

		public void HasOpened() {
			// A disabled gate leaves both colliders as they are.
			if (!this.enabled) {
				return;
			}
			if (null != stageWay) {
				stageWay.GetComponent<Collider2D> ().enabled = true;
			}
			if (null != move_collide) {
				move_collide.size = new Vector2 (0.01f, 0.01f);
				move_collide.offset = new Vector2 (100f, 100f);
			}
		}
	}
}
