/// <summary>
/// Keys for system text, grouped by value range. Values 1 to 3 are the common Yes, No and OK
/// labels. Values 1000 to 1028 are messages about data errors and resets, network and connection
/// alerts, login and account creation, and download and loading progress. Values 9001 to 9025 are
/// platform error messages whose names carry an error code while their values just count up, so the
/// code in a name is not the value; the entry for code 31001 sits last at 9025, out of name order.
/// Value 9026 is the maintenance alert.
/// </summary>
public enum SystemStringID
{
	None = 0,
	UiCommonYes = 1,
	UiCommonNo = 2,
	UiCommonOk = 3,
	SystemMessageDataError = 1000,
	SystemMessageRestartGame = 1001,
	SystemMessageGameDataResetFail = 1002,
	SystemMessageGameDataReset = 1003,
	SystemMessageAlertGameOver = 1004,
	SystemMessageAlertNetworkDisconnected = 1005,
	SystemMessageAlertDisconnection = 1006,
	SystemMessageAlertConnectionError = 1007,
	SystemMessageAlertLoginError = 1008,
	SystemMessageAlertConnectionNone = 1009,
	SystemMessageAlertNetworkError = 1010,
	SystemMessageAlertCreateAccountError = 1011,
	SystemMessageAlertRequestRepeat = 1012,
	SystemMessageAlertNickNameDuplicate = 1013,
	SystemMessageAlertErrorCode = 1014,
	SystemMessageConnectSceneTouchToStart = 1015,
	SystemMessageAlertWiFiDisconnectionDownload = 1016,
	SystemMessageDataInitialization = 1017,
	SystemMessageCreateAccount = 1018,
	SystemMessageAlertNetworkDisconnectedConfirm = 1019,
	SystemMessageAlertRequestWrongAddress = 1020,
	SystemMessageDownloadError = 1021,
	SystemMessageAlertInternetNotConnetion = 1022,
	SystemMessagePatchChecking = 1023,
	SystemMessageDataLoading = 1024,
	SystemMessageServerLoging = 1025,
	SystemMessagePlayerInfoDownLoading = 1026,
	SystemMessageDataInitializationReady = 1027,
	SystemMessageAlertLoginErrorGameRestart = 1028,
	StoveError3 = 9001,
	StoveError20000 = 9002,
	StoveError20086 = 9003,
	StoveError20087 = 9004,
	StoveError31002 = 9005,
	StoveError31004 = 9006,
	StoveError31005 = 9007,
	StoveError31006 = 9008,
	StoveError31007 = 9009,
	StoveError31101 = 9010,
	StoveError31102 = 9011,
	StoveError31103 = 9012,
	StoveError31104 = 9013,
	StoveError31105 = 9014,
	StoveError31106 = 9015,
	StoveError31107 = 9016,
	StoveError31108 = 9017,
	StoveError31109 = 9018,
	StoveError31110 = 9019,
	StoveError31111 = 9020,
	StoveError31112 = 9021,
	StoveError31113 = 9022,
	StoveError32002 = 9023,
	StoveError39002 = 9024,
	StoveError31001 = 9025,
	SystemMessageAlertMaintancing = 9026,
}
