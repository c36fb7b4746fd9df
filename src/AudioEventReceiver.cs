/*
 * Passes sound category strings to the shared audio manager. If Start has not found the system
 * object yet, the methods look it up again, and they skip the sound when it is still absent.
 */
using UnityEngine;

namespace Solvenex
{
/// <summary>
/// 用于接画一动画中的关键帧中携带的声音类型字符串
/// 播放对应声音
/// </summary>
public class AudioEventReceiver : MonoBehaviour
{
    private DDSystem ddSystem;
    void Start()
    {
        ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
    }

    private void playSoundEffect(string category)
    {
        if (ddSystem == null)
        {
            GameObject systemobj = GameObject.Find("system");
            if (systemobj != null)
            {
                ddSystem = systemobj.GetComponent<DDSystem>();
            }
        }
        if (ddSystem != null)
        {
            ddSystem.audioMgr.playSoundEffect(category);
        }
    }

    /// <summary>
    /// Plays without looping and without ignoring pause. It also does not replace a running copy
    /// when the category is already at its limit.
    /// </summary>
    private void playSoundEffectNoCover(string category)
    {
        if (ddSystem == null)
        {
            GameObject systemobj = GameObject.Find("system");
            if (systemobj != null)
            {
                ddSystem = systemobj.GetComponent<DDSystem>();
            }
        }
        if (ddSystem != null)
        {
            ddSystem.audioMgr.playSoundEffect(category, false, false, false);
        }
    }
}
}
