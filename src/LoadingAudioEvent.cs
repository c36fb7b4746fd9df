/*
 * Plays a clip chosen by list index on a new AudioSource, separate from the pooled audio manager.
 */
using UnityEngine;
using System.Collections.Generic;


public class LoadingAudioEvent : MonoBehaviour
{
    //为了可以直接在Inspector面板上调整类型和资源，所以声明为List而不是Dictionary
    public List<AudioClip> clip_dict_values;

	void Start () 
    {
	   
	}
	
    /// <summary>
    /// Each call creates a new root-level GameObject that this class never stops, reuses or
    /// destroys. An index outside the list throws from the indexer.
    /// </summary>
    private void playSoundEffect(int index)
    {
        GameObject new_source = new GameObject();
        new_source.AddComponent<AudioSource>();
        AudioSource useful_source = new_source.GetComponent<AudioSource>();
        useful_source.gameObject.SetActive(true);
        useful_source.loop = false;
        useful_source.ignoreListenerPause = false;
        useful_source.clip = clip_dict_values[index];
        useful_source.Play();
    }
}
