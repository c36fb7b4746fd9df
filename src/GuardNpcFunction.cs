/*
 * Runs a guard NPC that, at the end of a hero's first meeting, raises that hero's HP to half of
 * max if it is lower. It also asks for supplies to be dropped at the guard and records the hero in
 * talk_hero_list. While fewer heroes have been recorded than GameSettingMgr.singleton.type_list
 * has entries, the first meeting is reset so the next hero gets it too. Heroes already recorded,
 * and every hero once the meeting is closed, get the NPC's plain talk. Supplies are requested with
 * a SetPrepare message, and GetPrepareData drops supply_num items when it runs on the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Solvenex
{
    public class GuardNpcFunction : SpecialNpcFunction
    {
        /// <summary>
        /// 与NPC交互的英雄列表。
        /// </summary>
        List<Hero> talk_hero_list;

        /// <summary>
        /// Number of GetSupply calls per drop request; 0 drops nothing.
        /// </summary>
        public int supply_num = 5;

        public override void Start()
        {
            base.Start();
            talk_hero_list = new List<Hero>();
        }

        protected override void EndFirstMeeting()
        {
            base.EndFirstMeeting();
            // HP floor is half of max, truncated to an int. Example: maxHp 75 gives 37, so a hero
            // at 20 HP is raised by 17, while a hero at 50 HP is left unchanged.
            int hp1 = (int)(0.5f * focus_hero.propertiesInspector.maxHp);
            int hp2 = focus_hero.propertiesInspector.CurrentHp;
            if (hp1 > hp2)
            {
                int value = hp1 - hp2;
                focus_hero.propertiesInspector.CurrentHp += value;
            }

            BornPotion();
            talk_hero_list.Add(focus_hero);
            // Example with two type_list entries: the first hero makes the count 1, which is less
            // than 2, so the meeting is reset. The second hero makes the count 2, and m_isMeet is
            // left as the base set it.
            if(talk_hero_list.Count < GameSettingMgr.singleton.type_list.Count){
                m_isMeet = false;
                ResetFirstMeet();
            }
        }

        /// <summary>
        /// Sends this NPC's netId with empty data as a SetPrepare message through the client.
        /// </summary>
        void BornPotion()
        {
            string data = string.Empty;
            SetPrepareMessage msg = new SetPrepareMessage(netId, data);
            NetworkManager.singleton.client.Send((short)MyNetworkMessage.Type.SetPrepare, msg);
        }

        /// <summary>
        /// Only the server spawns the drops, each placed at the guard's position.
        /// </summary>
        public void GetPrepareData(SetPrepareMessage data)
        {
            if (isServer)
            {
                for (int i=0;i<supply_num;i++)
                    ddSystem.itemDropSys.supply_dropSys.GetSupply(transform.position);
            }
        }

        #region 对话相关

        public override bool Talking(bool isNeedTurn = false)
        {
            if (focus_hero == null && focus_hero_netId != NetworkInstanceId.Invalid)
            {
                focus_hero = ClientScene.objects[focus_hero_netId].GetComponent<Hero>();
            }
            // A hero not yet recorded gets the base first-meeting talk while the meeting is open.
            // Everyone else falls through to the plain talk with animation and hidden tips.
            if (!m_isMeet && !talk_hero_list.Contains(focus_hero))
            {
                return base.Talking(isNeedTurn);
            }

            npc.Talking(isNeedTurn);
            npcAnim.talking();
            HideTips();

            return true;
        }

        #endregion

        #region UNet Version
        void UNetVersion()
        { }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool wroteSyncVarDirtyBits = false;

            bool _wroteSyncVarDirtyBits = base.OnSerialize(writer, forceAll);

            return wroteSyncVarDirtyBits || _wroteSyncVarDirtyBits;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);

        }
        #endregion
    }
}
