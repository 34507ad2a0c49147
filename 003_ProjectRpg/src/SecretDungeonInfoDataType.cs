/// <summary>
/// Names secret dungeon pieces so that PieceN equals N for 1–25. Casting a piece number such as 7
/// gives Piece7 directly.
/// </summary>
public enum SecretDungeonInfoDataType
{
    None = 0,
    
    Piece1 = 1,
    Piece2 = 2,
    Piece3 = 3,
    Piece4 = 4,
    Piece5 = 5,
    Piece6 = 6,
    Piece7 = 7,
    Piece8 = 8,
    Piece9 = 9,
    Piece10 = 10,
    Piece11 = 11,
    Piece12 = 12,
    Piece13 = 13,
    Piece14 = 14,
    Piece15 = 15,
    Piece16 = 16,
    Piece17 = 17,
    Piece18 = 18,
    Piece19 = 19,
    Piece20 = 20,
    Piece21 = 21,
    Piece22 = 22,
    Piece23 = 23,
    Piece24 = 24,
    Piece25 = 25,
}
