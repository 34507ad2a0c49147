
/// <summary>
/// Devil 던전ID
/// </summary>
public enum DungeonRewardDataID : int
{
    /// <summary>
    /// Zero is the default of an uninitialized DungeonRewardDataID field, so a value read as None
    /// can also mean that no reward id was ever assigned.
    /// </summary>
    None = 0,
    /// <summary>
    /// The four summon rewards take the explicit values 1 to 4, and a large gap follows before the
    /// first character reward at 111.
    /// </summary>
    RewardDungeonSummon1 = 1,
    RewardDungeonSummon2 = 2,
    RewardDungeonSummon3 = 3,
    RewardDungeonSummon4 = 4,

    /// <summary>
    /// From here each member without an initializer is the previous value plus one, so L01W01
    /// through L01W08 become 111 to 118; inserting a member inside this run would shift every later
    /// member of the run.
    /// </summary>
    RewardDungeonL01W01Character = 111,
    RewardDungeonL01W02Character,
    RewardDungeonL01W03Character,
    RewardDungeonL01W04Character,
    RewardDungeonL01W05Character,
    RewardDungeonL01W06Character,
    RewardDungeonL01W07Character,
    RewardDungeonL01W08Character,

    /// <summary>
    /// Eight members after 111 the implicit count reaches 119, which is the value set explicitly
    /// here, so the three character runs meet with no gap or overlap: L02 is 119 to 126.
    /// </summary>
    RewardDungeonL02W01Character = 119,
    RewardDungeonL02W02Character,
    RewardDungeonL02W03Character,
    RewardDungeonL02W04Character,
    RewardDungeonL02W05Character,
    RewardDungeonL02W06Character,
    RewardDungeonL02W07Character,
    RewardDungeonL02W08Character,

    /// <summary>
    /// L03 runs 127 to 134, the last character reward before the necklace block at 200.
    /// </summary>
    RewardDungeonL03W01Character = 127,
    RewardDungeonL03W02Character,
    RewardDungeonL03W03Character,
    RewardDungeonL03W04Character,
    RewardDungeonL03W05Character,
    RewardDungeonL03W06Character,
    RewardDungeonL03W07Character,
    RewardDungeonL03W08Character,

    /// <summary>
    /// The equipment blocks number W first and L second, three L per W, so a member's value is 200
    /// + (W - 1) * 3 + (L - 1); for example W03L02Necklace is 200 + 6 + 1 = 207 and W08L03Necklace
    /// is 223.
    /// </summary>
    RewardDungeonW01L01Necklace = 200,
    RewardDungeonW01L02Necklace,
    RewardDungeonW01L03Necklace,
    RewardDungeonW02L01Necklace,
    RewardDungeonW02L02Necklace,
    RewardDungeonW02L03Necklace,
    RewardDungeonW03L01Necklace,
    RewardDungeonW03L02Necklace,
    RewardDungeonW03L03Necklace,
    RewardDungeonW04L01Necklace,
    RewardDungeonW04L02Necklace,
    RewardDungeonW04L03Necklace,
    RewardDungeonW05L01Necklace,
    RewardDungeonW05L02Necklace,
    RewardDungeonW05L03Necklace,
    RewardDungeonW06L01Necklace,
    RewardDungeonW06L02Necklace,
    RewardDungeonW06L03Necklace,
    RewardDungeonW07L01Necklace,
    RewardDungeonW07L02Necklace,
    RewardDungeonW07L03Necklace,
    RewardDungeonW08L01Necklace,
    RewardDungeonW08L02Necklace,
    RewardDungeonW08L03Necklace,

