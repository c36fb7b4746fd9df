/*
 * Shows a hero's bag as a grid of four slots per row, with a highlight on the selected slot and an
 * intro panel for the item there. ResetItemList builds any missing slot objects from a Resources
 * prefab and fills them from the bag in order, so the first bag_item_count slots hold items and
 * the rest are empty. HandleInput moves the selection with wrap-around and acts on use or discard
 * only for an occupied slot. Every selection change goes through ShowSelectedItem, which also
 * writes the index into the bag's CurrentIndex.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
    public class ItemInspectorUI : MonoBehaviour
    {
        /// <summary>
        /// Columns per grid row.
        /// </summary>
        const int per_list_num = 4;
        /// <summary>
        /// Distance between slot centres in local units, both across and down.
        /// </summary>
        const float item_size = 94f;
        DDSystem ddSystem;

        Transform item_list;
        [System.NonSerialized]
        public Hero owner;
        /// <summary>
        /// Selected slot, counted along each row and then down: with four columns, slot 6 is row 1,
        /// column 2.
        /// </summary>
        int index = 0;

        Transform selected_sprite;
        int item_list_size = 0;
        GameObject intro_obj;
        Text intro_text;
        Text press_text;
        Text action_1_text;
        Text action_2_text;
        public DictionaryOfGameLanguageAndString press_string;
        public DictionaryOfGameLanguageAndString action_1_string;
        public DictionaryOfGameLanguageAndString action_2_string;
        Transform key1_obj;
        Transform key2_obj;

        /// <summary>
        /// Number of leading slots that hold items; slots from here up to item_list_size are empty.
        /// </summary>
        int bag_item_count = 0;

        RectTransform rectTransform;
        Vector2 tar_pos = new Vector2(0, -215);
        Vector2 far_pos = new Vector2(0, 20000);

        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            item_list = transform.FindChild("item_list");
            selected_sprite = transform.FindChild("selected_sprite");
            intro_obj = transform.FindChild("intro_obj").gameObject;
            intro_text = intro_obj.transform.FindChild("intro").GetComponent<Text>();
            press_text = intro_obj.transform.FindChild("press_text").GetComponent<Text>();
            action_1_text = intro_obj.transform.FindChild("action_1").GetComponent<Text>();
            action_2_text = intro_obj.transform.FindChild("action_2").GetComponent<Text>();
            key1_obj = intro_obj.transform.FindChild("key_image_1");
            key2_obj = intro_obj.transform.FindChild("key_image_2");
            rectTransform = GetComponent<RectTransform>();
        }

        public void HandleInput(InputController.KeyType input)
        {
            switch (input)
            {
                case InputController.KeyType.Up:
                    // From the top row, wrap to the lowest slot in the same column. ceil counts
                    // full rows and reserve counts the slots in a partial last row; the column
                    // gets one more row when it falls inside that partial row. For 10 slots, ceil
                    // is 2 and reserve is 2, so index 1 goes to 2*4+1 = 9 and index 3 goes to
                    // 1*4+3 = 7.
                    if (index < per_list_num)
                    {
                        int ceil = item_list_size / per_list_num;
                        int reserve = item_list_size % per_list_num;
                        if (index < reserve)
                        {
                            ceil++;
                        }
                        index = (ceil - 1) * per_list_num + index;
                    }
                    else
                    {
                        index -= per_list_num;
                    }
                    ShowSelectedItem();
                    break;
                case InputController.KeyType.Down:
                    // No slot exists four further on, so wrap to the same column in the top row:
                    // with 10 slots, index 7 goes to 3, while index 5 moves down to 9.
                    if (item_list_size - index <= per_list_num)
                    {
                        index = index % per_list_num;
                    }
                    else
                    {
                        index += per_list_num;
                    }
                    ShowSelectedItem();
                    break;
                case InputController.KeyType.Left:
                    // Left and right treat the slots as one list and wrap at both ends.
                    if (index == 0)
                    {
                        index = item_list_size - 1;
                    }
                    else
                    {
                        index--;
                    }
                    ShowSelectedItem();
                    break;
                case InputController.KeyType.Right:
                    index = (index + 1) % item_list_size;
                    ShowSelectedItem();
                    break;
                case InputController.KeyType.DiscardItem:
                    // Use and discard pass no index; the chosen slot reaches the bag only through
                    // the CurrentIndex set in ShowSelectedItem. The list is rebuilt afterwards so
                    // counts and stacks match the bag.
                    if (index < bag_item_count)
                    {
                        owner.DiscardItem();
                        ResetItemList();
                    }
                    break;
                case InputController.KeyType.UseItem:
                    if (index < bag_item_count)
                    {
                        owner.UseItemAnim();
                        ResetItemList();
                    }
                    break;
            }
        }

        private void ShowSelectedItem()
        {
            Item item = item_list.GetChild(index).GetComponent<UIPassviePropUnit>().GetItem();
            if (null == item)
            {
                intro_obj.SetActive(false);
            }
            else
            {
                intro_obj.SetActive(true);
                // Turns each literal backslash-n pair in the intro text into a real line break.
                intro_text.text = item.GetIntro().Replace("\\n", "\n");
                // Only English and SimplifiedChinese set styles; any other language keeps whatever
                // style was applied last.
                switch (GameSettingMgr.singleton.language)
                {
                    case GameLanguage.English:
                        press_text.fontStyle = FontStyle.Normal;
                        action_1_text.fontStyle = FontStyle.Normal;
                        action_2_text.fontStyle = FontStyle.Normal;
                        intro_text.fontStyle = FontStyle.Normal;
                        press_text.fontSize = 14;
                        action_2_text.fontSize = action_1_text.fontSize = 14;
                        intro_text.fontSize = 23;
                        intro_text.lineSpacing = 1f;
                        break;
                    case GameLanguage.SimplifiedChinese:
                        press_text.fontStyle = FontStyle.Bold;
                        action_1_text.fontStyle = FontStyle.Bold;
                        action_2_text.fontStyle = FontStyle.Bold;
                        intro_text.fontStyle = FontStyle.Bold;
                        press_text.fontSize = 10;
                        action_2_text.fontSize = action_1_text.fontSize = 10;
                        intro_text.fontSize = 18;
                        intro_text.lineSpacing = 1.2f;
                        break;
                }
                
                // Each dictionary needs an entry for the current language.
                press_text.text = press_string[GameSettingMgr.singleton.language];
                action_1_text.text = action_1_string[GameSettingMgr.singleton.language];
                action_2_text.text = action_2_string[GameSettingMgr.singleton.language];
                // Key icons follow the owner's own input device, not GameSettingMgr as
                // GameOverMenu does.
                if (owner.isUseJoystick)
                {
                    key1_obj.GetComponent<KeySpriteUI>().SetInfo(ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.UseItem));
                    key2_obj.GetComponent<KeySpriteUI>().SetInfo(ddSystem.inputMapping.GetJoystickInfo(InputController.KeyType.DiscardItem));
                }
                else
                {
                    key1_obj.GetComponent<KeySpriteUI>().SetInfo(ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.UseItem));
                    key2_obj.GetComponent<KeySpriteUI>().SetInfo(ddSystem.inputMapping.GetKeyInfo(InputController.KeyType.DiscardItem));
                }
            }
            
            // The world position is copied so the highlight lands on the slot whatever the
            // parents' layout.
            selected_sprite.transform.position = item_list.GetChild(index).position;
            BagSystem bag = ddSystem.bagMgr.GetBagSystem(owner.name);
            bag.CurrentIndex = index;
        }

        public void Show(Hero h)
        {
            // Only the first hero shown becomes owner; later calls with another hero keep the
            // first.
            if (null == owner)
            {
                owner = h;
            }
            // The list is rebuilt before index 0 is shown, so the slot children exist when
            // ShowSelectedItem reads them.
            ResetItemList();
            index = 0;
            ShowSelectedItem();
            rectTransform.anchoredPosition = tar_pos;
        }

        public void ResetItemList()
        {
            if (null == owner)
            {
                return;
            }
            // Show or PropertiesUI.ResetItemInspector can reach here before Start has run, so the
            // system is looked up on demand.
            if (null == ddSystem)
            {
                ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            }
            BagSystem bag = ddSystem.bagMgr.GetBagSystem(owner.name);
            item_list_size = bag.bag_size;
            // Slots are only added, never removed, so the child count can exceed the size of a
            // smaller bag.
            if (item_list_size > item_list.childCount)
            {
                for (int i = item_list.childCount; i < bag.bag_size; i++)
                {
                    int row = i / per_list_num;
                    int column = i % per_list_num;
                    GameObject prefab = (GameObject)Resources.Load("UI/Game/passive_prop");
                    GameObject obj = GameObject.Instantiate(prefab);
                    obj.transform.SetParent(item_list);
                    obj.transform.localScale = Vector3.one;
                    // Slot 6 is row 1, column 2, and is placed at (188, -94).
                    obj.transform.localPosition = new Vector3(column * item_size, -row * item_size, 0);
                }
            }
            bag_item_count = bag.item_list.Count;
            int j = 0;
            for (; j < bag_item_count; j++)
            {
                Item item = bag.item_list[j];
                // Items without a stack entry count as a stack of one.
                int stack = bag.item_stack.ContainsKey(item.itemName)?bag.item_stack[item.itemName]:1;
                UIPassviePropUnit list_item = item_list.GetChild(j).GetComponent<UIPassviePropUnit>();
                list_item.index = j;
                list_item.broadcast_obj = this.gameObject;
                list_item.SetItem(item, stack);
            }
            // j continues from the last filled slot and sets every remaining slot to empty.
            for (; j < item_list_size; j++)
            {
                UIPassviePropUnit list_item = item_list.GetChild(j).GetComponent<UIPassviePropUnit>();
                list_item.index = j;
                list_item.broadcast_obj = this.gameObject;
                list_item.SetItem(null, 0);
            }
        }

        public void Hide()
        {
            rectTransform.anchoredPosition =  far_pos;
        }

        /// <summary>
        /// Moves the selection straight to a given slot and refreshes the intro, highlight and bag
        /// index the same way key movement does.
        /// </summary>
        private void ItemBeSelected(int selected_index)
        {
            index = selected_index;
            ShowSelectedItem();
        }
    }
}
