/*
 * Helps the owner with potions: on pickup the local player's potions are all identified, and while
 * the item is held an effect appears over the owner whenever the focused ground item is a potion.
 * Update compares the focused item with the previous frame's, so the appear and disappear
 * animations play only when focus changes. isAppear records which state the effect is in. The
 * effect object is created the first time a potion is focused and is reused after that.
 */
using UnityEngine;
using UnityEngine.Networking;
using Solvenex;

namespace Solvenex
{
    //炼金 - 魔力感知
    public class PotionProbe : PropTreasure {
        public GameObject potionProbe_effect_prefab;
        /// <summary>
        /// Focus from the previous frame; only a change of focus triggers the potion check.
        /// </summary>
        private Item lastFrame_focusItem;

        private Animator potionProbe_effect_anim = null;
        /// <summary>
        /// True while the effect is showing, so appear and disappear are never replayed.
        /// </summary>
        private bool isAppear = false;

        protected override void PickUp()
        {
            base.PickUp();
            // Identification runs only on the owner's own client.
            if (props.owner.isLocalPlayer) ddSystem.potionMgr.IdentifyAllPotion();
        }

        void Update()
        {
            if (!props.isPickup) return;

            if (props.owner == null) return;

            if (props.owner.FocusItemOnGround == null)
            {
                // Clearing the remembered item makes focusing the same potion again count as a
                // change.
                lastFrame_focusItem = null;
                if (isAppear)
                {
                    isAppear = false;
                    if (potionProbe_effect_anim != null) potionProbe_effect_anim.Play("disappear");
                }
                
                return;
            }

            if (props.owner.FocusItemOnGround != lastFrame_focusItem)
            {
                if (props.owner.FocusItemOnGround.GetComponent<Potion>() != null)
                {
                    if (!isAppear)
                    {
                        if (potionProbe_effect_anim != null)
                        {
                            isAppear = true;
                            potionProbe_effect_anim.Play("appear");
                            // The scale is reset to the prefab's each time the effect reappears.
                            potionProbe_effect_anim.transform.localScale = potionProbe_effect_prefab.transform.localScale;
                        }
                        else
                        {
                            // First potion focus: the effect is created under the owner's noumenon
                            // child, and no appear animation is played explicitly on this path.
                            GameObject o = Instantiate(potionProbe_effect_prefab);
                            o.transform.parent = props.owner.transform.FindChild("noumenon");
                            o.transform.localPosition = new Vector3(-0.3f, 1.1f, -0.2f);
                            o.transform.localScale = potionProbe_effect_prefab.transform.localScale;
                            potionProbe_effect_anim = o.GetComponent<Animator>();
                            isAppear = true;
                        }
                        
                    }                   
                }
                else
                {
                    // Focusing a non-potion hides the effect if it is showing.
                    if (isAppear && potionProbe_effect_anim != null)
                    {
                        potionProbe_effect_anim.Play("disappear");
                        isAppear = false;
                    }                  
                }
            }

            lastFrame_focusItem = props.owner.FocusItemOnGround;
        }


        #region UNET
        // ----- SyncVar -----

        void UNetVersion()
        {
        }

        // ----- SyncList -----

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool dirty = false;

            return dirty | base.OnSerialize(writer, forceAll);
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
