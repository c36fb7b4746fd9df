/*
 * Base class for interactable scene items. It holds per-language name and intro text and an
 * appearance condition. Text is looked up by GameSettingMgr.singleton.language. Interaction only
 * checks for a server, and IsCanInteraction always returns true; subclasses override both.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex {
    /// <summary>
    /// 交互物品基类
    /// </summary>
    public class SceneItem :Entity {
        public ConditionLevel appear_condition;//出现条件
        /// <summary>
        /// 所有语言的物品名称
        /// </summary>
        public  DictionaryOfGameLanguageAndString itemName;
        /// <summary>
        /// 所有语言的物品简介
        /// </summary>
        public DictionaryOfGameLanguageAndString itemIntro;
        /// <summary>
        /// 当前语言的物品名称
        /// </summary>
        public virtual string GetItemName() {
            return itemName[GameSettingMgr.singleton.language];
        }
        /// <summary>
        /// 当前语言的物品简介
        /// </summary>
        public virtual string GetItemIntro(string player_name) {
            // player_name is not used here; the intro is just the entry for the current language.
            return itemIntro[GameSettingMgr.singleton.language];
        }
        // Start is called before the first frame update
        protected override void Start() {
            base.Start();
        }
        [Server]
        public virtual void Interaction(NetworkInstanceId playerId) {
            // Returns early with a warning when no server is active.
            if (!NetworkServer.active) {
                Debug.LogWarning("[Server] function 'System.Void Solvenex.SceneItem::Interaction(UnityEngine.Networking.NetworkInstanceId)' called on client");
                return;
            }

        }
        public virtual bool IsCanInteraction() {
            return true;
        }

    }

}