    /// <summary>
    /// The Helm block starts at 224, which is 200 plus the 24 necklace members, so necklace and
    /// helm values are contiguous; the same formula applies with base 224.
    /// </summary>
    RewardDungeonW01L01Helm = 224,
    RewardDungeonW01L02Helm,
    RewardDungeonW01L03Helm,
    RewardDungeonW02L01Helm,
    RewardDungeonW02L02Helm,
    RewardDungeonW02L03Helm,
    RewardDungeonW03L01Helm,
    RewardDungeonW03L02Helm,
    RewardDungeonW03L03Helm,
    RewardDungeonW04L01Helm,
    RewardDungeonW04L02Helm,
    RewardDungeonW04L03Helm,
    RewardDungeonW05L01Helm,
    RewardDungeonW05L02Helm,
    RewardDungeonW05L03Helm,
    RewardDungeonW06L01Helm,
    RewardDungeonW06L02Helm,
    RewardDungeonW06L03Helm,
    RewardDungeonW07L01Helm,
    RewardDungeonW07L02Helm,
    RewardDungeonW07L03Helm,
    RewardDungeonW08L01Helm,
    RewardDungeonW08L02Helm,
    RewardDungeonW08L03Helm,

    /// <summary>
    /// The Armor block starts at 248, which is 224 + 24, and follows the same W-major, L-minor
    /// order.
    /// </summary>
    RewardDungeonW01L01Armor = 248,
    RewardDungeonW01L02Armor,
    RewardDungeonW01L03Armor,
    RewardDungeonW02L01Armor,
    RewardDungeonW02L02Armor,
    RewardDungeonW02L03Armor,
    RewardDungeonW03L01Armor,
    RewardDungeonW03L02Armor,
    RewardDungeonW03L03Armor,
    RewardDungeonW04L01Armor,
    RewardDungeonW04L02Armor,
    RewardDungeonW04L03Armor,
    RewardDungeonW05L01Armor,
    RewardDungeonW05L02Armor,
    RewardDungeonW05L03Armor,
    RewardDungeonW06L01Armor,
    RewardDungeonW06L02Armor,
    RewardDungeonW06L03Armor,
    RewardDungeonW07L01Armor,
    RewardDungeonW07L02Armor,
    RewardDungeonW07L03Armor,
    RewardDungeonW08L01Armor,
    RewardDungeonW08L02Armor,
    RewardDungeonW08L03Armor,

    /// <summary>
    /// The Weapon block starts at 272, which is 248 + 24, and its last member, W08L03Weapon, is
    /// 295.
    /// </summary>
    RewardDungeonW01L01Weapon = 272,
    RewardDungeonW01L02Weapon,
    RewardDungeonW01L03Weapon,
    RewardDungeonW02L01Weapon,
    RewardDungeonW02L02Weapon,
    RewardDungeonW02L03Weapon,
    RewardDungeonW03L01Weapon,
    RewardDungeonW03L02Weapon,
    RewardDungeonW03L03Weapon,
    RewardDungeonW04L01Weapon,
    RewardDungeonW04L02Weapon,
    RewardDungeonW04L03Weapon,
    RewardDungeonW05L01Weapon,
    RewardDungeonW05L02Weapon,
    RewardDungeonW05L03Weapon,
    RewardDungeonW06L01Weapon,
    RewardDungeonW06L02Weapon,
    RewardDungeonW06L03Weapon,
    RewardDungeonW07L01Weapon,
    RewardDungeonW07L02Weapon,
    RewardDungeonW07L03Weapon,
    RewardDungeonW08L01Weapon,
    RewardDungeonW08L02Weapon,
    RewardDungeonW08L03Weapon,

    /// <summary>
    /// The Ring block starts at 296, which is 272 + 24, and ends at 319.
    /// </summary>
    RewardDungeonW01L01Ring = 296,
    RewardDungeonW01L02Ring,
    RewardDungeonW01L03Ring,
    RewardDungeonW02L01Ring,
    RewardDungeonW02L02Ring,
    RewardDungeonW02L03Ring,
    RewardDungeonW03L01Ring,
    RewardDungeonW03L02Ring,
    RewardDungeonW03L03Ring,
    RewardDungeonW04L01Ring,
    RewardDungeonW04L02Ring,
    RewardDungeonW04L03Ring,
    RewardDungeonW05L01Ring,
    RewardDungeonW05L02Ring,
    RewardDungeonW05L03Ring,
    RewardDungeonW06L01Ring,
    RewardDungeonW06L02Ring,
    RewardDungeonW06L03Ring,
    RewardDungeonW07L01Ring,
    RewardDungeonW07L02Ring,
    RewardDungeonW07L03Ring,
    RewardDungeonW08L01Ring,
    RewardDungeonW08L02Ring,
    RewardDungeonW08L03Ring,

