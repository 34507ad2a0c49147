/// <summary>
/// Stones come in five elements of three tiers each, in order Fire, Water, Wind, Light, Dark, so
/// WindMagicStone02 is 2*3+2 = 8; other materials follow at 16 to 19.
/// </summary>
public enum AwakenMaterialID
{
    None = 0,
    FireMagicStone01 = 1,
    FireMagicStone02 = 2,
    FireMagicStone03 = 3,
    WaterMagicStone01 = 4,
    WaterMagicStone02 = 5,
    WaterMagicStone03 = 6,
    WindMagicStone01 = 7,
    WindMagicStone02 = 8,
    WindMagicStone03 = 9,
    LightMagicStone01 = 10,
    LightMagicStone02 = 11,
    LightMagicStone03 = 12,
    DarkMagicStone01 = 13,
    DarkMagicStone02 = 14,
    DarkMagicStone03 = 15,
    DemonicAwakenStone01 = 16,
    DemonicAwakenStone02 = 17,
    DemonicAwakenStone03 = 18,
    MysteryAwakenPotion = 19,
}
