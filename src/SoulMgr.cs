/*
 * Creates Soul copies from the normal or big prefab and strips the "(Clone)" suffix Unity appends,
 * so each copy keeps the prefab's plain name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
    public class SoulMgr : MonoBehaviour
    {
        public Soul soul_prefab;
        public Soul soul_big_prefab;
        void Start()
        {

        }

        public Soul GetSoul()
        {
            Soul soul = null;
            soul = Instantiate(soul_prefab);
            soul.transform.name = soul.transform.name.Replace("(Clone)", string.Empty);
            return soul;
        }

        public Soul GetBigSoul()
        {
            Soul soul = null;
            soul = Instantiate(soul_big_prefab);
            soul.transform.name = soul.transform.name.Replace("(Clone)", string.Empty);
            return soul;
        }

    }
}
