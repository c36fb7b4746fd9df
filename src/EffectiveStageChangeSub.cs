/*
 * Shared subject for the EffectiveStageChange event, which carries no payload.
 */
using UnityEngine;

namespace Solvenex
{
    public class EffectiveStageChangeSub : Subject
    {

        /////////////单例
        private EffectiveStageChangeSub() { } 

        private static EffectiveStageChangeSub effectiveStageChangeSub;

        /// <summary>
        /// The static field is filled on the first call, so every caller shares one observer list.
        /// </summary>
        public static EffectiveStageChangeSub GetInstance()
        {
            if (effectiveStageChangeSub == null)
            {
                effectiveStageChangeSub = new EffectiveStageChangeSub();
            }
            return effectiveStageChangeSub;
        }


        /// <summary>
        /// 有效节点改变
        /// </summary>
        public void NewEffetiveStage() 
        {
            ObEvent event_ = new ObEvent();
            // Observers get only the event type; they must read the new stage state from
            // elsewhere.
            event_.obj = null;
            event_.type = ObEventType.EffectiveStageChange;
            notify(event_);
        }
    }
}
