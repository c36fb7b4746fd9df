/*
 * Holds the binding tables that InputController turns into action sets, plus lookups from bound
 * codes to display sprites. OnEnable builds the sprite dictionaries, then the 30-entry default
 * table, then key_mapping from PlayerPrefs or from those defaults, and finally the menu table.
 * LoadDefault must run before LoadBinding because the fallback copies it. Entries 0..14 are
 * gamepad codes and 15..29 keyboard codes, one per KeyType. Edits go through SaveKeyMapping or the
 * reset methods, each of which writes the whole table back as JSON.
 */
using UnityEngine;
using InControl;
using System;
using System.Collections.Generic;
using MiniJSON;

namespace Solvenex
{
    public class InputMapping : MonoBehaviour
    {
        /// <summary>
        /// keyBoard_list and keyBoardInfo_list are paired by index in Init, and so are
        /// joystick_list and joystickSprite_list.
        /// </summary>
        [SerializeField]
        List<Key> keyBoard_list;
        [SerializeField]
        List<KeyBoardInfo> keyBoardInfo_list;
        [SerializeField]
        List<InputControlType> joystick_list;
        [SerializeField]
        List<Sprite> joystickSprite_list;
        public Dictionary<Key, KeyBoardInfo> keyBoardSprite_mapping;
        public Dictionary<InputControlType, Sprite> joystickSprite_mapping;

        [NonSerialized]
        public List<BindingKey> key_mapping;
        [NonSerialized]
        public List<BindingKey> default_key_mapping;
        [NonSerialized]
        public List<BindingKey> menu_key_mapping;

        void OnEnable()
        {
            Init();
            LoadDefault();
            LoadBinding();
            LoadMenuBinding();
        }

        /// <summary>
        /// 加载键盘键值/按钮精灵映射
        /// </summary>
        void Init()
        {
            // Pairs the inspector lists by index. Each info list must be at least as long as its
            // key list, and a repeated key makes Dictionary.Add throw.
            keyBoardSprite_mapping = new Dictionary<Key, KeyBoardInfo>();
            joystickSprite_mapping = new Dictionary<InputControlType, Sprite>();
            int num = keyBoard_list.Count;
            for (int i = 0; i < num; i++)
            {
                keyBoardSprite_mapping.Add(keyBoard_list[i], keyBoardInfo_list[i]);
            }
            num = joystick_list.Count;
            for (int i = 0; i < num; i++)
            {
                joystickSprite_mapping.Add(joystick_list[i], joystickSprite_list[i]);
            }
        }

        void LoadBinding()
        {
            key_mapping = new List<BindingKey>();
            // Load saved bindings.
            var data = PlayerPrefs.GetString("Bindings");
            // PlayerPrefs.GetString returns an empty string when the key is missing, which selects
            // the default branch.
            if (data != string.Empty)
            {
                var saveData = Json.Deserialize(data) as Dictionary<string, object>;
                // Convert.ToInt32 accepts whatever numeric type the JSON parser produced. The
                // saved count must be at least 30 for LoadButtomSetting to find every entry.
                int count = Convert.ToInt32(saveData["count"]);
                object mapping = saveData["mapping"];
                for (int i = 0; i < count; i++)
                {
                    var binding_list = (((List<object>)mapping)[i] as List<object>);
                    var bindings = Array.ConvertAll(binding_list.ToArray(), o => Convert.ToInt32(o));
                    key_mapping.Add(new BindingKey(bindings));
                }
            }
            else
            {   //没有保存的
                // Copies the structs, so key_mapping and default_key_mapping share the same
                // bindings arrays.
                for (int i = default_key_mapping.Count, index = 0; index < i; index++)
                {
                    key_mapping.Add(default_key_mapping[index]);
                }
                //默认保存
                SaveBinding();
            }
        }

