/// <summary>
/// The server sends the grade as an int, cast to this enum; 0 means no grade. ArenaGrade01 is the
/// first grade, which has no lower grade to rank up from.
/// </summary>
public enum ArenaGradeID
{
    None = 0,
    ArenaGrade01 = 1,
    ArenaGrade02 = 2,
    ArenaGrade03 = 3,
    ArenaGrade04 = 4,
    ArenaGrade05 = 5,
    ArenaGrade06 = 6,
    ArenaGrade07 = 7,
    ArenaGrade08 = 8,
    ArenaGrade09 = 9,
    ArenaGrade10 = 10,
    ArenaGrade11 = 11,
    ArenaGrade12 = 12,
}
