/// <summary>
/// Holds only None, value 0; no other grade is declared.
/// </summary>
public enum ArenaGrade3ID
{
    None = 0,
}
