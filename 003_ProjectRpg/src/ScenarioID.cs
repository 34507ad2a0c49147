/// <summary>
/// Numbers tutorial scenarios 1–9, story scenarios from 1010, and an episode end marker at 10000.
/// </summary>
public enum ScenarioID
{
    None = 0,
    TutorialScenario01 = 1,
    TutorialScenario02 = 2,
    TutorialScenario03 = 3,
    TutorialScenario04 = 4,
    TutorialScenario05 = 5,
    TutorialScenario06 = 6,
    TutorialScenario07 = 7,
    TutorialScenario08 = 8,
    TutorialScenario09 = 9,
    /// <summary>
    /// Story values follow 1000 + (suffix − 1000) × 10, so Scenario01_1004 maps to slot 1040. A
    /// _Start variant takes that slot and the main scenario adds one, giving 1041.
    /// </summary>
    Scenario01_1001 = 1010,
    Scenario01_1002 = 1020,
    Scenario01_1003 = 1030,
    Scenario01_1004_Start = 1040,
    Scenario01_1004 = 1041,
    Scenario01_1005 = 1050,
    Scenario01_1006 = 1060,
    Scenario01_1007 = 1070,
    Scenario01_1008_Start = 1080,
    Scenario01_1008 = 1081,
    Scenario01_1009_Start = 1090,
    Scenario01_1009 = 1091,
    Scenario01_1010 = 1100,
    Scenario01_1012 = 1120,
    Scenario01_1013 = 1130,
    Scenario01_1014 = 1140,
    Scenario01_1015 = 1150,
    Scenario01_1016 = 1160,
    Scenario01_1017 = 1170,
    Scenario01_1018 = 1180,
    Scenario01_1019 = 1190,
    Scenario01_1020 = 1200,
    Scenario01_1021 = 1210,
	
    ScenarioEndEpisode1 = 10000,
}
