using UnityEngine;

namespace Solvenex
{
    /// <summary>
    /// 这是角色的动画信息，根据角色的不同类型，挂上这个信息相应的动画信息
    /// </summary>
    public class CategoryInfo : MonoBehaviour
    {
        //这是动画的替换控制器
        public AnimatorOverrideController ovrdCtrl;

        // Use this for initialization
        void Start()
        {

        }
    }
}
