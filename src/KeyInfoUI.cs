/*
 * Shows one key hint: a key image with its name, plus an action label that pulses while selected.
 * SetInfo fills in or hides the image and name. BeSelected turns the label yellow and starts a
 * fade that Update drives, and HideSelected stops the fade and restores white. Each public method
 * calls Init first, so it works even when called before Start has looked up the child components.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex{
/// <summary>
/// 按键信息UI(按键贴图, 按键名字, 按键动作说明)
/// </summary>
public class KeyInfoUI : MonoBehaviour {
    private Text action_text;//动作说明
    private Image key_image;//按键贴图
    private Text key_text;//按键名字
    private int spriteSize = 75;
    private float transparentTimer;//透明度变化定时器
    private float transparentTime = 2f;//时间
    private float waitTimer;//待机时间
    private float waitTime = 0.5f;//待机时间长度
    private bool isWait;//是否正在待机
    private bool isShowEffect;//是否在播放特效

    void Start(){
        Init();
    }
    /// <summary>
    /// Looks up only the references that are still null, so the repeated calls from Start and every
    /// public method stay cheap; the name text is a child of the key image.
    /// </summary>
    private void Init(){
        if (action_text == null ){
            action_text = transform.FindChild("action_name").GetComponent<Text>();
        }
        if (key_image == null) {
            key_image = transform.FindChild("key_image").GetComponent<Image>();
        }
        if (key_text == null) {
            key_text = transform.FindChild("key_image/key_name").GetComponent<Text>();
        }
    }
    
    // Update is called once per frame
    void Update () {
        if (isShowEffect){//播放特效
            //让文字慢慢透明, 再慢慢出现(余弦函数)
            if (!isWait) {
                transparentTimer += RealTime.deltaTime;
                if (transparentTimer >= transparentTime){
                    transparentTimer = 0f;
                    isWait = true;
                }
                // At timer 0 alpha is 1.2, at 1 second cos(pi/2)=0 gives 0.2, and at 2 seconds the
                // timer is reset to 0 first, giving 1.2 again; only alpha changes, so the yellow
                // set by BeSelected stays.
                float alpha = Mathf.Abs(Mathf.Cos(transparentTimer / transparentTime * 3.1415927f)) + 0.2f;
                Color color = action_text.color;
                color.a = alpha;
                action_text.color = color;
            }
            else {
                // After each full 2-second pulse the label holds for 0.5 seconds before the next
                // pulse starts.
                waitTimer += RealTime.deltaTime;
                if (waitTimer >= waitTime){
                    isWait = false;
                    waitTimer = 0f;
                }
            }
            
        }	
	}
    /// <summary>
    /// 设置键盘信息
    /// </summary>
    public void SetInfo(KeyBoardInfo keyBoardInfo){
        Init();
        // A null sprite hides both the image and the name but leaves the previous sprite and text
        // assigned.
        if (keyBoardInfo.sprite == null){
            key_image.enabled = false;
            key_text.enabled = false;
        }
        else{
            key_image.enabled = true;
            key_text.enabled = true;
            key_image.sprite = keyBoardInfo.sprite;
            key_text.text = keyBoardInfo.name;
            UIMgr.SpriteScale(key_image, keyBoardInfo.sprite, spriteSize);
        }
    }
    /// <summary>
    /// 设置图片，不显示key name
    /// </summary>
    public void SetInfo(Sprite sprite){
        Init();
        if (sprite == null)
        {
            key_image.enabled = false;
            key_text.enabled = false;
        }
        else{
            key_image.enabled = true;
            key_text.enabled = true;
            key_image.sprite = sprite;
            key_text.text = string.Empty;
            UIMgr.SpriteScale(key_image, sprite, spriteSize);
        }
    }
    /// <summary>
    /// 结束当前操作
    /// </summary>
    public void HideSelected(){
        Init();
        action_text.color = Color.white;
        transparentTimer = 0f;
        isShowEffect = false;
    }
    /// <summary>
    /// 操作被选中, 播放透明度变化特效
    /// </summary>
    public void BeSelected(){
        Init();
        isShowEffect = true;
        action_text.color = Color.yellow;
        transparentTimer = 0f;
    }
}
}
