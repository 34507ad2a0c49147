/// <summary>
/// Holds only None, value 0; no other grade is declared.
/// </summary>
public enum ArenaGrade2ID
{
    None = 0,
}
