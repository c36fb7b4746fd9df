/*
 * A story intro that ends in a network-coordinated scene change. Each client plays it with text in
 * its language and then reports to the server. Once enough reports arrive, every client covers the
 * screen, and only the host loads the tutorial.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    public class StoryMainMenuAnim : NetworkBehaviour
    {

        private Animator animator;
        UIMgr uiMgr;
        DDSystem ddSystem;
        int preapareEnd_num;
        void Start()
        {
            animator = GetComponent<Animator>();
            // Only English and Simplified Chinese have a text object; any other language shows
            // neither.
            switch (GameSettingMgr.singleton.language)
            {
                case GameLanguage.English:
                    transform.FindChild("story_text").gameObject.SetActive(true);
                    break;
                case GameLanguage.SimplifiedChinese:
                    transform.FindChild("story_text_ch").gameObject.SetActive(true);
                    break;

            }
            uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            ddSystem.audioMgr.stopSoundEffect("fire_environmentBurning");
            animator.Play("storyAnim");
        }

        void AnimOver()
        {
            string str = "true";
            SetPrepareMessage info = new SetPrepareMessage(netId, str);
            // Sends this object's netId to the server through the local client as a SetPrepare
            // message.
            NetworkManager.singleton.client.Send(MyNetworkMessage.SetPrepare, info);
        }

        [Server]
        public void GetPrepareData(SetPrepareMessage data)
        {
            preapareEnd_num++;
            // With several controller types in type_list, the first report is enough. Otherwise
            // the server waits for player_num reports, so two LAN players with player_num 2 change
            // scene on the second report.
            if (GameSettingMgr.singleton.type_list.Count > 1)
            {
                RpcChangeScene();

            }
            else
            {
                if (preapareEnd_num >= GameSettingMgr.singleton.player_num)
                {
                    RpcChangeScene();
                }
            }
        }
        [ClientRpc]
        public void RpcChangeScene()
        {
            uiMgr.sceneChange.transform.localPosition = new Vector3(0, 0, 0);
            // The RPC runs on every client, host included. The host loads Tutor through
            // ServerChangeScene, which brings the clients along, while clients use NUll so their
            // cover loads nothing.
            if (isServer)
            {
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.Tutor;
            }
            else
            {
                uiMgr.sceneChange.loadScene = SceneChange.LoadScene.NUll;
            }
            uiMgr.sceneChange.Cover();
        }
    }
}
