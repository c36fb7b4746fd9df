/*
 * Each frame, while the Animator's base layer is in the dig or tackle state, this writes the
 * viewport height of hide_sign into the "_Down_y" material float of every SpriteRenderer under
 * this object, then resets it to 0 once after leaving those states.
 */
using UnityEngine;

namespace Solvenex {
    public class GiantDiggeMon_HideSelf : MonoBehaviour {

        Animator animator;
        public Transform hide_sign;

        /// <summary>
        /// Set while clipping is applied, so the reset to 0 happens only once.
        /// </summary>
        bool needRefresh;

        // Use this for initialization
        void Awake () {

            animator = GetComponent<Animator> ();
	
	    }

        void Start() {
            
        }
	
	    // Update is called once per frame
	    void Update () {

            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            if (info.fullPathHash == Animator.StringToHash("Base Layer.dig") || info.fullPathHash == Animator.StringToHash("Base Layer.tackle")) {
                // Viewport y runs from 0 at the screen bottom to 1 at the top.
                Vector3 hide_pos = Camera.main.WorldToViewportPoint(hide_sign.position);
                float y = hide_pos.y;
                setClipY(transform, y);
                needRefresh = true;
            }
            else if (needRefresh) {
                needRefresh = false;
                setClipY(transform, 0);
            }
	    }
        /// <summary>
        /// Recurses depth-first through all descendants.
        /// </summary>
        void setClipY(Transform t,float y) {
            SpriteRenderer r = t.GetComponent<SpriteRenderer>();
            if (r != null) {
                r.material.SetFloat("_Down_y", y);
            }
            for (int i = 0; i < t.childCount; i++) {
                Transform t1 = t.GetChild(i);
                setClipY(t1, y);
            }

        }
    }
}
