/*
 * Turns server results and transport failures into player-facing dialogs. The static
 * CheckPacketResult maps one response result code to an alert, sometimes with a shortcut into a
 * shop or the character box, and tells the caller whether to go on. The instance handlers deal
 * with failures reported by GameRequest: timeouts, invalid session or sequence, generic errors,
 * version mismatch and maintenance. They offer retry, restart or quit. The handlers are attached
 * to GameRequest's events in OnEnable and detached in OnDisable, so they only run while this
 * component is enabled.
 */
using Protocol;
using UnityEngine;

public class NetEventErrorHandler : Singleton<NetEventErrorHandler>
{
    #region Static
    /// <summary>
    /// Returns true only for Success. Every other code falls through to the log and returns false,
    /// including codes with no case here, which get no dialog at all, so callers should stop their
    /// success path whenever this returns false. Dialog text comes from GameData string tables, and
    /// each dialog is opened on UILayer.None.
    /// </summary>
    public static bool CheckPacketResult(PacketResultCode resultCode, string packetName)
    {
        switch (resultCode)
        {
            case PacketResultCode.Success:
                return true;
            case PacketResultCode.NotEnoughGold: // 골드 부족.
                // The confirm callback takes the player straight to the cash shop, so the alert
                // also works as a shortcut to buy the missing currency.
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGoldLack),
                () =>
                {
                    ProjectRpg.UIManager.Instance.OpenShopUI(ShopType.CashShop);
                }, null, ProjectRpg.UILayer.None);                
                break;
            case PacketResultCode.NotEnoughCash: //캐쉬 부족.                
                // Unlike gold, a cash shortage sends the player to the charge shop rather than the
                // cash shop.
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupCashLack),
                () =>
                {
                    ProjectRpg.UIManager.Instance.OpenShopUI(ShopType.ChargeShop);
                }, null, ProjectRpg.UILayer.None);                
                break;
            case PacketResultCode.NotEnoughArenaTicket: // 아레나 티켓이 부족합니다.
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupArenaTicketLack),
                () =>
                {
                    ProjectRpg.UIManager.Instance.OpenShopUI(ShopType.CashShop);
                }, null, ProjectRpg.UILayer.None);                
                break;
            case PacketResultCode.NotEnoughGuildFairyEntranceTicket:    // 길드 던전 입장권이 부족합니다.
                // No callback is passed here, so this alert only informs and offers no shop
                // redirect.
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildDungeonTicketLackDesc), null, ProjectRpg.UILayer.None);
                break;
            case PacketResultCode.NotEnoughAbilityPoint: // AP 부족
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupDungeonEntranceApLack),
                () =>
                {
                    ProjectRpg.UIManager.Instance.OpenShopUI(ShopType.CashShop);
                }, null, ProjectRpg.UILayer.None);
                break;
            case PacketResultCode.NotEnoughGuildShopPoint:              // 길드 포인트가 부족합니다.
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildShopPointLackDesc), null, ProjectRpg.UILayer.None);
                break;
            case PacketResultCode.AbilityPointMax:  // AP AP가 ?/30입니다
                // Purchases refused because a cap is already reached get a plain notice with no
                // shop shortcut, since buying more cannot help.
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFullApBuyNot), null, ProjectRpg.UILayer.None);
                break;
            case PacketResultCode.ArenaTicketMaxCount:  // 티켓이 ?/30
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFullArenaTickeyBuyNot), null, ProjectRpg.UILayer.None);
                break;
            case PacketResultCode.NotEnoughSocialPoint: // 우정 포인트 부족.
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSocialPointLack), null, ProjectRpg.UILayer.None);
                break;
            case PacketResultCode.NotEnoughHonerPoint:  // 아레나 명예 포인트 부족.
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupHonerPointLack), null, ProjectRpg.UILayer.None);
                break;
            case PacketResultCode.InventoryFull: // 몬스터 최대보관 초과.                             
                {
                    //최대 슬롯 개수 체크
                    bool isMaxInventorySlotCount = Singleton<ProjectRpg.GameCharacterManager>.Instance.IsMaxInventorySlotCount;                            
                    if (isMaxInventorySlotCount == true)
                    {
                        ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupMonsterMaxKeepCantExpand), null, ProjectRpg.UILayer.None); 
                    }
                    else
                    {
                        ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupMonsterMaxKeepCanExpand),
                         () =>
                         {
                             ProjectRpg.UIManager.Instance.OpenCharacterBoxUI(ProjectRpg.CharacterBoxUI.BoxState.Info, null);
                         }, null, ProjectRpg.UILayer.None);
                    }                    
                }    
                break;
            case PacketResultCode.ItemFull: // 장비 최대 보관 초과.
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupEquipmentMaxKeepCantProgress),  null, ProjectRpg.UILayer.None);
                break;
            case PacketResultCode.NoArenaDefence: // 방어덱이 비어있습니다.
                {
                    ProjectRpg.CharacterDeckInfo defenceDeckInfo = Singleton<ProjectRpg.GameCharacterManager>.Instance.GetDeckInfo(DeckType.ArenaDefence);
                    // Because && binds tighter than ||, this reads as (deck exists and is not
                    // empty) or (no scenario active). With a null or empty defence deck while a
                    // scenario is active, no dialog is shown, but the code is still logged and
                    // false is returned.
                    if (defenceDeckInfo != null && defenceDeckInfo.IsEmpty() == false || ProjectRpg.ScenarioManager.IsScenarioActivated == false)
                    {
                        // 방어덱을 설정하면 아레나 순위를 집계하고 매칭 가능한 상대와 경기를 진행할 수 있습니다. (스테이지 15 클리어 후 이용 가능)
                        ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupArenaCalculate), null, ProjectRpg.UILayer.None);
                    }
                }
                break;
            case PacketResultCode.NotClearGuildDungeonObjective: //길드 던전 목표 달성 실패
                ProjectRpg.UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildDungeonCompleteDesc), null, ProjectRpg.UILayer.None);
                break;
        }

        // Reached for every non-success code. The bool argument passed to LogFormat is kept as
        // written.
        DalnoTix.LogFormat(false, "PacketResult Fail : [{0}] - {1}", packetName, resultCode);
        return false;
    }
    #endregion

    /// <summary>
    /// Does nothing; event wiring happens in OnEnable instead.
    /// </summary>
    public void Initialize()
    {
    }

    /// <summary>
    /// OnPacketFail 이벤트가 아닌 다른 곳에서 처리해야 하는 이벤트
    /// </summary>
    private void OnRequestTimeout(string controller, string method, System.Action onRequestRepeat, string errorMsg)
    {
        DalnoTix.LogError("request timeout", true);
        string alertText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertRequestRepeat);
        ProjectRpg.UIManager.Instance.OpenSystemErrorDialog(string.Format("{0}({1})", alertText, errorMsg), () =>
        {
            if (onRequestRepeat != null)
            {
                onRequestRepeat.Invoke();
            }
        });
    }

    private void OnInvalidSession(int errorCode)
    {
        DalnoTix.LogError("invalid session error", true);
        string alertText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertConnectionError);
        string restartText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageRestartGame);
        string errorText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertErrorCode);

        // The text is built as alert, restart prompt and "[label:code]" on three lines, e.g. code
        // 3 ends with "[label:3]". The first callback restarts the game and the second quits it.
        ProjectRpg.UIManager.Instance.OpenSystemErrorDialog(string.Format("{0}\n{1}\n[{2}:{3}]", alertText, restartText, errorText, errorCode),
        () =>
        {
            SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.OnlyRestart);
        },
        () =>
        {
            SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.Quit);
        });
    }

    private void OnInvalidSeq(int errorCode)
    {
        DalnoTix.LogError("invalid seq error", true);
        // Same layout and restart/quit choice as the invalid-session dialog; only the first line
        // uses the network-error string instead of the connection-error one.
        string alertText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertNetworkError);
        string restartText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageRestartGame);
        string errorText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertErrorCode);

        ProjectRpg.UIManager.Instance.OpenSystemErrorDialog(string.Format("{0}\n{1}\n[{2}:{3}]", alertText, restartText, errorText, errorCode),
        () =>
        {
            SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.OnlyRestart);
        },
        () =>
        {
            SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.Quit);
        });
    }

    private void OnError(int errorCode, string error, string controller, string method, System.Action onRequestRepeat)
    {
        DalnoTix.LogError(string.Format("error [{0}.{1}] : {2}", controller, method, error), true);

        // Codes of zero or below are treated as retryable and get the retry dialog. Positive codes
        // are treated as fatal and get the restart/quit dialog showing the raw error text instead
        // of a code.
        if (errorCode <= 0)
        {
            // The retry dialog opens after a 0.5 second coroutine delay, so this handler returns
            // before it appears. The message always ends in a literal "(0)", whatever the actual
            // non-positive code was.
            StartCoroutine(CoroutineUtil.DelayStart(0.5f, () =>
            {
                string alertText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertRequestRepeat);
                ProjectRpg.UIManager.Instance.OpenSystemErrorDialog(string.Format("{0}(0)", alertText), () =>
                {
                    if (onRequestRepeat != null)
                    {
                        onRequestRepeat.Invoke();
                    }
                });
            }));
        }
        else
        {
            string alertText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertNetworkError);
            string restartText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageRestartGame);
            // The error string is shown in brackets without the error-code label used by the other
            // fatal dialogs.
            ProjectRpg.UIManager.Instance.OpenSystemErrorDialog(string.Format("{0}\n{1}\n[{2}]", alertText, restartText, error),
            () =>
            {
                SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.OnlyRestart);
            },
            () =>
            {
                SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.Quit);
            });
        }
    }

    private void OnVersionError()
    {
        DalnoTix.LogError("version error", true);
        string alertText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageDataError);
        // Only a single quit callback is given, so this dialog offers no restart path.
        ProjectRpg.UIManager.Instance.OpenSystemErrorDialog(alertText,
        () =>
        {
            SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.Quit);
        });
    }

    private void OnServerMaintenance(string errMsg)
    {
        string restartText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageRestartGame);
        // The server-supplied maintenance message is shown as is, above the restart prompt.
        // Nothing is logged for this case, unlike the other handlers.
        ProjectRpg.UIManager.Instance.OpenSystemErrorDialog(string.Format("{0}\n{1}", errMsg, restartText),
        () =>
        {
            SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.OnlyRestart);
        },
        () =>
        {
            SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.Quit);
        });
    }

    private void OnEnable()
    {
        // Adds each of the six handlers on every enable. OnDisable removes the same six, so
        // enable/disable cycles do not stack subscriptions.
        Singleton<GameRequest>.Instance.OnRequestTimeout += OnRequestTimeout;
        Singleton<GameRequest>.Instance.OnInvalidSession += OnInvalidSession;
        Singleton<GameRequest>.Instance.OnInvalidSeq += OnInvalidSeq;
        Singleton<GameRequest>.Instance.OnError += OnError;
        Singleton<GameRequest>.Instance.OnVersionError += OnVersionError;
        Singleton<GameRequest>.Instance.OnServerMaintenance += OnServerMaintenance;
    }

    private void OnDisable()
    {
        // While the application is quitting, the unsubscription is skipped so that
        // Singleton<GameRequest>.Instance is not accessed during shutdown.
        if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
        {
            Singleton<GameRequest>.Instance.OnRequestTimeout -= OnRequestTimeout;
            Singleton<GameRequest>.Instance.OnInvalidSession -= OnInvalidSession;
            Singleton<GameRequest>.Instance.OnInvalidSeq -= OnInvalidSeq;
            Singleton<GameRequest>.Instance.OnError -= OnError;
            Singleton<GameRequest>.Instance.OnVersionError -= OnVersionError;
            Singleton<GameRequest>.Instance.OnServerMaintenance -= OnServerMaintenance;
        }
    }
}