        /// <summary>
        /// 加载默认， 要保存
        /// </summary>
        void LoadDefault()
        {
            default_key_mapping = new List<BindingKey>();
            // Entries follow KeyType order: the four directions, each bound to both stick and
            // D-pad, then the eleven buttons.
            default_key_mapping.Add(new BindingKey((int)InputControlType.LeftStickUp, (int)InputControlType.DPadUp));
            default_key_mapping.Add(new BindingKey((int)InputControlType.LeftStickDown, (int)InputControlType.DPadDown));
            default_key_mapping.Add(new BindingKey((int)InputControlType.LeftStickLeft, (int)InputControlType.DPadLeft));
            default_key_mapping.Add(new BindingKey((int)InputControlType.LeftStickRight, (int)InputControlType.DPadRight));
            default_key_mapping.Add(new BindingKey(17));
            default_key_mapping.Add(new BindingKey(18));
            default_key_mapping.Add(new BindingKey(15));
            default_key_mapping.Add(new BindingKey(20));
            default_key_mapping.Add(new BindingKey(19));
            default_key_mapping.Add(new BindingKey((int)InputControlType.RightStickButton));
            default_key_mapping.Add(new BindingKey(22));
            default_key_mapping.Add(new BindingKey(21));
            default_key_mapping.Add(new BindingKey(16));
            default_key_mapping.Add(new BindingKey(24));
            default_key_mapping.Add(new BindingKey(25, 28));
            
            // The keyboard half starts at index 15, and index 15 + k serves KeyType k; direction
            // keys accept WASD or the arrows.
            default_key_mapping.Add(new BindingKey((int)Key.W, (int)Key.UpArrow));
            default_key_mapping.Add(new BindingKey((int)Key.S, (int)Key.DownArrow));
            default_key_mapping.Add(new BindingKey((int)Key.A, (int)Key.LeftArrow));
            default_key_mapping.Add(new BindingKey((int)Key.D, (int)Key.RightArrow));            
            default_key_mapping.Add(new BindingKey((int)Key.K));
            default_key_mapping.Add(new BindingKey((int)Key.J));
            default_key_mapping.Add(new BindingKey((int)Key.Space));
            default_key_mapping.Add(new BindingKey((int)Key.L));
            default_key_mapping.Add(new BindingKey((int)Key.I));
            default_key_mapping.Add(new BindingKey((int)Key.R));
            default_key_mapping.Add(new BindingKey((int)Key.O));
            default_key_mapping.Add(new BindingKey((int)Key.U));
            default_key_mapping.Add(new BindingKey((int)Key.E, (int)Key.Return));
            default_key_mapping.Add(new BindingKey((int)Key.Tab));
            default_key_mapping.Add(new BindingKey((int)Key.Escape));
        }