    /// <summary>
    /// The Shoes block starts at 320, which is 296 + 24, and ends at 343; the next explicit value
    /// is 400, so 344 to 399 are unused.
    /// </summary>
    RewardDungeonW01L01Shoes = 320,
    RewardDungeonW01L02Shoes,
    RewardDungeonW01L03Shoes,
    RewardDungeonW02L01Shoes,
    RewardDungeonW02L02Shoes,
    RewardDungeonW02L03Shoes,
    RewardDungeonW03L01Shoes,
    RewardDungeonW03L02Shoes,
    RewardDungeonW03L03Shoes,
    RewardDungeonW04L01Shoes,
    RewardDungeonW04L02Shoes,
    RewardDungeonW04L03Shoes,
    RewardDungeonW05L01Shoes,
    RewardDungeonW05L02Shoes,
    RewardDungeonW05L03Shoes,
    RewardDungeonW06L01Shoes,
    RewardDungeonW06L02Shoes,
    RewardDungeonW06L03Shoes,
    RewardDungeonW07L01Shoes,
    RewardDungeonW07L02Shoes,
    RewardDungeonW07L03Shoes,
    RewardDungeonW08L01Shoes,
    RewardDungeonW08L02Shoes,
    RewardDungeonW08L03Shoes,

    /// <summary>
    /// The boss equipment block restarts numbering at 400 and uses the same W-major ordering,
    /// giving 400 to 423.
    /// </summary>
    RewardDungeonW01L01BossEquipment = 400,
    RewardDungeonW01L02BossEquipment,
    RewardDungeonW01L03BossEquipment,
    RewardDungeonW02L01BossEquipment,
    RewardDungeonW02L02BossEquipment,
    RewardDungeonW02L03BossEquipment,
    RewardDungeonW03L01BossEquipment,
    RewardDungeonW03L02BossEquipment,
    RewardDungeonW03L03BossEquipment,
    RewardDungeonW04L01BossEquipment,
    RewardDungeonW04L02BossEquipment,
    RewardDungeonW04L03BossEquipment,
    RewardDungeonW05L01BossEquipment,
    RewardDungeonW05L02BossEquipment,
    RewardDungeonW05L03BossEquipment,
    RewardDungeonW06L01BossEquipment,
    RewardDungeonW06L02BossEquipment,
    RewardDungeonW06L03BossEquipment,
    RewardDungeonW07L01BossEquipment,
    RewardDungeonW07L02BossEquipment,
    RewardDungeonW07L03BossEquipment,
    RewardDungeonW08L01BossEquipment,
    RewardDungeonW08L02BossEquipment,
    RewardDungeonW08L03BossEquipment,

    /// <summary>
    /// No initializer here, so the Devil members continue the count from the boss block: Devil0101
    /// is 424 and Devil0110 is 433.
    /// </summary>
    Devil0101,
    Devil0102,
    Devil0103,
    Devil0104,
    Devil0105,
    Devil0106,
    Devil0107,
    Devil0108,
    Devil0109,
    Devil0110,
    /// <summary>
    /// These four members keep counting after Devil0110, so RewardMysteryMoonStone is 434,
    /// ExpMaterialReward 435, AwakenExpMaterialReward 436 and RewardDungeonTrial 437.
    /// </summary>
    RewardMysteryMoonStone,
    ExpMaterialReward,
    AwakenExpMaterialReward,
    RewardDungeonTrial,

    /// <summary>
    /// Devil0101WorldSet continues from 437 and is 438, so the ten members here run 438 to 447;
    /// adding or removing any member from 424 onward changes these values.
    /// </summary>
    Devil0101WorldSet,
    Devil0102WorldSet,
    Devil0103WorldSet,
    Devil0104WorldSet,
    Devil0105WorldSet,
    Devil0106WorldSet,
    Devil0107WorldSet,
    Devil0108WorldSet,
    Devil0109WorldSet,
    Devil0110WorldSet,

