/*
 * Base for story NPCs that players talk to: PlayerCtrl subscribes the NPC to input events and
 * switches the input layer to Listener. PlayerEndCtrl or destruction unsubscribes it. Button
 * events are unpacked to key types and passed to virtual handlers that do nothing in this class
 * beyond a server check.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
public class StoryNPC : Creature, Observer {
    protected bool isUseJoystick = false;

    protected override void Start() {
        base.Start();

        // A joystick counts as present only if the first reported name is non-empty.
        if (Input.GetJoystickNames().Length > 0 && Input.GetJoystickNames()[0] != string.Empty)
            isUseJoystick = true;
        else
            isUseJoystick = false;
    }

	// ================================
	public void onNotify (ObEvent obEvent) {
        switch (obEvent.type) {
            case ObEventType.ButtomPressed:
                // The event payload is a boxed int and must be unboxed as int before converting to
                // KeyType.
                InputController.KeyType key = (InputController.KeyType)(int)obEvent.obj;
                ButtomPressed(key);
                break;

            case ObEventType.ButtomReleased:
                InputController.KeyType key2 = (InputController.KeyType)(int)obEvent.obj;
                ButtomReleased(key2);
                break;
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Unsubscribes on destruction so the input subject keeps no reference to a destroyed NPC.
        ClearSelfFromSub();
    }

	public void ClearSelfFromSub() {
		InputListeningSub.GetInstance ().removeObserver (this);
	}
	// ================================


    protected virtual void ButtomPressed(InputController.KeyType key) {
        // Overrides call this base and repeat the server check, so key handling runs only on the
        // server.
        if (!isServer) return;
    }
    protected virtual void ButtomReleased(InputController.KeyType key) {
        if (!isServer) return;
    }

    public virtual void PlayerCtrl() {
		InputListeningSub.GetInstance ().addObserver (this);
		// Switching the layer routes input to the listening subject.
		ddSystem.inputCtrl.inputLayer = InputController.InputLayer.Listener;
	}

	public virtual void PlayerEndCtrl() {
		InputListeningSub.GetInstance ().removeObserver (this);
	}

    #region UNET_ZONE
    void UNetVersion(){}
    #endregion
}
}
