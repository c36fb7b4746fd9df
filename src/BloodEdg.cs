/*
 * Tints a screen-edge image red for the local player. There are three effects: a steady tint that
 * deepens as the lowest-HP local hero falls below half health, an optional heartbeat pulse on top
 * of that tint, and a short flash when a local hero is hit. Start subscribes this object to
 * CharacterBeAttackedSub, and OnDestroy unsubscribes it. onNotify passes hit events to BeAttack,
 * which raises m_isBeAttack and resets blinkTimer; Update reads both to choose between the tint
 * and the flash. Hide and Show move the panel away or back and stop or restart the looping
 * heartbeat sound.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using Solvenex;
public class BloodEdg : MonoBehaviour, Observer {

    private DDSystem ddSystem;
    /// <summary>
    /// Dark red with zero alpha. Update rewrites the alpha every frame while no flash runs, and the
    /// flash adds its own color on top of this one.
    /// </summary>
    private Color startColor = new Color(130.0f / 255, 0 / 255, 0 / 255, 0);
    /// <summary>
    /// Alpha values below are kept in 0-255 units and divided by this to reach Unity's 0-1 range.
    /// </summary>
    const float maxValue = 255.0f;
    Image edgImage;
    /// <summary>
    /// Peak flash alpha and peak low-HP alpha, both in 0-255 units, so 100 becomes about 0.39.
    /// </summary>
    private int alphaMax = 100;
    private int alphaMaxByHp = 100;
    private float heartBeatTimer = 0.0f;
    /// <summary>
    /// Half period of the heartbeat sine: sin(PI * t / 0.51) rises to +0.25 and falls to -0.25 over
    /// 1.02 s.
    /// </summary>
    private float heartBeatTime = 0.51f;
    private float heartBeatAddAlpha = 0.25f;
    private bool isPlayHeartbeat = false;
    private float blinkTimer = 0.0f;
    /// <summary>
    /// Flash length: sin(PI * t / 0.4) goes 0, 1, 0 over 0.4 s.
    /// </summary>
    private float blinkTime = 0.4f;
    private bool m_isBeAttack = false;

    Vector3 farPos = new Vector3(5000, 5000, 5000);
    void Start()
    {
        CharacterBeAttackedSub.GetInstance().addObserver(this);
        ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        edgImage = transform.FindChild("edg").GetComponent<Image>();
        // Makes the edge image the same size as this panel.
        edgImage.GetComponent<RectTransform>().sizeDelta = this.GetComponent<RectTransform>().sizeDelta;
    }

    public void onNotify(ObEvent obEvent)
    {
        switch (obEvent.type)
        {
            case ObEventType.CharacterBeAttacked:
                {
                    AttackInfo attackInfo = (AttackInfo)obEvent.obj;
                    // The event payload is cast to AttackInfo, and the Hero on its injurer decides
                    // whether the flash plays.
                    BeAttack(attackInfo.injurer.GetComponent<Hero>());
                }
                break;
        }
    }

    void Update()
    {
        // Nothing is drawn until a local hero exists. This also ensures that targetHero below is
        // found.
        bool isFind = false;
        foreach (Hero hero in ddSystem.heros)
        {
            if (hero == null)
            {
                continue;
            }
            if (hero.isLocalPlayer)
            {
                isFind = true;
                break;
            }
        }
        if (!isFind)
        {
            return;
        }
        if (!m_isBeAttack)
        {
            Hero targetHero = null;
            foreach (Hero hero in ddSystem.heros)
            {
                if (hero == null)
                {
                    continue;
                }
                if (!hero.isLocalPlayer)
                {
                    continue;
                }
                // Keeps the local hero with the lowest CurrentHp, so the tint follows the most
                // hurt one.
                if (targetHero == null)
                {
                    targetHero = hero;
                }
                else
                {
                    if (hero.propertiesInspector.CurrentHp < targetHero.propertiesInspector.CurrentHp)
                    {
                        targetHero = hero;
                    }
                }
            }
            // The cast avoids integer division. Example: 25/100 gives 0.25, cos(0.25 * PI / 2) =
            // 0.924, and 0.924 * 100 / 255 ≈ 0.36 alpha. At 0 HP the alpha is ≈ 0.39, just under
            // half HP it is ≈ 0.28, and from half HP up it drops to 0.
            float hpPercent = (float)targetHero.propertiesInspector.CurrentHp / targetHero.propertiesInspector.maxHp;
            if (hpPercent < 0.5f)
            {
                startColor.a = (Mathf.Cos(hpPercent * Mathf.PI / 2) * alphaMaxByHp) / maxValue;
            }
            else
            {
                startColor.a = 0;
            }
            if (isPlayHeartbeat)
            {
                heartBeatTimer += Time.deltaTime;
                // heartBeatTimer only advances in this branch, so the pulse pauses during a flash
                // and resumes where it stopped.
                startColor.a += heartBeatAddAlpha * Mathf.Sin((Mathf.PI) * (heartBeatTimer / heartBeatTime));
            }
            edgImage.color = startColor;
        }
        else
        {
            blinkTimer += Time.deltaTime;
            // The flash color is added to the current tint. Red gains half the tint alpha, and
            // alpha gains sin(PI * t / 0.4) * 100 / 255, which peaks at about +0.39 at t = 0.2 s.
            Color c = (new Color(startColor.a / 2, 0 / 255, 0 / 255, (Mathf.Sin(blinkTimer / blinkTime * Mathf.PI) * alphaMax) / maxValue)) + startColor;
            edgImage.color = c;
            // After 0.4 s the next frame returns to the HP-based tint.
            if (blinkTimer >= blinkTime)
            {
                m_isBeAttack = false;
            }
        }
    }

    public void IsPlayHeartBeat(bool isPlay)
    {
        this.isPlayHeartbeat = isPlay;
    }

    void BeAttack(Hero hero)
    {
        // Hits on heroes that are not the local player are ignored.
        if (!hero.isLocalPlayer)
        {
            return;
        }
        m_isBeAttack = true;
        blinkTimer = 0;
    }

    /// <summary>
    /// Coroutine form of the same flash. It uses its own local timer, ends itself and clears
    /// m_isBeAttack once blinkTime has passed.
    /// </summary>
    IEnumerator BloodChange()
    {
        float blinkTimer = 0.0f;
        while (true)
        {
            blinkTimer += Time.deltaTime;
            Color tarColor = (new Color(startColor.a / 2, 0 / 255, 0 / 255, (Mathf.Sin(blinkTimer / blinkTime * Mathf.PI) * alphaMax) / maxValue)) + startColor;
            edgImage.color = tarColor;
            if (blinkTimer >= blinkTime)
            {
                m_isBeAttack = false;
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
    public void Hide()
    {
        this.transform.localPosition = farPos;
        if (isPlayHeartbeat)
        {
            // The heartbeat sound is stopped or restarted only while isPlayHeartbeat is set.
            ddSystem.audioMgr.stopSoundEffect("character_heartbeat");
        }
        this.gameObject.SetActive(false);
    }
    public void Show()
    {
        this.transform.localPosition = Vector3.zero;
        if (isPlayHeartbeat)
        {
            ddSystem.audioMgr.playSoundEffect("character_heartbeat", true, false, true);
        }
        this.gameObject.SetActive(true);
    }


    void OnDestroy()
    {
        ClearSelfFromSub();
    }

    /// <summary>
    /// Public so callers can detach this object from the hit subject before it is destroyed.
    /// </summary>
    public void ClearSelfFromSub()
    {
        CharacterBeAttackedSub.GetInstance().removeObserver(this);
    }
}
