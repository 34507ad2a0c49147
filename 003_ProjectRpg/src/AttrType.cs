/// <summary>
/// Values 0 to 23 come in fours per star in the order Def, Hp, Sup, Atk, so Star3Sup is (3-1)*4+2 =
/// 10; enemy entries follow Enemy at 120 in the same order, so EnemyStar2Atk is 121+4+3 = 128; no
/// member is None, so the default is Star1Def.
/// </summary>
public enum AttrType
{
    Star1Def = 0,
    Star1Hp = 1,
    Star1Sup = 2,
    Star1Atk = 3,
    Star2Def = 4,
    Star2Hp = 5,
    Star2Sup = 6,
    Star2Atk = 7,
    Star3Def = 8,
    Star3Hp = 9,
    Star3Sup = 10,
    Star3Atk = 11,
    Star4Def = 12,
    Star4Hp = 13,
    Star4Sup = 14,
    Star4Atk = 15,
    Star5Def = 16,
    Star5Hp = 17,
    Star5Sup = 18,
    Star5Atk = 19,
    Star6Def = 20,
    Star6Hp = 21,
    Star6Sup = 22,
    Star6Atk = 23,
    Enemy = 120,
    EnemyStar1Def = 121,
    EnemyStar1Hp = 122,
    EnemyStar1Sup = 123,
    EnemyStar1Atk = 124,
    EnemyStar2Def = 125,
    EnemyStar2Hp = 126,
    EnemyStar2Sup = 127,
    EnemyStar2Atk = 128,
    EnemyStar3Def = 129,
    EnemyStar3Hp = 130,
    EnemyStar3Sup = 131,
    EnemyStar3Atk = 132,
}
