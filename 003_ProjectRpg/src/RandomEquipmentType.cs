/// <summary>
/// Names two random equipment kinds as 1 and 2, with None as the zero default.
/// </summary>
public enum RandomEquipmentType
{
	None = 0,
	
    StarEquipment56 = 1,
    StarEquipment6 = 2,
}
