/// <summary>
/// Keys server constants: arena values take 1–4 and event values start at 10.
/// </summary>
public enum ServerConstantDataID
{
    None = 0,
    
    // 아레나
    ArenaDropGold = 1,
    ArenaGoldGradedPayment = 2,
    ArenaDropApRate = 3,
    ArenaDropCashRate = 4,
    
    // [EVENT]
    FantasyMoonstone5StarAwaken = 10,
    FantasyMoonstone4StarAwaken = 11,
    FantasyMoonstone3StarAwaken = 12,
    FantasyMoonstone5StarAwakenMax = 13,
    FantasyMoonstone4StarAwakenMax = 14,
    FantasyMoonstone3StarAwakenMax = 15,
    /// <summary>
    /// Unlike the awaken rows, these counts run from 3 star up to 5 star (16–18).
    /// </summary>
    FantasyMoonstone3StarNum = 16,
    FantasyMoonstone4StarNum = 17,
    FantasyMoonstone5StarNum = 18,
}
