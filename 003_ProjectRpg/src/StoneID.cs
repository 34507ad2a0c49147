/// <summary>
/// Stones take implicit values from None at 0, so stone n of the five six-stone tiers is 6 × tier +
/// n (MagicStone1 is 7, LegendStone6 is 30), SpecialStone1–3 take 31–33, and inserting a member
/// shifts every later value.
/// </summary>
public enum StoneID
{
    None,
    NormalStone1,
    NormalStone2,
    NormalStone3,
    NormalStone4,
    NormalStone5,
    NormalStone6,
    MagicStone1,
    MagicStone2,
    MagicStone3,
    MagicStone4,
    MagicStone5,
    MagicStone6,
    RareStone1,
    RareStone2,
    RareStone3,
    RareStone4,
    RareStone5,
    RareStone6,
    HeroStone1,
    HeroStone2,
    HeroStone3,
    HeroStone4,
    HeroStone5,
    HeroStone6,
    LegendStone1,
    LegendStone2,
    LegendStone3,
    LegendStone4,
    LegendStone5,
    LegendStone6,
    SpecialStone1,
    SpecialStone2,
    SpecialStone3
}
