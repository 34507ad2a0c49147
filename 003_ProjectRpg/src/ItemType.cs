/// <summary>
/// Item kinds in two numeric bands, with None as 0: 1 to 11 hold amounts such as Gold, Exp and
/// tickets, and 100 to 108 hold characters, equipment, stones and similar items.
/// </summary>
public enum ItemType
{
	None				= 0,

	Gold				= 1,
	ActionPoint			= 2,
	Cash				= 3,
	Exp					= 4,
	FriendshipPoint		= 5,
	HonorPoint			= 6,
	ArenaTicket			= 7,
	AcademySp			= 8,
	SecretDungeonOpenTicket = 9,
	GuildShopPoint		= 10,
	SeasonEventGoods	= 11,

	Character			= 100,
	Equipment			= 101,
	AwakenMaterial		= 102,
	MoonStone			= 103,
	Piece				= 104,
	RemodelStone		= 105,
	BuffItem			= 106,
	ShopChoiceEquipment	= 107,
	GenerateEquipment	= 108,
}
