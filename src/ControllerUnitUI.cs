/*
 * Drives one controller-selection slot: Left and Right step current_index through five positions,
 * and ChangeController redraws the localized label for the current position. SelectedController
 * stores how many controllers are available. Positions at or past that count are drawn grey with
 * no name. HandleInput returns the new index so the caller can record the choice.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Solvenex;

namespace Solvenex
{
    public class ControllerUnitUI : MonoBehaviour
    {
        public List<DictionaryOfGameLanguageAndString> controller_name_list;
        private int max_controller_count;
        public Text controller_text;
        [System.NonSerialized]
        public int current_index;

        public Text controller_name_text;

        public int HandleInput(InputController.KeyType input)
        {
            switch (input)
            {
                case InputController.KeyType.Left:
                    // Left from 0 wraps to 4 and Right from 4 wraps to 0 through the modulo, so
                    // the index stays in 0..4 and controller_name_list needs at least five
                    // entries.
                    if(current_index == 0)
                    {
                        current_index = 4;
                    }
                    else
                    {
                        current_index--;
                    }
                    ChangeController();
                    break;
                case InputController.KeyType.Right:
                    current_index = (current_index + 1) % 5;
                    ChangeController();
                    break;
            }
            return current_index;
        }

        public void SelectedController(int max_controller_count)
        {
            this.max_controller_count = max_controller_count;
            ChangeController();
        }

        public void ChangeController()
        {
            // Until SelectedController runs, max_controller_count is 0 and every position is
            // greyed. With a count of 3, positions 3 and 4 are grey and position 2 shows
            // GetJoystickNames()[1], since position k maps to joystick k - 1.
            if(current_index >= max_controller_count)
            {
                controller_text.color = new Color(0.37f, 0.37f, 0.37f, 1);
                controller_name_text.text = string.Empty;
            }
            else
            {
                controller_text.color = Color.white;
                if(current_index > 0 && max_controller_count > 1)
                {
                    controller_name_text.text = Input.GetJoystickNames()[current_index - 1];
                }
            }
            controller_text.text = controller_name_list[current_index][GameSettingMgr.singleton.language];
        }
    }
}
