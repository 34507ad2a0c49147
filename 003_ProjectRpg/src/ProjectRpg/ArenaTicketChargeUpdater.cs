/*
 * Arena-ticket recharge timer. Its cap is set from outside, and its interval is a GameData minute
 * constant converted to seconds.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class ArenaTicketChargeUpdater : BasePointChargeUpdater
    {
        public void SetMaxArenaTicket(int maxArenaTicket)
        {
            m_maxFreePoint = maxArenaTicket;
        }

        protected override int GetFreePointChargingTimeBySecond()
        {
            return (int)GameData.Instance.GetConstantValue(FloatConstantID.ArenaTicketChargeTime) * 60; //Min -> Sec
        }
    }
}
