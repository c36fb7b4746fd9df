using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Solvenex
{
    /// <summary>
    /// Directs the chapter-0 story around the earl. His entrance animation calls Talking, which
    /// hands the player's keys to his dialog (StoryNPC_Chapter0EvilEarl). When the dialog ends, his
    /// portal summons the monster (its animation events are on Chapter0_Portal); the monster
    /// frightens and then strikes him (Chapter0_MonsterSummonByEarl), and the story text
    /// (StoryMainMenuAnim) follows, which moves everyone on to the tutorial.
    /// </summary>
    public class Chapter0_EvilEarl : MonoBehaviour
    {
        public Animator portal;
        public GameObject storyAnim;
        public float storyDelay = 2f;

        Animator animator;
        StoryNPC_Chapter0EvilEarl storyNpc;
        bool isFrightened;

        void Start()
        {
            animator = GetComponent<Animator>();
            storyNpc = GetComponent<StoryNPC_Chapter0EvilEarl>();
            // The story comes in under the record screen and the scene-change cover: both go.
            UIMgr uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            uiMgr.recordUI.Hide();
            uiMgr.sceneChange.UnCover();
        }

        public void Talking()
        {
            storyNpc.PlayerCtrl();
        }

        public void EndTalking()
        {
            storyNpc.PlayerEndCtrl();
            portal.gameObject.SetActive(true);
            portal.Play("summon");
        }

        /// <summary>
        /// The monster calls this every frame while it looms; the earl starts backing off once.
        /// </summary>
        public void beginFrightenedMove()
        {
            if (isFrightened)
            {
                return;
            }
            isFrightened = true;
            animator.CrossFade("frightened", 0.1f);
        }

        public void beAtked()
        {
            animator.CrossFade("beAtked", 0.1f);
            StartCoroutine(ShowStory());
        }

        IEnumerator ShowStory()
        {
            yield return new WaitForSeconds(storyDelay);
            storyAnim.SetActive(true);
            // Shown after the scene's objects were spawned: the server spawns it now, so that its
            // message and Rpc find it.
            if (NetworkServer.active)
            {
                NetworkServer.Spawn(storyAnim);
            }
        }
    }
}
