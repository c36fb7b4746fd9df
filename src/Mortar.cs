/*
 * Runs on each client when the server sends RpcShoot: it copies the damage values onto a child
 * DamageInfo, keeps the target, and starts the "shoot" animation; destroying the mortar also
 * destroys any warning object it holds.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
    public class Mortar : NetworkBehaviour {
        public GameObject bomb_warning_prefab;
        [System.NonSerialized]
        public Vector3 attack_target;
        [System.NonSerialized]
        public GameObject bomb_warning_obj;
        Animator animator;
        // Use this for initialization
        void Start() {
            animator = GetComponent<Animator>();
        }
        [ClientRpc]
        public void RpcShoot(int damage, int hardValue, Vector3 target) {
            // The child path "noumenon/damageObject" must exist, or the assignments below fail.
            DamageInfo dmg = transform.FindChild("noumenon/damageObject").GetComponent<DamageInfo>();
            dmg.damage = damage;
            dmg.hard_value = hardValue;
            attack_target = target;
            // The animator comes from Start, so this RPC relies on Start having already run.
            animator.CrossFade("shoot", 0.1f);
        }
        void OnDestroy() {
            if (bomb_warning_obj != null) {
                Destroy( bomb_warning_obj );
            }
        }
    }
}
