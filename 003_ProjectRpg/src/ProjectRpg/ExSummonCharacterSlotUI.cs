/*
 * Fills one bonus-hero slot from either a character table row or a server character record,
 * showing the character and setting a hover tooltip when data exists, clearing the tooltip when it
 * does not.
 */
using UnityEngine;

using Protocol;

namespace ProjectRpg
{
    /// <summary>
    /// 추가 증정 영웅 슬롯 UI
    /// </summary>
    public class ExSummonCharacterSlotUI : CharacterBaseSlotUI
    {
        /// <summary>
        /// SetupUI
        /// </summary>
        public void Setup(CharacterData characterData)
        {
            SetCharacterInfo(characterData);

            // A null character still goes through SetCharacterInfo first, so the slot is emptied
            // visually before the tooltip is removed.
            if (null == characterData)
            {
                TooltipUtil.ClearTooltip(this.gameObject);
            }
            else
            {
                TooltipUtil.SetTooltip(this.gameObject, characterData);
            }
        }

        public void Setup(PkCharacterInfo pkCharacterInfo)
        {
            var charData = Singleton<GameData>.Instance.GetCharacterData((ChrID)pkCharacterInfo.CharacterId);
            // The server record only carries an id, so the table row is looked up here, and rank,
            // level and strengthen level come from the record itself.
            SetCharacterInfo(charData, pkCharacterInfo.Rank, pkCharacterInfo.Lv, pkCharacterInfo.StrengthenLv, GameData.IsAwaken(charData), false);

            if (charData == null)
            {
                TooltipUtil.ClearTooltip(this.gameObject);
            }
            else
            {
                TooltipUtil.SetTooltip(this.gameObject, charData, pkCharacterInfo.Rank, pkCharacterInfo.Lv, pkCharacterInfo.StrengthenLv, GameData.IsAwaken(charData));
            }
        }
    }
}
