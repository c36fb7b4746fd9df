/*
 * Speech bubble with typewriter text, following a creature. ShowContent sizes the box from the
 * text length, resets typing and places the bubble at the creature's tip. When the bubble does not
 * auto-hide, it also shows a "continue" hint with a key icon. Update re-projects the position each
 * frame, reveals one more character per interval, and then, if auto-hide is on, counts 2.5 s down
 * to HideDialog; the hint fades in a loop meanwhile. EndTaking shows the full text at once.
 * isCanReuse is cleared by ShowContent and set by HideDialog, and Update does nothing while it is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using Solvenex;
public class DialogBox : MonoBehaviour
{
    public Text contentText;
    public RectTransform bgTransform;
    /// <summary>
    /// Width per character for the text area (29) and the background (33). Lengths below 16 or
    /// below 45 select the size tiers in ShowContent.
    /// </summary>
    const float FontSize = 29;
    const float BoxSize = 33;
    const int MinFontNum = 16;
    const int MaxFontNum = 45;

    UIMgr uiMgr;
    [System.NonSerialized]
    public bool isTalkingEnd = false;
    int currentIndex = 0;
    string content;
    float timer;
    const float interval_time_base = 0.05f;
    /// <summary>
    /// Per-character delay. ShowContent sets it to 0.04 s for Simplified Chinese and 0.05 s
    /// otherwise; 0.06 applies only before the first call.
    /// </summary>
    float interval_time = 0.06f;

    Transform tips_obj;
    Text continue_text;
    Transform key_obj;
    public DictionaryOfGameLanguageAndString continue_string;
    [System.NonSerialized]
    public int index = 0;
    float HideTimer;
    const float HideTime = 2.5f;
    Vector3 farPos = new Vector3(10000, 10000, 10000);
    bool m_isNeedHide = true;
    /// <summary>
    /// ShowContent sets x to 0 in both branches and sets y per size tier.
    /// </summary>
    Vector2 contentOffset = new Vector2(20, -10);
    [System.NonSerialized]
    public bool isCanReuse = true;

    /// <summary>
    /// Hint fade: one |cos| cycle over 1 s, then a 0.8 s hold at full alpha.
    /// </summary>
    float transparentTimer = 0.0f;
    float transparentTime = 1.0f;
    float waitTimer = 0.0f;
    float waitTime = 0.8f;
    bool isWait = false;
    bool isShowEffect = false;
    DDSystem ddSystem;
    Creature selfCreature;
    void Awake()
    {
        uiMgr = GameObject.Find("UI_Root").GetComponent<UIMgr>();
        tips_obj = transform.FindChild("tips");
        continue_text = tips_obj.FindChild("tips_text").GetComponent<Text>();
        key_obj = tips_obj.FindChild("key_image");
        ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (isCanReuse)
        {
            return;
        }
        // The tip's world position goes to screen space through the main camera, then back to
        // world space through the UI camera, with z flattened.
        Vector3 tarScreen = Camera.main.WorldToScreenPoint(selfCreature.tip.position);
        Vector3 globalPos = uiMgr.uiCamera.ScreenToWorldPoint(tarScreen);
        globalPos.z = 0;

        this.transform.position = globalPos;
        if (!isTalkingEnd)
        {
            // ShowContent sets timer to 0, so the first tick happens at once and shows an empty
            // string. For "Hi" the ticks show "", "H", "Hi"; the next tick sees currentIndex 3 > 2
            // and ends, so n characters take n+1 ticks.
            if (Time.time >= timer)
            {
                timer = Time.time + interval_time;
                contentText.text = content.Substring(0, currentIndex);
                currentIndex++;
                if (currentIndex > content.Length)
                {
                    isTalkingEnd = true;
                    currentIndex = 0;
                }
            }
        }
        else
        {
            // The auto-hide countdown only starts after typing has finished.
            if (m_isNeedHide)
            {
                HideTimer -= Time.deltaTime;
                if (HideTimer <= 0)
                {
                    HideDialog();
                }
            }
        }

        if (isShowEffect)
        {
            if (!isWait)
            {
                transparentTimer += Time.deltaTime;
                if (transparentTimer >= transparentTime)
                {
                    transparentTimer = 0;
                    isWait = true;
                }
                // Alpha is 1 at 0 s, 0 at 0.5 s and 1 again at 1 s. On the frame the timer passes
                // 1 s it is reset to 0 first, so the hold starts at full alpha.
                float alpha = Mathf.Cos(transparentTimer / transparentTime * Mathf.PI);
                alpha = Mathf.Abs(alpha);
                Color c = continue_text.color;
                c.a = alpha;
                continue_text.color = c;
                key_obj.GetComponent<KeySpriteUI>().SetAlpha(alpha);
            }
            else
            {
                waitTimer += Time.deltaTime;
                if (waitTimer >= waitTime)
                {
                    isWait = false;
                    waitTimer = 0.0f;
                }
            }
        }
    }

    public void ShowContent(Creature creature, string content, bool isNeedHide, bool isUseJoystick = false, bool isNeedTurn = false)
    {
        if (isNeedTurn)
        {
            // Flipping x mirrors the background; the text offset stays 0 either way.
            bgTransform.localScale = new Vector3(-1, 1, 1);
            contentOffset.x = 0;
        }
        else
        {
            bgTransform.localScale = Vector3.one;
            contentOffset.x = 0;
        }
        isCanReuse = false;
        // Chinese text is larger, non-bold, tighter-spaced and typed faster.
        if (GameSettingMgr.singleton.language == GameLanguage.SimplifiedChinese)
        {
            contentText.fontSize = 50;
            contentText.fontStyle = FontStyle.Normal;
            contentText.lineSpacing = 0.8f;
            interval_time = 0.04f;
        }
        else
        {
            contentText.fontSize = 30;
            contentText.fontStyle = FontStyle.Bold;
            contentText.lineSpacing = 1;
            interval_time = interval_time_base;
        }
        selfCreature = creature;
        int length = content.Length;


        Vector2 contentSize = new Vector2();
        Vector2 boxSize = new Vector2();
        Vector2 pos = bgTransform.localPosition;
        contentText.resizeTextForBestFit = false;
        // Size tiers by length. Under 8 characters uses a width of 8 (232 text, 264 box), and 8 to
        // 15 uses 16 (464, 528). From 16 to 44 the width is half the length but at least 16, so 40
        // gives 20 (580, 660). From 45 up the size is fixed at 620x170 text and 710x300 box.
        if (length < MinFontNum)
        {
            int f = length < 8 ? 8 : MinFontNum;
            contentSize.x = f * FontSize;
            contentSize.y = 80;
            boxSize.x = f * BoxSize;
            boxSize.y =  150;
            contentOffset.y = 53;
            // Offsets the hint from the background's position toward its right side; for a
            // 264-wide box that adds 97.
            pos.x += boxSize.x / 2 - 35f;
            tips_obj.transform.localScale = Vector3.one;
        }
        else if (length < MaxFontNum)
        {
            int f = length / 2;
            if (f < MinFontNum)
            {
                f = MinFontNum;
            }
            contentSize.x = f * FontSize;
            contentSize.y = 110;
            boxSize.x = f * BoxSize;
            boxSize.y = 250;
            contentOffset.y = 60;
            pos.x += boxSize.x / 2 - 40f;
            pos.y += 25;
            tips_obj.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        }
        else
        {
            contentSize.x = 620;
            contentSize.y = 170;
            boxSize.x = 710;
            boxSize.y = 300;
            contentOffset.y = 60;
            pos.x += boxSize.x / 2 - 40f;
            pos.y += 25;
            tips_obj.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        }
        bgTransform.sizeDelta = boxSize;
        contentText.rectTransform.sizeDelta = contentSize;
        // The text sits above the box center by half the box height plus contentOffset.y.
        contentText.rectTransform.localPosition = new Vector3(contentOffset.x, boxSize.y / 2 + contentOffset.y);
        contentText.text = string.Empty;
        // Literal backslash-n pairs become line breaks. length was taken before this, so each pair
        // counted as two characters.
        this.content = content.Replace("\\n", "\n");
        isTalkingEnd = false;
        currentIndex = 0;
        timer = 0;
        HideTimer = HideTime;
        m_isNeedHide = isNeedHide;
        Vector3 tarScreen = Camera.main.WorldToScreenPoint(selfCreature.tip.position);
        Vector3 globalPos = uiMgr.uiCamera.ScreenToWorldPoint(tarScreen);
        globalPos.z = 0;
        this.transform.position = globalPos;

        // The continue hint and key icon are shown only when the bubble waits for input instead of
        // auto-hiding.
        if (!isNeedHide)
        {
            tips_obj.gameObject.SetActive(true);
            tips_obj.GetComponent<RectTransform>().localPosition = pos;
        }
        else
        {
            tips_obj.gameObject.SetActive(false);
        }
        if (!isNeedHide)
        {
            continue_text.text = continue_string[GameSettingMgr.singleton.language];
            if (isUseJoystick)
            {
                // The icon shows the PickUp binding from the joystick mapping or the keyboard
                // mapping.
                key_obj.GetComponent<KeySpriteUI>().SetInfo(ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.PickUp));
            }
            else
            {
                key_obj.GetComponent<KeySpriteUI>().SetInfo(ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.PickUp));
            }
        }
        gameObject.SetActive(true);
        // The fade restarts only if it is not already running, so repeated calls keep its phase.
        if (!isShowEffect)
        {
            isShowEffect = true;
            transparentTimer = 0;
        }
    }
    public void EndTaking()
    {
        // Shows the full text and ends typing. HideTimer keeps the value ShowContent set, so an
        // auto-hide bubble then closes 2.5 s later.
        isTalkingEnd = true;
        contentText.text = content;
        timer = 0;
        currentIndex = 0;
    }

    public void HideDialog()
    {
        // Parks the bubble at farPos, deactivates it, stops the fade and marks it free for
        // ShowContent.
        isCanReuse = true;
        isTalkingEnd = true;
        gameObject.SetActive(false);
        transform.localPosition = farPos;
        transparentTimer = 0;
        isShowEffect = false;
    }
}
