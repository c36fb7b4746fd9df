/*
 * Talent that unlocks services at one of three NPCs, chosen by type and found by scene object
 * name. The parameterless TakeEffect writes level-based values onto the NPC's function component
 * for layers 1 to 3. The hero overload acts only for potions, registering potions for that hero
 * with the alchemist. Intro formats the next and current level.
 */
using UnityEngine;
namespace Solvenex {
    public class NPCUnLockGenius : Genius {
        /// <summary>
        /// Selects which NPC is found by name and configured.
        /// </summary>
        public NPCType type;
        /// <summary>
        /// Selects which field is written and how the level maps to it.
        /// </summary>
        public GeniusLayer layer;
        public override void TakeEffect () {
            base.TakeEffect ();
            // If the named NPC is not in the scene, the method returns without effect.
            switch (type) {
            case NPCType.Weapon: {
                    GameObject npc = GameObject.Find ("npc_weaponKeeper");
                    if (npc == null) {
                        return;
                    }
                    WeaponNpcFunction function = npc.GetComponent<WeaponNpcFunction> ();
                    // Layer_1 at level 2 writes 2, and Layer_2 at level 2 writes 3. Layers 2 and 3
                    // write nothing at level 0, so an unlearned upper layer leaves the value as it
                    // was.
                    if (layer == GeniusLayer.Layer_1) {
                        function.Networkm_showPedestal_num = level;
                    } else if (layer == GeniusLayer.Layer_2) {
                        if (level > 0) {
                            function.Networkm_showPedestal_num = level + 1;
                        }
                    } else if (layer == GeniusLayer.Layer_3) {
                        if (level > 0) {
                            function.NetworkisCanDropLevel2 = true;
                        }
                    }
                    break;
                }
            case NPCType.Treature: {
                    GameObject npc = GameObject.Find ("npc_itemsKeeper");
                    if (npc == null) {
                        return;
                    }
                    ItemsNpcFunction function = npc.GetComponent<ItemsNpcFunction> ();
                    if (layer == GeniusLayer.Layer_1) {
                        function.Networkm_showChest_num = level;
                    } else if (layer == GeniusLayer.Layer_2) {
                        if (level > 0) {
                            function.Networkm_showChest_num = level + 1;
                        }
                    }
                    break;
                }
            case NPCType.Potion: {
                    GameObject npc = GameObject.Find ("npc_alchemist");
                    if (npc == null) {
                        return;
                    }
                    AlchemistNpcFunction function = npc.GetComponent<AlchemistNpcFunction> ();
                    if (layer == GeniusLayer.Layer_1) {
                        // The alchemist's Networkm_isShow receives the level itself, so level 0
                        // writes 0.
                        function.Networkm_isShow = level;
                    }
                    break;
                }
            }
        }
        public override string Intro {
            get {
                // {0} is the next level and {1} the current; at max the second text line is
                // dropped.
                string result = string.Format (base.Intro, (this.level + 1), level);
                if (level >= max_level) {
                    string[] res = result.Split('\n');
                    result = string.Empty;
                    for (int i = 0; i < res.Length; i++) {
                        if (i == 1) {
                            continue;
                        }
                        result += res[i] + "\n";
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Layer_1 adds one potion even at level 0, Layer_2 adds level + 1 once learned, and
        /// Layer_3 adds one with the last argument true; other NPC types do nothing here.
        /// </summary>
        public override void TakeEffect (Hero h) {
            base.TakeEffect(h);
            switch (type) {
            case NPCType.Potion: {
                    GameObject npc = GameObject.Find ("npc_alchemist");
                    if (npc == null) {
                        return;
                    }
                    AlchemistNpcFunction function = npc.GetComponent<AlchemistNpcFunction> ();
                    if (this.layer == GeniusLayer.Layer_1) {
                        function.AddGivePotion(h, 1, false);
                    } else if (layer == GeniusLayer.Layer_2) {
                        if (level > 0) {
                            function.AddGivePotion(h, this.level + 1, false);
                        }
                    } else if (layer == GeniusLayer.Layer_3) {
                        if (level > 0) {
                            function.AddGivePotion(h, 1, true);
                        }
                    }
                    break;
                }
            default: 
                break;
            }
        }
        
    }
}
