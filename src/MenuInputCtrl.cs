/*
 * Once the InputController is ready, rebinds every selected controller to the menu key table,
 * deciding whether the keyboard is merged by how many controllers there are.
 */
using InControl;
using UnityEngine;

namespace Solvenex
{
    public class MenuInputCtrl : MonoBehaviour
    {
        private bool isInit;
        private DDSystem ddSystem;
        void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
        }

        void Update()
        {
            // Waits until input_map exists, which InputController's Start creates, because Start
            // order between objects is not fixed; after that the rebind runs only once.
            if (!isInit && (ddSystem.inputCtrl.input_map != null))
            {                
                isInit = true;
                var type_list = GameSettingMgr.singleton.type_list;
                ddSystem.inputCtrl.ClearBind();
                if (type_list.Count > 0)
                {
                    for (int i = 0; i < type_list.Count; i++)
                    {
                        // With several controllers the keyboard keeps its own block instead of
                        // being merged into each gamepad's actions.
                        if (type_list.Count > 1)
                        {   //在菜单一人情况下不允许用键盘
                            ddSystem.inputCtrl.SetMenuButtomSetting(type_list[i], false);
                        }
                        else
                        {   //只用了一个控制器(可以用键盘或手柄)都可以
                            ddSystem.inputCtrl.SetMenuButtomSetting(type_list[i], true);
                        }                        
                    }
                }
                else
                {
                    // No controllers selected yet, so Controller_1 is bound with the keyboard
                    // merged in.
                    ddSystem.inputCtrl.SetMenuButtomSetting(ControllerType.Controller_1, true);
                }
            }
        }
    }
}