        void LoadMenuBinding()
        {
            // Same 30-slot layout; default(BindingKey) has null bindings, so those actions stay
            // unbound in menus. Only the directions, PickUp (index 12) and EXIT (index 14) are
            // bound, with Return and Escape at 27 and 29 on the keyboard side.
            menu_key_mapping = new List<BindingKey>();
            menu_key_mapping.Add(new BindingKey((int)InputControlType.LeftStickUp, (int)InputControlType.DPadUp));
            menu_key_mapping.Add(new BindingKey((int)InputControlType.LeftStickDown, (int)InputControlType.DPadDown));
            menu_key_mapping.Add(new BindingKey((int)InputControlType.LeftStickLeft, (int)InputControlType.DPadLeft));
            menu_key_mapping.Add(new BindingKey((int)InputControlType.LeftStickRight, (int)InputControlType.DPadRight));

            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));

            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));

            menu_key_mapping.Add(new BindingKey(16));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(new BindingKey(15));

            menu_key_mapping.Add(new BindingKey((int)Key.UpArrow));
            menu_key_mapping.Add(new BindingKey((int)Key.DownArrow));
            menu_key_mapping.Add(new BindingKey((int)Key.LeftArrow));
            menu_key_mapping.Add(new BindingKey((int)Key.RightArrow));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));

            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(default(BindingKey));

            menu_key_mapping.Add(new BindingKey((int)Key.Return));
            menu_key_mapping.Add(default(BindingKey));
            menu_key_mapping.Add(new BindingKey((int)Key.Escape));
        }        

        /// <summary>
        /// Writes count and mapping as JSON under the Bindings key and flushes PlayerPrefs, in the
        /// shape LoadBinding reads.
        /// </summary>
        public void SaveBinding()
        {
            int num = key_mapping.Count;
            var saveData = new Dictionary<string, object>();
            List<int[]> list = new List<int[]>();
            saveData.Add("count", num);
            for (int i = 0; i < num; i++)
            {
                list.Add(key_mapping[i].bindings);
            }
            saveData.Add("mapping", list);
            PlayerPrefs.SetString("Bindings", Json.Serialize(saveData));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Clones each entry's array so later edits to the caller's list do not reach key_mapping,
        /// then saves.
        /// </summary>
        public void SaveKeyMapping(List<BindingKey> mapping)
        {            
            key_mapping.Clear();
            for (int i = 0; i < mapping.Count; i++)
            {
                BindingKey bindingKey = new BindingKey(mapping[i]);
                key_mapping.Add(bindingKey);
            }
            SaveBinding();
        }

        public void ResetKeyBoardToDefault()
        {
            int num = 15;
            // Copies indices 15..29 back from the defaults and leaves the gamepad half as it is.
            for (int i = default_key_mapping.Count, index= num; index < i; index++)
            {
                key_mapping[index] = default_key_mapping[index];
            }

            SaveBinding();
        }

        public void ResetJoystickToDefault()
        {
            int num = 15;
            // Restores only indices 0..14, the gamepad half.
            for (int index = 0; index < num; index++)
            {
                key_mapping[index] = default_key_mapping[index];
            }

            SaveBinding();
        }

        /// <summary>
        /// Returns the sprite for the first gamepad binding of a key. Code 0 means unbound and
        /// returns null, and a code missing from joystickSprite_mapping throws
        /// KeyNotFoundException.
        /// </summary>
        public Sprite GetJoystickInfo(InputController.KeyType keyType)
        {
            BindingKey binding_key = key_mapping[(int)keyType];
            if (binding_key.bindings[0] == 0)
            {
                return null;
            }
            return joystickSprite_mapping[(InputControlType)binding_key.bindings[0]];
        }

        public Sprite GetJoystickInfo(BindingKey binding_key)
        {            
            if (binding_key.bindings[0] == 0)
            {
                return null;
            }
            return joystickSprite_mapping[(InputControlType)binding_key.bindings[0]];
        }

        public KeyBoardInfo GetKeyInfo(InputController.KeyType keyType)
        {
            // A key's keyboard entry sits 15 past its KeyType; for example, Jump (6) reads index
            // 21, which is Space by default.
            int index = 15 + (int)keyType;
            BindingKey binding_key = key_mapping[index];
            if (binding_key.bindings[0] == 0)
            {
                return default(KeyBoardInfo);
            }
            return keyBoardSprite_mapping[(Key)binding_key.bindings[0]];
        }

        public KeyBoardInfo GetKeyInfo(BindingKey binding_key)
        {
            if (binding_key.bindings[0] == 0)
            {
                return default(KeyBoardInfo);
            }
            return keyBoardSprite_mapping[(Key)binding_key.bindings[0]];
        }
    }

    public struct BindingKey
    {
        /// <summary>
        /// Holds InputControlType values for gamepad entries and Key values for keyboard entries,
        /// stored as ints.
        /// </summary>
        public int[] bindings;

        /// <summary>
        /// Keeps the array passed in, so copies of the struct share it.
        /// </summary>
        public BindingKey(params int[] keys)
        {
            bindings = keys;
        }

        /// <summary>
        /// Clones the array so the new key does not share storage with other.
        /// </summary>
        public BindingKey(BindingKey other)
        {
            bindings = new List<int>(other.bindings).ToArray();
        }

        /// <summary>
        /// Joins the codes with underscores, so {2, 3} gives "2_3". An empty array makes Substring
        /// receive length -1 and throw.
        /// </summary>
        public string GetBingdings
        {
            get
            {
                int length = bindings.Length;
                string str = string.Empty;
                for (int i = 0; i < length; i++)
                {
                    str += bindings[i] + "_";
                }
                str = str.Substring(0, str.Length - 1);
                return str;
            }
        }
    }
}
