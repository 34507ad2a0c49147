/// <summary>
/// Encodes each entry as a four-digit number. The thousands digit is the rarity, matching
/// RarityType (Normal 1 up to Legend 5), the hundreds digit is the R number 1–6, and the units
/// digit is the C number 0–3. For example, HeroR03C02 is 4×1000 + 3×100 + 2 = 4302. Integer
/// division reads the parts back: 4302 / 1000 = 4, (4302 / 100) % 10 = 3, and 4302 % 10 = 2.
/// </summary>
public enum RemodelID
{
    None = 0,

    /// <summary>
    /// Each R row holds four C variants, C00–C03. New entries must keep this digit layout, because
    /// a C value of 10 or more would spill into the hundreds digit.
    /// </summary>
    NormalR01C00 = 1100,
    NormalR01C01 = 1101,
    NormalR01C02 = 1102,
    NormalR01C03 = 1103,
    
    NormalR02C00 = 1200,
    NormalR02C01 = 1201,
    NormalR02C02 = 1202,
    NormalR02C03 = 1203,
    
    NormalR03C00 = 1300,
    NormalR03C01 = 1301,
    NormalR03C02 = 1302,
    NormalR03C03 = 1303,
    
    NormalR04C00 = 1400,
    NormalR04C01 = 1401,
    NormalR04C02 = 1402,
    NormalR04C03 = 1403,
    
    NormalR05C00 = 1500,
    NormalR05C01 = 1501,
    NormalR05C02 = 1502,
    NormalR05C03 = 1503,
    
    NormalR06C00 = 1600,
    NormalR06C01 = 1601,
    NormalR06C02 = 1602,
    NormalR06C03 = 1603,

    MagicR01C00 = 2100,
    MagicR01C01 = 2101,
    MagicR01C02 = 2102,
    MagicR01C03 = 2103,
    
    MagicR02C00 = 2200,
    MagicR02C01 = 2201,
    MagicR02C02 = 2202,
    MagicR02C03 = 2203,
    
    MagicR03C00 = 2300,
    MagicR03C01 = 2301,
    MagicR03C02 = 2302,
    MagicR03C03 = 2303,
    
    MagicR04C00 = 2400,
    MagicR04C01 = 2401,
    MagicR04C02 = 2402,
    MagicR04C03 = 2403,
    
    MagicR05C00 = 2500,
    MagicR05C01 = 2501,
    MagicR05C02 = 2502,
    MagicR05C03 = 2503,
    
    MagicR06C00 = 2600,
    MagicR06C01 = 2601,
    MagicR06C02 = 2602,
    MagicR06C03 = 2603,

    RareR01C00 = 3100,
    RareR01C01 = 3101,
    RareR01C02 = 3102,
    RareR01C03 = 3103,
    
    RareR02C00 = 3200,
    RareR02C01 = 3201,
    RareR02C02 = 3202,
    RareR02C03 = 3203,
    
    RareR03C00 = 3300,
    RareR03C01 = 3301,
    RareR03C02 = 3302,
    RareR03C03 = 3303,
    
    RareR04C00 = 3400,
    RareR04C01 = 3401,
    RareR04C02 = 3402,
    RareR04C03 = 3403,
    
    RareR05C00 = 3500,
    RareR05C01 = 3501,
    RareR05C02 = 3502,
    RareR05C03 = 3503,
    
    RareR06C00 = 3600,
    RareR06C01 = 3601,
    RareR06C02 = 3602,
    RareR06C03 = 3603,

    HeroR01C00 = 4100,
    HeroR01C01 = 4101,
    HeroR01C02 = 4102,
    HeroR01C03 = 4103,
    
    HeroR02C00 = 4200,
    HeroR02C01 = 4201,
    HeroR02C02 = 4202,
    HeroR02C03 = 4203,
    
    HeroR03C00 = 4300,
    HeroR03C01 = 4301,
    HeroR03C02 = 4302,
    HeroR03C03 = 4303,
    
    HeroR04C00 = 4400,
    HeroR04C01 = 4401,
    HeroR04C02 = 4402,
    HeroR04C03 = 4403,
    
    HeroR05C00 = 4500,
    HeroR05C01 = 4501,
    HeroR05C02 = 4502,
    HeroR05C03 = 4503,
    
    HeroR06C00 = 4600,
    HeroR06C01 = 4601,
    HeroR06C02 = 4602,
    HeroR06C03 = 4603,

    /// <summary>
    /// Legend rows use thousands digit 5, the highest rarity band, so their values run 5100 to
    /// 5603.
    /// </summary>
    LegendR01C00 = 5100,
    LegendR01C01 = 5101,
    LegendR01C02 = 5102,
    LegendR01C03 = 5103,
    
    LegendR02C00 = 5200,
    LegendR02C01 = 5201,
    LegendR02C02 = 5202,
    LegendR02C03 = 5203,
    
    LegendR03C00 = 5300,
    LegendR03C01 = 5301,
    LegendR03C02 = 5302,
    LegendR03C03 = 5303,
    
    LegendR04C00 = 5400,
    LegendR04C01 = 5401,
    LegendR04C02 = 5402,
    LegendR04C03 = 5403,
    
    LegendR05C00 = 5500,
    LegendR05C01 = 5501,
    LegendR05C02 = 5502,
    LegendR05C03 = 5503,
    
    LegendR06C00 = 5600,
    LegendR06C01 = 5601,
    LegendR06C02 = 5602,
    LegendR06C03 = 5603,
}
