/*
 * Fills one enemy icon of a world map drop list from a dungeon reward character: icon, elemental
 * frame, rank badge and tooltip.
 */
using UnityEngine;
using TouchScript.Gestures;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
    public class WorldMapDropInfoEnemySlot : BaseUI
    {
        [SerializeField]
        RawImage m_characterIcon;

        [SerializeField]
        Image m_frameImage;

        [SerializeField]
        RankIconUI m_rankIconUI;

        public void SetCharacter(DungeonRewardCharacter rewardCharacter)
        {
            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(rewardCharacter.ID);
            // Without character data the error is logged and the slot is not activated.
            if (characterData == null)
            {
                DalnoTix.LogError("not found character Data : " + rewardCharacter.ID, true);
                return;
            }

            m_characterIcon.texture = GameData.GetCharacterIcon(characterData);
            m_frameImage.sprite = GameData.GetElementType(characterData).GetCharacterSlotElementalFrame();
            // A rank above 0 is used as given; otherwise the character's birth rank is used, so
            // Rank 0 with BirthRank 3 shows 3.
            var rank = rewardCharacter.Rank > 0 ? rewardCharacter.Rank : characterData.BirthRank;
            m_rankIconUI.RefreshCharRank(GameData.IsAwaken(characterData), rank);

            SetActive(true);

            TooltipUtil.SetTooltip(gameObject, characterData, rank, 0, 0, GameData.IsAwaken(characterData), null);
        }
    }
}
