/*
 * Pools effect objects by name for the current stage. getEffectByName hands out a cached instance,
 * reparented to the stage's effect layer, activated and re-initialized, or else instantiates the
 * matching prefab; either way the effect goes into effects_working. Each frame, Update moves at
 * most one effect whose can_reues flag is set back into the cache under its object name,
 * deactivated and parented to this manager. A StageChanged notification destroys every working and
 * cached object and empties both collections; the manager subscribes to it in Awake and
 * unsubscribes in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
    public class EffectsMgr : MonoBehaviour, Observer
    {
        public List<GameObject> effects_prefab;

        /// <summary>
        /// 当前正在使用的effects
        /// </summary>
        private List<Effect> effects_working = new List<Effect>();

        /// <summary>
        /// 缓存中的effects
        /// </summary>
        private Dictionary<string, List<Effect>> effects_cache = new Dictionary<string, List<Effect>>();

        private DDSystem ddSystem;

        private void Awake()
        {
            StageChangedSub.getSingleton().addObserver(this);
        }

        // Use this for initialization
        void Start()
        {
            effects_working = new List<Effect>();
            effects_cache = new Dictionary<string, List<Effect>>();
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        // Update is called once per frame
        void Update()
        {
            // effects_cache.Count counts distinct effect names, not cached objects, so the error
            // needs more than 50 effects in use and more than 100 different names in the cache.
            if (effects_working.Count > 50)
            {
                if (effects_cache.Count > 100)
                {
                    Debug.LogError("EffectsMgr: too much objs. May be a Bug!!");
                }
            }
            // Only the first reusable effect found is moved, so a burst of finished effects drains
            // one per frame.
            Effect canReuseEffect = null;
            foreach (Effect effect in effects_working)
            {
                if (effect.can_reues)
                {
                    canReuseEffect = effect;
                    break;
                }
            }
            if (null != canReuseEffect)
            {
                effects_working.Remove(canReuseEffect);
                // The key is the GameObject name, which getEffectByName made equal to the prefab
                // name by stripping the clone suffix.
                if (!effects_cache.ContainsKey(canReuseEffect.name))
                {
                    effects_cache.Add(canReuseEffect.name, new List<Effect>());
                }
                effects_cache[canReuseEffect.name].Add(canReuseEffect);
                canReuseEffect.gameObject.SetActive(false);
                canReuseEffect.transform.parent = this.transform;
            }
            else
            {
                effects_working.Remove(canReuseEffect);
            }
        }

        /// <summary>
        /// 获取一个对应名称的effect（从cache或者新生成）
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public GameObject getEffectByName(string name)
        {
            // 先从cache里面找
            if(effects_cache.ContainsKey(name))
            {
                // The first matching cached instance is reparented to the current stage's effect
                // layer, activated, re-initialized and moved from the cache to the working list.
                foreach (Effect effect in effects_cache[name])
                {
                    if (null == effect)
                    {
                        effects_cache[name].Remove(null);
                        continue;
                    }
                    if (effect.name.Equals(name))
                    {
                        effect.transform.parent = ddSystem.stageCtrl.cur_stage.effect_layer;
                        effect.gameObject.SetActive(true);
                        (effect as Effect).init();
                        effects_cache[name].Remove(effect);
                        effects_working.Add(effect as Effect);
                        return effect.gameObject;
                    }
                }
            }

            // " 对象池 " 中没有可用的，创建一个并返回
            foreach (GameObject go in effects_prefab)
            {
                if (null != go)
                {
                    if (name.Equals(go.name))
                    {
                        // A new instance is not initialized here; Effect.Start runs its first init
                        // when Unity starts the object.
                        GameObject newGo = Instantiate(go);
                        Transform parent = ddSystem.stageCtrl.cur_stage.effect_layer;
                        newGo.transform.parent = parent;
                        // Instantiate names the copy after the prefab plus (Clone); removing that
                        // suffix lets Update file the object under the same key this method looks
                        // up.
                        newGo.name = newGo.name.Replace("(Clone)", string.Empty);
                        effects_working.Add((Effect)newGo.GetComponent<Effect>());
                        return newGo;
                    }
                }
            }
            // Returns null when no prefab has that name, and neither pool changes.
            return null;
        }

        public void onNotify(ObEvent obEvent)
        {
            switch (obEvent.type)
            {
                case ObEventType.StageChanged:
                    // Both in-use and cached objects are destroyed, so the next stage starts with
                    // empty pools and builds fresh instances.
                    for (int i = 0; i < effects_working.Count; ++i )
                    {
                        Effect effect = effects_working[i];
                        if (null != effect && null != effect.gameObject)
                        {
                            Destroy(effect.gameObject);
                        }
                        else
                        {
                            Destroy(null);
                        }
                    }
                    effects_working.Clear();
                    foreach (List<Effect> l in effects_cache.Values)
                    {
                        foreach (Effect effect in l)
                        {
                            if (null != effect && null != effect.gameObject)
                            {
                                Destroy(effect.gameObject);
                            }
                            else
                            {
                                Destroy(null);
                            }
                        }
                    }
                    effects_cache.Clear();
                    break;
                default:
                    break;
            };
        }

        private void OnDestroy()
        {
            ClearSelfFromSub();
        }

        public void ClearSelfFromSub()
        {
            StageChangedSub.getSingleton().removeObserver(this);
        }

        /// <summary>
        /// Returns prefab names in the same order as effects_prefab, with an empty string for any
        /// unset slot, e.g. prefabs [A, null, B] give [A, "", B].
        /// </summary>
        public string[] getAllEffect()
        {
            string[] results = new string[effects_prefab.Count];
            for (int i = 0; i < effects_prefab.Count; ++i)
            {
                if (null != effects_prefab[i])
                {
                    results[i] = effects_prefab[i].name;
                }
                else
                {
                    results[i] = string.Empty;
                }
            }
            return results;
        }
    }
}
