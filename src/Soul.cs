/*
 * Soul pickup that, when collected, adds its value to the bag of every hero that has one, not just
 * to the collector's.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    public class Soul : Item
    {
        public int value;

        protected override void Start()
        {
            base.Start();
        }

        public override bool PickUpOnLocal(NetworkInstanceId player_id)
        {
            for(int i = 0; i < ddSystem.heros.Count; i++)
            {
                BagSystem bag = ddSystem.bagMgr.GetBagSystem(ddSystem.heros[i].name);
                if (bag != null)
                {
                    bag.AddSoul(value);
                }
            }
            NetworkIdentity playerIdentity = ClientScene.objects[player_id];
            if (playerIdentity != null)
            {
                // Only the collecting player's own client records the Soul_Reaper achievement,
                // adding 1 per soul.
                if (playerIdentity.isLocalPlayer)
                {
                    ddSystem.achievementMgr.SaveAchievementDataInPrefs(AchievementType.Soul_Reaper, 1);
                }
            }
            return true;
        }
    }



}
