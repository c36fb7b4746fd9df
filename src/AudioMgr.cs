/*
 * Plays background music and pooled sound effects, chosen by category name. Index i of
 * clip_dict_keys names the clip at index i of clip_dict_values. A sound-effect source counts as
 * free when its GameObject is inactive, and Update deactivates each source that has stopped.
 * playSoundEffect limits how many active sources may share one category. Background music uses its
 * own looping source, created on first use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
public class AudioMgr : MonoBehaviour
{
    //为了可以直接在Inspector面板上调整类型和资源，所以声明为List而不是Dictionary
    [HideInInspector]
    public List<string> clip_dict_keys;
    [HideInInspector]
    public List<AudioClip> clip_dict_values;

    private List<AudioSource> sources;

    private AudioSource bkgMusic_source;
    //最大同声音播放的个数，超过则停止该类型声音的最大值
    private int max_same_clip = 2;

    void Start()
    {
        sources = new List<AudioSource>();
    }

    /// <summary>
    /// Deactivating finished sources frees them for reuse and removes them from the per-category
    /// count in playSoundEffect.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < sources.Count; i++)
        {
            AudioSource source = sources[i];
            if (!source.isPlaying)
            {
                source.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="category_str"></param>
    public void playBkgMusic(string category_str)
    {
        int index = clip_dict_keys.IndexOf(category_str);
        if (index == -1 || index >= clip_dict_values.Count || clip_dict_values[index] == null)
        {
            Debug.LogError("audio category : "+category_str+"  has none audio clip.");
            return;
        }
        // Created on first use as a child. It ignores listener pause, so music keeps playing while
        // AudioListener.pause is set.
        if (bkgMusic_source == null)
        {
            GameObject obj = new GameObject();
            obj.transform.parent = transform;
            obj.AddComponent<AudioSource>();
            bkgMusic_source = obj.GetComponent<AudioSource>();
            bkgMusic_source.ignoreListenerPause = true;
            bkgMusic_source.loop = true;
        }
        bkgMusic_source.volume = GameSettingMgr.singleton.bg_music_value;
        // Stopping first means that requesting the same track again restarts it from the
        // beginning.
        bkgMusic_source.Stop();
        bkgMusic_source.clip = clip_dict_values[clip_dict_keys.IndexOf(category_str)];
        bkgMusic_source.Play();
    }

    public void StopBkgMusic()
    {
        if (bkgMusic_source != null)
        {
            bkgMusic_source.Stop();
        }
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="category_str"></param>
    /// <param name="loop">循环播放</param>
    /// <param name="ignorePause">是否在暂停时播放</param>
    /// <param name="isCover">如果当前声音达到上限，是否覆盖之前的播放</param>
    public void playSoundEffect(string category_str, bool loop = false, bool ignorePause = false,bool isCover = true)
    {
        int index = clip_dict_keys.IndexOf(category_str);
        if (index == -1 || index >= clip_dict_values.Count || clip_dict_values[index] == null)
        {
            Debug.LogError("audio category : " + category_str + "  has none audio clip.");
            return;
        }
        int current_num = 0;
        // Counts active sources of this category. Each source's clip is found in the values list,
        // and the key at that index gives its category.
        for (int i = 0; i < sources.Count; i++)
        {
            AudioSource source = sources[i];
            if (source.gameObject.activeSelf)
            {
                string clip_category = clip_dict_keys[clip_dict_values.IndexOf(source.clip)];
                if (clip_category.Equals(category_str))
                {
                    current_num += 1;
                }
            }
        }
        // A looping sound starts at most once per category. If one copy is already active, nothing
        // happens.
        if (loop && current_num > 0)
        {
            return;
        }
        if (current_num >= max_same_clip)
        {
            if (isCover)
            {
                AudioSource coverSource = null;
                // Picks the source of this category that is furthest into its clip (largest time)
                // and restarts it with the new settings.
                for (int i = 0; i < sources.Count; i++)
                {
                    AudioSource source = sources[i];
                    string clip_category = clip_dict_keys[clip_dict_values.IndexOf(source.clip)];
                    if (clip_category.Equals(category_str))
                    {
                        if (coverSource == null)
                        {
                            coverSource = source;
                        }
                        else
                        {
                            if (coverSource.time < source.time)
                            {
                                coverSource = source;
                            }
                        }
                    }
                }
                coverSource.gameObject.SetActive(true);
                coverSource.loop = loop;
                coverSource.ignoreListenerPause = ignorePause;
                coverSource.clip = clip_dict_values[clip_dict_keys.IndexOf(category_str)];
                coverSource.volume = GameSettingMgr.singleton.sound_value;
                coverSource.Play();
                return;
            }
            return;
        }
        
        // Reuses the first inactive source. A new child source is created only when all are busy,
        // so the pool grows to the peak number of sounds playing at once.
        AudioSource useful_source = null;
        for (int i = 0; i < sources.Count; i++)
        {
            AudioSource source = sources[i];
            if (!source.gameObject.activeSelf)
            {
                useful_source = source;
                break;
            }
        }
        if (useful_source == null)
        {
            GameObject new_source = new GameObject();
            new_source.AddComponent<AudioSource>();
            new_source.transform.parent = transform;
            useful_source = new_source.GetComponent<AudioSource>();
            sources.Add(useful_source);
        }
        useful_source.gameObject.SetActive(true);
        useful_source.loop = loop;
        useful_source.ignoreListenerPause = ignorePause;
        useful_source.clip = clip_dict_values[clip_dict_keys.IndexOf(category_str)];
        useful_source.volume = GameSettingMgr.singleton.sound_value;
        useful_source.Play();
    }

    /// <summary>
    /// Stops each source holding this category's clip. The sources become free on the next Update,
    /// when they are deactivated.
    /// </summary>
    public void stopSoundEffect(string category_str)
    {
        AudioClip clip = null;
        for (int i = 0; i < clip_dict_keys.Count; i++)
        {
            string key = clip_dict_keys[i];
            if (key.Equals(category_str))
            {
                clip = clip_dict_values[i];
                break;
            }
        }
        for (int i = 0; i < sources.Count; i++)
        {
            AudioSource source = sources[i];
            if (source.clip == clip)
            {
                source.Stop();
            }
        }
    }

    public void StopAllSoundEffect()
    {
        for (int i = 0; i < sources.Count; i++)
        {
            AudioSource source = sources[i];
            source.Stop();
        }
    }

    public void SetBgMusicVolume(float value)
    {
        if (bkgMusic_source != null)
        {
            bkgMusic_source.volume = value;
        }
    }

    /// <summary>
    /// Applies to the pooled sources now. Later plays read sound_value from GameSettingMgr instead.
    /// </summary>
    public void SetSoundEffectVolume(float value)
    {
        for (int i = 0; i < sources.Count; i++)
        {
            AudioSource source = sources[i];
            source.volume = value;
        }
    }
}
}
