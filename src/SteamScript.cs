/*
 * Connects the game to Steam. The object survives scene loads, registers its Steam callbacks once
 * on the first frame, and shuts the Steam API down when the application quits. When the Steam
 * overlay opens during gameplay, it pauses the game through the UI pause menu, and it resumes the
 * game when the overlay closes.
 */
using UnityEngine;

namespace Solvenex{
public class SteamScript : MonoBehaviour
{
    /// <summary>
    /// These are held in fields so the callback registrations stay referenced for as long as the
    /// object lives.
    /// </summary>
    protected Steamworks.Callback<Steamworks.UserStatsReceived_t> m_UserStatsReceived;
    protected Steamworks.Callback<Steamworks.GameOverlayActivated_t> m_GameOverlayActivated;

    private bool isInit = false;
	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
    }
	 
	// Update is called once per frame
	void Update () {
        // The flag is set before init runs, so setup is tried on one frame only; if Steam is not
        // initialized on that frame, no callbacks are registered later.
        if (!isInit)
        {
            isInit = true;
            init();
        }
	}

    void init()
    {
        if (SteamManager.Initialized)
        {
            m_UserStatsReceived = Steamworks.Callback<Steamworks.UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_GameOverlayActivated = Steamworks.Callback<Steamworks.GameOverlayActivated_t>.Create(OnGameOverlayActivated);

            //订阅到Steam用户数据，当Steam已初始化时才可以使用
            Steamworks.SteamUserStats.RequestCurrentStats();
        }
        else
        {
            Debug.LogWarning("Steam Mannager is not init");
        }
    }


    // 当接受到Steam数据以后调用此函数
    private void OnUserStatsReceived(Steamworks.UserStatsReceived_t pCallback)
    {
        Debug.Log("steam user state received call back .  " + pCallback.m_nGameID + "  " + pCallback.m_eResult);
    }

    //激活steam缩放面板，游戏暂停，离开面板继续
    private void OnGameOverlayActivated(Steamworks.GameOverlayActivated_t pCallback)
    {
        DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        // Overlay changes are ignored unless input is on the GAME layer, so nothing is paused or
        // resumed outside gameplay input.
        if (ddSystem.inputCtrl.inputLayer != InputController.InputLayer.GAME)
            return;

        // m_bActive is 1 when the overlay opens, and any other value is handled as the overlay
        // closing.
        if (pCallback.m_bActive == 1)
        {

            GameObject uiRoot = GameObject.Find("UI_Root");
            if (null != uiRoot)
            {
                UIMgr uiMrg = uiRoot.GetComponent<UIMgr>();
                if (null != uiMrg)
                    if (null != uiMrg.pauseMenu)
                    {
                        uiMrg.pauseMenu.PauseGame();
                    }
            }

        }
        else
        {
            GameObject uiRoot = GameObject.Find("UI_Root");
            if (null != uiRoot)
            {
                UIMgr uiMrg = uiRoot.GetComponent<UIMgr>();
                if (null != uiMrg)
                    if (null != uiMrg.pauseMenu)
                    {
                        uiMrg.pauseMenu.ResumeGame();
                    }
            }
        }
    }

    void OnApplicationQuit()
    {
        ShutDownSteamAPI();
    }

    /// <summary>
    /// 关闭Steam连接
    /// </summary>
    public void ShutDownSteamAPI()
    {
        Steamworks.SteamAPI.Shutdown();

        Debug.Log("shut down steam api");
    }
}
}
