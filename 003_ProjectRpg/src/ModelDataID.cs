/// <summary>
/// Model IDs: None is 0 and the five models are numbered 1 to 5.
/// </summary>
public enum ModelDataID
{
    None = 0,
    ModelKnight = 1,
    ModelMage = 2,
    ModelSlime = 3,
    ModelSlimeBoss = 4,
    ModelKnightAwk = 5,
}
