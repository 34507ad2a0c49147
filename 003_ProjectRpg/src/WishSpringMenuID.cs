/// <summary>
/// The IDs the wish spring menu compares its two reward lists against. The general and the
/// high-class spring tables each have their own ID enum, so each list has its own entry.
/// </summary>
public static class WishSpringMenuID
{
    public const GeneralSpringDataID General_None = GeneralSpringDataID.None;
    public const HighclassSpringDataID High_None = HighclassSpringDataID.None;
}