    /// <summary>
    /// The second WorldSet run is 448 to 457. The whole implicit chain from 424 must stay below
    /// 500, because the compiler does not reject two members with the same value if it grows into
    /// the explicit SetA block.
    /// </summary>
    Devil0201WorldSet,
    Devil0202WorldSet,
    Devil0203WorldSet,
    Devil0204WorldSet,
    Devil0205WorldSet,
    Devil0206WorldSet,
    Devil0207WorldSet,
    Devil0208WorldSet,
    Devil0209WorldSet,
    Devil0210WorldSet,

    /// <summary>
    /// Each W has three L with an A and a B set, six members per W, so a value is 500 + (W - 1) * 6
    /// + (L - 1) * 2, plus 1 for SetB; for example W02L03SetB is 500 + 6 + 4 + 1 = 511 and
    /// W08L03SetB is 547.
    /// </summary>
    RewardDungeonW01L01SetA = 500,
    RewardDungeonW01L01SetB,
    RewardDungeonW01L02SetA,
    RewardDungeonW01L02SetB,
    RewardDungeonW01L03SetA,
    RewardDungeonW01L03SetB,

    RewardDungeonW02L01SetA,
    RewardDungeonW02L01SetB,
    RewardDungeonW02L02SetA,
    RewardDungeonW02L02SetB,
    RewardDungeonW02L03SetA,
    RewardDungeonW02L03SetB,

    RewardDungeonW03L01SetA,
    RewardDungeonW03L01SetB,
    RewardDungeonW03L02SetA,
    RewardDungeonW03L02SetB,
    RewardDungeonW03L03SetA,
    RewardDungeonW03L03SetB,

    RewardDungeonW04L01SetA,
    RewardDungeonW04L01SetB,
    RewardDungeonW04L02SetA,
    RewardDungeonW04L02SetB,
    RewardDungeonW04L03SetA,
    RewardDungeonW04L03SetB,

    RewardDungeonW05L01SetA,
    RewardDungeonW05L01SetB,
    RewardDungeonW05L02SetA,
    RewardDungeonW05L02SetB,
    RewardDungeonW05L03SetA,
    RewardDungeonW05L03SetB,

    RewardDungeonW06L01SetA,
    RewardDungeonW06L01SetB,
    RewardDungeonW06L02SetA,
    RewardDungeonW06L02SetB,
    RewardDungeonW06L03SetA,
    RewardDungeonW06L03SetB,

    RewardDungeonW07L01SetA,
    RewardDungeonW07L01SetB,
    RewardDungeonW07L02SetA,
    RewardDungeonW07L02SetB,
    RewardDungeonW07L03SetA,
    RewardDungeonW07L03SetB,

    RewardDungeonW08L01SetA,
    RewardDungeonW08L01SetB,
    RewardDungeonW08L02SetA,
    RewardDungeonW08L02SetB,
    RewardDungeonW08L03SetA,
    RewardDungeonW08L03SetB,

    /// <summary>
    /// Implicit numbering continues after W08L03SetB at 547, so HellGate01 is 548, HellGate08 is
    /// 555 and HellGateCharacter is 556.
    /// </summary>
    RewardDungeonHellGate01,
    RewardDungeonHellGate02,
    RewardDungeonHellGate03,
    RewardDungeonHellGate04,
    RewardDungeonHellGate05,
    RewardDungeonHellGate06,
    RewardDungeonHellGate07,
    RewardDungeonHellGate08,
    RewardDungeonHellGateCharacter,

    /// <summary>
    /// The event rewards restart at 1000 and every member from here on has an explicit value, so
    /// reordering these lines changes no number.
    /// </summary>
    RewardDungeonEvent0101 = 1000,
    RewardDungeonEvent0102 = 1001,
    RewardDungeonEvent0103 = 1002,
    RewardDungeonEvent0201 = 1003,
    RewardDungeonEvent0202 = 1004,
    RewardDungeonEvent0203 = 1005,

