/*
 * Shows boss health bars and a shaking taunt bubble. SetBossStatus stores the monster list and its
 * count, and every Update sets hpBar_list[i] from boss i's current-to-max HP ratio. StateChange
 * shows the bubble with a random sprite and starts a one-second shake, which UpdateShakeDialog
 * plays out and then hides. ChangeBoss swaps the list but keeps the stored count.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Solvenex;

public class BossStatusUI : MonoBehaviour {

    public List<Image> hpBar_list;
    public Image head_portrait;

    List<Monster> boss_list;
    int boss_count;

    public List<Sprite> change_stage_dialog;

    Image dialog;
    Transform dialog_bg;
    bool isShake;
    Vector3 origin_pos;
    float shakeTimer;
    void Start()
    {
        dialog = transform.FindChild("dialog_bg/dialog").GetComponent<Image>();
        dialog_bg = transform.FindChild("dialog_bg");
        origin_pos = dialog_bg.transform.localPosition;
    }
	// Update is called once per frame
	void Update ()
    {
	    if (boss_count > 0)
        {
            // boss_count is fixed by SetBossStatus, so hpBar_list and any later list need at least
            // that many entries. Example: 300 of 1200 HP fills the bar to 0.25.
            for (int i = 0; i < boss_count; i++)
            {
                Monster boss = boss_list[i];
                float hpPercent = (float)boss.propertiesInspector.CurrentHp / boss.propertiesInspector.maxHp;
                hpBar_list[i].fillAmount = hpPercent;
            }
        }
        if (isShake)
        {
            UpdateShakeDialog();
        }
    }

    public void SetBossStatus(List<Monster> boss, Sprite portrait, Vector2 portrait_pos)
    {
        boss_list = boss;
        boss_count = boss.Count;
        head_portrait.sprite = portrait;
        head_portrait.GetComponent<RectTransform>().anchoredPosition = portrait_pos;
        head_portrait.SetNativeSize();
    }
    /// <summary>
    /// boss_count is left unchanged here, so the new list must be at least as long as the one given
    /// to SetBossStatus.
    /// </summary>
    public void ChangeBoss(List<Monster> boss)
    {
        boss_list = boss;
    }
    public void StateChange()
    {
        dialog_bg.gameObject.SetActive(true);
        // The integer Range excludes its upper bound, so the index falls in 0 to Count-1.
        int i = Random.Range(0,change_stage_dialog.Count);
        dialog.sprite = change_stage_dialog[i];
        shakeTimer = 1f;
        isShake = true;
    }
    private void UpdateShakeDialog()
    {
        if (!isShake)
        {
            return;
        }
        shakeTimer -= Time.deltaTime;
        if (shakeTimer > 0)
        {
            // For 1 s the bubble jitters to a random point within 7 units of its start. Afterwards
            // it is hidden and put back at origin_pos.
            Vector3 offset = Random.insideUnitCircle * 7f;
            dialog_bg.localPosition = origin_pos + offset;
        }
        else
        {
            dialog_bg.gameObject.SetActive(false);
            dialog_bg.localPosition = origin_pos;
        }
    }
    /// <summary>
    /// BossUICtrl compares this count to decide whether an existing status panel can be reused.
    /// </summary>
    public int getBossListCount()
    {
        return boss_count;
    }
}
