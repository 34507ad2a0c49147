/*
 * Contract for a platform service layer with an Init entry point. It exposes config key-value
 * pairs, the login account type, server list validity and push availability. It also starts
 * requests for login, logout, launch UI, notices, setting the character, push settings and market
 * items. Results return either through the callbacks passed in or through the three events and the
 * settable OnActionSetConfigInfos action.
 */
using System.Collections.Generic;

public interface IPlatformManager
{
	Dictionary<string, string> ConfigInfos { get; }
	DaStoveManager.AccountType LoginAccountType { get; }
	bool IsValidServerList { get; }
	System.Action OnActionSetConfigInfos { get; set; }
	bool IsEnableStovePush { get; }

	event System.Action OnActionSuccessStoveSetCharacter;
	event System.Action<List<MarketItemInfo>> OnActionSuccessStoveGetMarketItemList;
	event System.Action<DaStoveManager.AccountType> OnActionSetAccountType;

	void Init();
	bool IsDebugModeMember(string no);
	string GetConfigInfo(string key);
	void InvokeRequestLogin(System.Action onActionSuccessLogin);
	void InvokeRequestLogOut();
	void InvokeRequestLaunchUi(StoveSDK.StoveLaunchUI type);
	void InvokeRequestLaunchUiPopUpNoticeManual(DaStoveManager.NoticeType noticeIndex);
	void InvokeRequestSetCharacter(long characterNo);
	void InvokeRequestGetPushInfo(System.Action<bool> onResult);
	void InvokeRequestSetPushInfo(bool isActive, System.Action<bool> onResult);
	void InvokeRequestGetMarketItemList();
}