    /// <summary>
    /// The event values stay contiguous: the two named event rewards take 1006 and 1007, directly
    /// after RewardDungeonEvent0203 at 1005.
    /// </summary>
    DungeonEventSkegonReward = 1006,
    DungeonEventEvolgonReward = 1007,

    /// <summary>
    /// Five elements with four ranks each fill 1008 to 1027, in the order Fire, Water, Wind, Dark,
    /// Light.
    /// </summary>
    DungeonEventFireLankey01Reward = 1008,
    DungeonEventFireLankey02Reward = 1009,
    DungeonEventFireLankey03Reward = 1010,
    DungeonEventFireLankey04Reward = 1011,
    DungeonEventWaterLankey01Reward = 1012,
    DungeonEventWaterLankey02Reward = 1013,
    DungeonEventWaterLankey03Reward = 1014,
    DungeonEventWaterLankey04Reward = 1015,
    DungeonEventWindLankey01Reward = 1016,
    DungeonEventWindLankey02Reward = 1017,
    DungeonEventWindLankey03Reward = 1018,
    DungeonEventWindLankey04Reward = 1019,
    DungeonEventDarkLankey01Reward = 1020,
    DungeonEventDarkLankey02Reward = 1021,
    DungeonEventDarkLankey03Reward = 1022,
    DungeonEventDarkLankey04Reward = 1023,
    DungeonEventLightLankey01Reward = 1024,
    DungeonEventLightLankey02Reward = 1025,
    DungeonEventLightLankey03Reward = 1026,
    DungeonEventLightLankey04Reward = 1027,

    /// <summary>
    /// The later event series continue at 1028, three members per series, through 1036.
    /// </summary>
    RewardDungeonEvent0301 = 1028,
    RewardDungeonEvent0302 = 1029,
    RewardDungeonEvent0303 = 1030,
    RewardDungeonEvent0401 = 1031,
    RewardDungeonEvent0402 = 1032,
    RewardDungeonEvent0403= 1033,
    RewardDungeonEvent0501 = 1034,
    RewardDungeonEvent0502 = 1035,
    RewardDungeonEvent0503 = 1036,
    
    /// <summary>
    /// The weekday rewards use three members per day starting on Sunday, so the value is 10001 +
    /// day * 3 + (n - 1) with Sunday as day 0; for example Wednesday02 is 10001 + 9 + 1 = 10011.
    /// </summary>
    RewardDungeonSunday01 = 10001,
    RewardDungeonSunday02 = 10002,
    RewardDungeonSunday03 = 10003,
    RewardDungeonMonday01 = 10004,
    RewardDungeonMonday02 = 10005,
    RewardDungeonMonday03 = 10006,
    RewardDungeonTuesday01 = 10007,
    RewardDungeonTuesday02 = 10008,
    RewardDungeonTuesday03 = 10009,
    RewardDungeonWednesday01 = 10010,
    RewardDungeonWednesday02 = 10011,
    RewardDungeonWednesday03 = 10012,
    RewardDungeonThursday01 = 10013,
    RewardDungeonThursday02 = 10014,
    RewardDungeonThursday03 = 10015,   
    RewardDungeonFriday01 = 10016,
    RewardDungeonFriday02 = 10017,
    RewardDungeonFriday03 = 10018,
    RewardDungeonSaturday01 = 10019,
    RewardDungeonSaturday02 = 10020,
    RewardDungeonSaturday03 = 10021,
    
    /// <summary>
    /// Floors 1 to 6 use six values per element in the order Fire, Water, Wind, Dark, Light,
    /// Awaken, starting right after Saturday03 at 10021; Floor1WaterReward is 10022 + 6 = 10028,
    /// and the run ends at Floor6AwakenReward, 10057.
    /// </summary>
    Floor1FireReward = 10022,
    Floor2FireReward = 10023,
    Floor3FireReward = 10024,
    Floor4FireReward = 10025,
    Floor5FireReward = 10026,
    Floor6FireReward = 10027,
    
