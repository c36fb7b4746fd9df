/*
 * Holds one boss stage's art, portrait placement and boss monsters, and hands them to the shared
 * BossUICtrl found under UI_Root. Start activates that controller. The first Update then runs Init
 * once, which sends the painting and status data to it. HideBossUI and StartBossPainting forward
 * to the same controller.
 */
using UnityEngine;
using System.Collections.Generic;
using Solvenex;

public class BossStageUI : MonoBehaviour {

    public Vector2 boss_portrait_pos_list;
    public Sprite boss_portrait_list;
    public List<Monster> boss_list;
    public Sprite boss_intro;
    public Sprite boss_painting;
    private UIMgr uiMgr;
    private bool isInit = false;
    void Start()
    {
        uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
        uiMgr.bossUICtrl.gameObject.SetActive(true);
    }

	// Update is called once per frame
	void Update ()
    {
        // isInit is set inside Init, so the data is pushed only on the first frame.
        if (!isInit)
        {
            Init();
        }
	}

    void Init()
    {
        isInit = true;
        uiMgr.bossUICtrl.SetBossPainting(boss_painting, boss_intro);
        uiMgr.bossUICtrl.SetBossStatus(boss_list, boss_portrait_list, boss_portrait_pos_list);
    }

    public void HideBossUI()
    {
        if (uiMgr.bossUICtrl == null)
        {
            return;
        }
        // Calls HideBossStatus once per boss in boss_list. With an empty list nothing is hidden.
        for (int i = 0; i < boss_list.Count; i++)
        {
            uiMgr.bossUICtrl.HideBossStatus();
        }
    }
    public void StartBossPainting()
    {
        uiMgr.bossUICtrl.StartBossPainting();
    }
}
