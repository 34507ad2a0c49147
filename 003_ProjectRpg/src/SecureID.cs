/// <summary>
/// Indexes secured values with None at -1, so default(SecureID) is GameData rather than None.
/// </summary>
public enum SecureID
{
    None = -1,

    GameData = 0,

    /// <summary>
    /// Members after GameData take implicit values counting up from 1 and end at VisitPlayerUid =
    /// 35. Inserting a member mid-list shifts every later value.
    /// </summary>
    PlayerInfoLevel,
    PlayerInfoExp,
    PlayerInfoGold,
    PlayerInfoCash,
    PlayerInfoActionPoint,
    PlayerInfoFriendshipPoint,
    PlayerInfoHonorPoint,
    PlayerInfoGuildShopPoint,
    PlayerInfoArenaScore,
    PlayerInfoArenaRanking,
    PlayerInfoArenaTicket,
    PlayerInfoUserClass,
    PlayerInfoAttendanceDay,
    PlayerInfoAcademySp,

    CharacterManagerUnlockCharacterSlotCount,
    CharacterManagerRepresentativeCharacterUID,
    CharacterManagerGuildRepresentativeCharacterUID,
    CharacterManagerUnlockCharacterStorageSlotCount,

    CharacterInfoID,
    CharacterInfoLevel,
    CharacterInfoExp,
    CharacterInfoRank,
    CharacterInfoStrengthenLevel,

    CharacterSkillInfoID,
    CharacterSkillInfoLevel,

    ItemInfoType,
    ItemInfoID,
    ItemInfoAmount,    

    EquipmentInfoID,
    EquipmentInfoStrengthenLevel,

	SummonedCreatureID,
	SummonedCreatureInfoLevel,
	SummonedCreatureInfoExp,
	SummonedCreatureInfoEvolutionLevel,

	VisitPlayerUid,
}
