/*
 * Starts the background track named by bkgMusic_str through the shared audio manager once, at
 * Start.
 */
using UnityEngine;

namespace Solvenex
{
public class AudioBkgMusicPlay : MonoBehaviour
{
    public string bkgMusic_str;

    void Start ()
    {
        DDSystem ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        ddSystem.audioMgr.playBkgMusic(bkgMusic_str);
    }
}
}
