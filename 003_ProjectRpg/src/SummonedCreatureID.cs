/// <summary>
/// The five summonable creatures, valued 1 to 5. None is 0.
/// </summary>
public enum SummonedCreatureID
{
	None = 0,
	MountainSpirits = 1,
	Kerberos = 2,
	Bahamut = 3,
	Leviathan = 4,
	Zephyros = 5,
}
