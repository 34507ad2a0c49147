namespace ProjectRpg
{
    /// <summary>
    /// One piece of equipment a world drops, at the rank and rarity it drops with.
    /// </summary>
    public class ScenarioWorldEquipDropData
    {
        public ScenarioWorldEquipDropData(EquipmentID equipmentID, int rank, RarityType rarity)
        {
            EquipmentID = equipmentID;
            Rank = rank;
            Rarity = rarity;
        }

        public EquipmentID EquipmentID { get; private set; }
        public int Rank { get; private set; }
        public RarityType Rarity { get; private set; }
    }
}
