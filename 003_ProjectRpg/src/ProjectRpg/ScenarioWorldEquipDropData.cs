namespace ProjectRpg
{
	/// <summary>
	/// One piece of equipment a world drops, with the rank and rarity it drops at.
	/// </summary>
	public class ScenarioWorldEquipDropData
	{
		public EquipmentID EquipmentID;
		public int Rank;
		public RarityType Rarity;
	}
}
