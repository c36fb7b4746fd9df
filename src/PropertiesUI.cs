/*
 * Slides a three-tab panel (stats, items, treasure) up and down and sends input to the open tab.
 * ShowProperties toggles the panel: opening shows the current tab and refreshes the stats, and
 * both directions start a slide that Update advances each frame until it reaches its end position.
 * Input is dropped while sliding. NextItem and PreItem change tabs without wrapping, and any other
 * key goes to the open tab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
    public class PropertiesUI : MonoBehaviour
    {
        PropertiesInspectorUI propertiesInspectorUI;
        ItemInspectorUI itemInspectorUI;
        TreatureInspectorUI treatureInspectorUI;

        bool isShow;
        /// <summary>
        /// Open tab: 0 stats, 1 items, 2 treasure; it is kept across closing and reopening.
        /// </summary>
        int index = 0;

        /// <summary>
        /// Slide speed in anchored units per second; the 523 units between the two end positions
        /// take about 0.65 seconds.
        /// </summary>
        float speed = 800;
        /// <summary>
        /// The panel rests at show_end_pos when open and at hide_end_pos when closed, so opening
        /// moves y down.
        /// </summary>
        float show_end_pos = 37;
        float hide_end_pos = 560;
        RectTransform rectTransform;
        [System.NonSerialized]
        public Hero owner;
        float move_speed = 0;
        bool isShowAnim = false;

        void Start()
        {
            propertiesInspectorUI = transform.FindChild("PropertiesInspector").GetComponent<PropertiesInspectorUI>();
            itemInspectorUI = transform.FindChild("ItemInspector").GetComponent<ItemInspectorUI>();
            treatureInspectorUI = transform.FindChild("TreatureInspector").GetComponent<TreatureInspectorUI>();
            rectTransform = GetComponent<RectTransform>();
        }

        // Update is called once per frame
        void Update()
        {
            if (isShowAnim)
            {
                ShowAnim();
            }
        }

        public void HandleInput(InputController.KeyType input)
        {
            // Keys pressed during a slide are dropped, not queued.
            if (isShowAnim)
            {
                return;
            }
            switch (input)
            {
                case InputController.KeyType.NextItem:
                    if (index < 2)
                    {
                        index++;
                        ShowInspector();
                    }
                    break;
                case InputController.KeyType.PreItem:
                    if (index > 0)
                    {
                        index--;
                        ShowInspector();
                    }
                    break;
                default:
                    if (index == 0)
                    {
                        propertiesInspectorUI.HandleInput(input);
                    }
                    else if (index == 1) // index == 1
                    {
                        itemInspectorUI.HandleInput(input);
                    }
                    else
                    {
                        treatureInspectorUI.HandleInput(input);
                    }
                    break;
            }
        }

        private void ShowInspector()
        {
            if (index == 0)
            {
                // Exactly one inspector is in view at a time; the other two are moved away.
                propertiesInspectorUI.Show(owner);
                itemInspectorUI.Hide();
                treatureInspectorUI.Hide();
            }
            else if (index == 1)
            {
                propertiesInspectorUI.Hide();
                itemInspectorUI.Show(owner);
                treatureInspectorUI.Hide();
            }
            else
            {
                propertiesInspectorUI.Hide();
                itemInspectorUI.Hide();
                treatureInspectorUI.Show(owner);
            }
        }

        public void NextInspectorByClick()
        {
            if (index < 2)
            {
                index++;
                ShowInspector();
            }
        }

        public void PreInspectorByClick()
        {
            if (index > 0)
            {
                index--;
                ShowInspector();
            }
        }

        public void ShowProperties()
        {
            // This does not check isShowAnim, so toggling during a slide reverses direction from
            // wherever the panel is.
            if (isShow)
            {
                Hide();
            }
            else
            {
                Show();
                ShowInspector();
                // Stats refresh only on opening, after ShowInspector, and not when tabs change.
                propertiesInspectorUI.UpdateInspector(owner);
            }
            // isShow changes at once, before the slide ends, so the owner gets the target state.
            owner.IsShowProperties = isShow;
        }

        private void Show()
        {
            isShow = true;
            isShowAnim = true;
            move_speed = -speed;
        }
        private void Hide()
        {
            isShow = false;
            isShowAnim = true;
            move_speed =speed;
        }

        void ShowAnim()
        {
            Vector2 newPos = rectTransform.anchoredPosition;
            newPos.y += move_speed * Time.deltaTime;
            // Snaps to the end position once it is passed, so no overshoot is left, and clearing
            // the flag stops further steps.
            if (isShow && newPos.y <= show_end_pos)
            {
                newPos.y = show_end_pos;
                isShowAnim = false;
            }
            else if(!isShow && newPos.y >= hide_end_pos)
            {
                newPos.y = hide_end_pos;
                isShowAnim = false;
            }
            rectTransform.anchoredPosition = newPos;
        }

        public void ResetItemInspector()
        {
            itemInspectorUI.ResetItemList();
        }
    }
} 
