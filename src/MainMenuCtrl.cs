/*
 * Enables this scene's network manager and InControl objects only if no object named
 * NetworkManager or InControl is found, so an existing one is not duplicated.
 */
using UnityEngine;

namespace Solvenex
{
    public class MainMenuCtrl : MonoBehaviour
    {
        public GameObject networkManagerObj;
        public GameObject inControlObj;
        void Start()
        {
            GameObject networkManger = GameObject.Find("NetworkManager");
            if (networkManger == null)
            {
                networkManagerObj.SetActive(true);
            }
            GameObject inControl = GameObject.Find("InControl");
            if (inControl == null)
            {
                inControlObj.SetActive(true);
            }
        }

    }
}