    Floor1WaterReward = 10028,
    Floor2WaterReward = 10029,
    Floor3WaterReward = 10030,
    Floor4WaterReward = 10031,
    Floor5WaterReward = 10032,
    Floor6WaterReward = 10033,
    
    Floor1WindReward = 10034,
    Floor2WindReward = 10035,
    Floor3WindReward = 10036,
    Floor4WindReward = 10037,
    Floor5WindReward = 10038,
    Floor6WindReward = 10039,
    
    Floor1DarkReward = 10040,
    Floor2DarkReward = 10041,
    Floor3DarkReward = 10042,
    Floor4DarkReward = 10043,
    Floor5DarkReward = 10044,
    Floor6DarkReward = 10045,
    
    Floor1LightReward = 10046,
    Floor2LightReward = 10047,
    Floor3LightReward = 10048,
    Floor4LightReward = 10049,
    Floor5LightReward = 10050,
    Floor6LightReward = 10051,
    
    Floor1AwakenReward = 10052,
    Floor2AwakenReward = 10053,
    Floor3AwakenReward = 10054,
    Floor4AwakenReward = 10055,
    Floor5AwakenReward = 10056,
    Floor6AwakenReward = 10057,

    /// <summary>
    /// Floors 7 to 10 form a separate run of four values per element in the same element order,
    /// starting at 10058, so they are not adjacent to floors 1 to 6 of the same element;
    /// Floor7WaterReward is 10058 + 4 = 10062.
    /// </summary>
    Floor7FireReward =		10058,
    Floor8FireReward =		10059,
    Floor9FireReward =		10060,
    Floor10FireReward = 	10061,

    Floor7WaterReward =		10062,
    Floor8WaterReward =		10063,
    Floor9WaterReward =		10064,
    Floor10WaterReward =	10065,

    Floor7WindReward =		10066,
    Floor8WindReward =		10067,
    Floor9WindReward =		10068,
    Floor10WindReward = 	10069,

    Floor7DarkReward =		10070,
    Floor8DarkReward =		10071,
    Floor9DarkReward =		10072,
    Floor10DarkReward = 	10073,

    Floor7LightReward = 	10074,
    Floor8LightReward = 	10075,
    Floor9LightReward = 	10076,
    Floor10LightReward =	10077,

    Floor7AwakenReward =	10078,
    Floor8AwakenReward =	10079,
    Floor9AwakenReward =	10080,
    Floor10AwakenReward = 	10081,

    /// <summary>
    /// The L01 trial floors take 11001 to 11010 by implicit increment from the explicit first
    /// value.
    /// </summary>
    RewardDungeonTrialL01F01S10 = 11001,
    RewardDungeonTrialL01F02S10,
    RewardDungeonTrialL01F03S10,
    RewardDungeonTrialL01F04S10,
    RewardDungeonTrialL01F05S10,
    RewardDungeonTrialL01F06S10,
    RewardDungeonTrialL01F07S10,
    RewardDungeonTrialL01F08S10,
    RewardDungeonTrialL01F09S10,
    RewardDungeonTrialL01F10S10,

    /// <summary>
    /// The L2 trial floors start at 11101, leaving 11011 to 11100 unused, and run to 11110.
    /// </summary>
    RewardDungeonTrialL2F01S10 = 11101,
    RewardDungeonTrialL2F02S10,
    RewardDungeonTrialL2F03S10,
    RewardDungeonTrialL2F04S10,
    RewardDungeonTrialL2F05S10,
    RewardDungeonTrialL2F06S10,
    RewardDungeonTrialL2F07S10,
    RewardDungeonTrialL2F08S10,
    RewardDungeonTrialL2F09S10,
    RewardDungeonTrialL2F10S10,

    /// <summary>
    /// Although declared last, this member's explicit value 11000 sits just below the L01 trial
    /// floors. Enum.GetValues returns members sorted by value, not by declaration, so it is listed
    /// before RewardDungeonTrialL01F01S10.
    /// </summary>
    RewardDungeonTrialS05 = 11000,

}
