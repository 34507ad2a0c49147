/// <summary>
/// The server sends the grade as an int, cast to this enum; 0 means no grade. ArenaGrade01 is the
/// first grade, which has no lower grade to rank up from.
/// </summary>
public enum ArenaGradeID
{
    None = 0,
    ArenaGrade01 = 1,
}
