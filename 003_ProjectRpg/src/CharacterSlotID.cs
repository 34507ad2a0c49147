/// <summary>
/// Seventeen slots are numbered 1 to 17, and each slot's value matches the two digits in its name,
/// so CharacterSlot09 is 9; None, 0, is the default and names no slot.
/// </summary>
public enum CharacterSlotID
{
    None = 0,
    CharacterSlot01 = 1,
    CharacterSlot02 = 2,
    CharacterSlot03 = 3,
    CharacterSlot04 = 4,
    CharacterSlot05 = 5,
    CharacterSlot06 = 6,
    CharacterSlot07 = 7,
    CharacterSlot08 = 8,
    CharacterSlot09 = 9,
    CharacterSlot10 = 10,
    CharacterSlot11 = 11,
    CharacterSlot12 = 12,
    CharacterSlot13 = 13,
    CharacterSlot14 = 14,
    CharacterSlot15 = 15,
    CharacterSlot16 = 16,
    CharacterSlot17 = 17,
}
