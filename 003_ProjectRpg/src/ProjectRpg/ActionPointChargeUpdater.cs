/*
 * Timer that recharges action points. Its cap follows the player's level, and its interval comes
 * from a GameData constant shortened by the town hall's speed bonus.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class ActionPointChargeUpdater : BasePointChargeUpdater
    {
        public void OnChangeLevel(int level)
        {
            RefreshMaxCount();
            RefreshState();
        }

        protected override void RefreshMaxCount()
        {
            m_maxFreePoint = PlayerInfo.Instance.GetMaxActionPoint();
        }

        protected override int GetFreePointChargingTimeBySecond()
        {
            float chargingTimeSecond = GameData.Instance.GetConstantValue(FloatConstantID.ActionPointChargeTime) * 60.0f;

            // Example: a 5-minute constant is 300 s, and an ApCreationSpdAdd of 20 gives a factor
            // of 0.8. The result is 240 s, and CeilToInt rounds any fraction up.
            float addGameEffectValue = 1.0f - VillageInfoManager.Instance.TownHallInfo.ApCreationSpdAdd / 100.0f;
            int fianlChargingTimeSecond = Mathf.CeilToInt(chargingTimeSecond * addGameEffectValue);

            return fianlChargingTimeSecond;
        }
    }
}
