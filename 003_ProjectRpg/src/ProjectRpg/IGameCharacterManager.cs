using Protocol;
using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>
    /// Read access to the player's owned characters and decks.
    /// </summary>
    public interface IGameCharacterManager
    {
        bool IsMaxInventorySlotCount { get; }

        int UnlockInventorySlotCount { get; }

        /// <summary>
        /// Character identifiers are 64-bit unique ids, unlike the int handles used in battle.
        /// </summary>
        long RepresentativeCharacterUID { get; }

        /// <summary>
        /// 길드 대표 캐릭터 고유번호
        /// </summary>
        long GuildRepresentativeCharacterUID { get; }

        int InventoryCharacterCount { get; }

        GameCharacterInfo GetCharacterInfo(long uid);

        IEnumerable<GameCharacterInfo> GetInventoryCharacterInfos();
        IEnumerable<GameCharacterInfo> GetInventorySortedCharacterInfos();

        /// <summary>
        /// 방어덱에 해당 캐릭터 존재 유무 : 배틀 스테이지
        /// </summary>
        bool IsExistInDefenceDeck(long uid);

        /// <summary>
        /// 전투덱에 해당 캐릭터 존재 유무 : 마이 캐릭터 보드
        /// </summary>
        bool IsExistInBattleDeck(long uId);

        CharacterDeckInfo GetDeckInfo(DeckType type);

        bool ContainInventory(long uid);

        /// <summary>
        /// 판매 가능한 캐릭터인지
        /// </summary>
        bool CanSell(GameCharacterInfo targetInfo);

        /// <summary>
        /// 강화 재료로 사용 가능한지 
        /// </summary>
        bool IsGrowthTarget(long uid);

        /// <summary>
        /// 강화 재료인지
        /// </summary>
        bool IsGrowthVictim(long uid);

        /// <summary>
        /// Characters stay marked new until cleared one by one or all at once.
        /// </summary>
        bool IsNewCharacter(long uid);

        void ClearNewCharacterCheckSet();
        void ClearNewCharacterCheck(long characterUid);
    }
}
