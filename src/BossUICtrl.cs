/*
 * Runs the boss intro and owns the boss status panel. SetBossPainting hides the game UI and blood
 * edge and loads the intro and painting sprites at native size. StartBossPainting plays the
 * "actived" state and blurs the camera half a second later. PaintingEnd brings the game UI and
 * blood edge back, removes the blur, shows the status panel and notifies BossStageCtrl.
 * SetBossStatus creates or reuses a BossStatusUI instance, which ChangeBoss, StateChange and the
 * show and hide methods then rely on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Solvenex;
public class BossUICtrl : MonoBehaviour
{
    public RectTransform boss_intro;
    public RectTransform boss_painting;
    private Animator animator;
    private UIMgr uiMgr;
    private DDSystem ddSystem;
    void Start()
    {
        animator = GetComponent<Animator>();
        uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
        ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
    }

    public void SetBossPainting(Sprite painting, Sprite intro)
    {
        uiMgr.gameUI.Hide();
        uiMgr.bloodEdg.Hide();
        Image boss_intro_img = boss_intro.GetComponent<Image>();
        boss_intro_img.sprite = intro;
        boss_intro_img.SetNativeSize();
        Image boss_painting_img = boss_painting.GetComponent<Image>();
        boss_painting_img.sprite = painting;
        boss_painting_img.SetNativeSize();
    }

    private BossStatusUI bossStatus;
    public void SetBossStatus(List<Monster> boss, Sprite portrait, Vector2 portrait_pos)
    {
        GameObject statusUI = null;
        // More than one boss uses the BossStatus_1 prefab layout; one boss or fewer uses
        // BossStatus.
        if (boss.Count > 1)
        {
            statusUI = Resources.Load("UI/Game/BossStatus_1") as GameObject;
        }
        else
        {
            statusUI = Resources.Load("UI/Game/BossStatus") as GameObject;
        }
        // An existing panel is reused only when its boss count matches. Otherwise it is destroyed
        // and a new one is instantiated from the prefab chosen above.
        if (bossStatus != null && bossStatus.getBossListCount() != boss.Count)
        {
            Destroy(bossStatus.gameObject);
            bossStatus = null;
        }
        if (bossStatus == null)
        {
            GameObject statusObj  = GameObject.Instantiate(statusUI);
            bossStatus = statusObj.GetComponent<BossStatusUI>();
        }
        bossStatus.SetBossStatus(boss, portrait, portrait_pos);
        // The panel is parented under this controller and scaled to 0.9 on x and y.
        bossStatus.transform.SetParent(transform);
        bossStatus.transform.localScale = new Vector3(0.9f,0.9f,1f);
    }

    public void ChangeBoss(List<Monster> boss)
    {
        // bossStatus must already exist from an earlier SetBossStatus call.
        bossStatus.ChangeBoss(boss);
        ShowBossStatus();
    }
    public void StartBossPainting()
    {
        animator.CrossFade("actived", 0.1f);
        StartCoroutine(BlurCamera());
    }

    IEnumerator BlurCamera()
    {
        // The blur starts half a second after the crossfade begins.
        yield return new WaitForSeconds(0.5f);
        ddSystem.camCtrl.blurCamera(true);
    }
    void PaintingEnd()
    {
        uiMgr.gameUI.Show();
        uiMgr.bloodEdg.Show();
        ddSystem.camCtrl.blurCamera(false);
        ShowBossStatus();
        GameObject.Find("BossStageCtrl").GetComponent<BossStageCtrl>().PaintingEnd();
    }

    public void HideBossStatus()
    {
        // Deactivates the whole controller and parks the panel at (-1000, -1000). ShowBossStatus
        // reverses both and places the panel at (-365, 95).
        this.gameObject.SetActive(false);
        bossStatus.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, -1000);
    }
    private void ShowBossStatus()
    {
        this.gameObject.SetActive(true);
        bossStatus.GetComponent<RectTransform>().anchoredPosition = new Vector2(-365f, 95);
    }

    public void StateChange()
    {
        bossStatus.StateChange();
    }
}
