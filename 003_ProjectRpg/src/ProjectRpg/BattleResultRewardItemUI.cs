/*
 * Shows a treasure box the player touches to reveal a battle reward, then shows popups for the
 * rewarded item and an optional season item. Initialize loads the box model and its idle and open
 * effects, and SetupUI only stores the reward packets. After OpenUi shows the panel, OnTouchUI
 * opens the box and schedules SetupRewardItem, which builds the popups through SetItemInfo.
 * CloseSeasonRewardItem and CloseRewardItem close those popups in turn, set State to Close and
 * raise OnActionCloseRewardItem so the caller can move on. OnWillBeClosed returns the model to its
 * pool and destroys both effects.
 */
using UnityEngine;
using Protocol;

namespace ProjectRpg
{
	public class BattleResultRewardItemUI : BaseUI
	{
		/// <summary>
		/// Initialize and SetupUI set Ready, OpenUi sets Open and CloseRewardItem sets Close;
		/// callers read the public State field to follow the flow.
		/// </summary>
		public enum UiState
		{
			Ready   = 0,
			Open    = 1,
			Close   = 2,
		}

		/// <summary>
		/// Component on the loaded box model; it stays null if loading fails, and OnTouchUI then
		/// ignores every touch.
		/// </summary>
		private Treasurebox m_treasurebox   = null;

		[SerializeField] private Transform m_treasureboxTr  = null;
		[SerializeField] private Transform m_treasureFxTr   = null;
		[SerializeField] private GameObject m_canvasBtn     = null;

		[SerializeField] private GameObject m_itemInfoTr    = null;
		[SerializeField] private string m_modelName         = null;
        [SerializeField] private string m_idleSfxName       = null;
		[SerializeField] private string m_openSfxName       = null;
		
		/// <summary>
		/// Effect instances parented under m_treasureFxTr; OnWillBeClosed destroys them and sets
		/// them to null.
		/// </summary>
		private GameObject  m_idleSfx       = null;
		private GameObject  m_openSfx       = null;

		[SerializeField] private GameObject m_charInfoUIPrefab      = null;     // prefab
		[SerializeField] private GameObject m_equipInfoUIPrefab     = null;     // prefab
		[SerializeField] private GameObject m_itemInfoUIPrefab      = null;     // prefab
		[SerializeField] private GameObject m_commonSecretOpenUiPrefab		= null;	// prefab
		
		[SerializeField] private GameObject m_rewardPopupParent     = null;     // 팝업 container.

		private PkRewardResultInfo  m_pkRewardResultInfo    = null;
		private PkItemInfo  m_pkItemInfo    = null;
		private PkItemInfo m_pkSeasonItemInfo				= null;

		/// <summary>
		/// Set once the box accepts a touch, so later touches cannot schedule SetupRewardItem
		/// again.
		/// </summary>
		private bool	m_isOpenRewardItem  = false;    // 상자 열었는지 
		private bool	m_isOpenSeasonRewardItem			= false;

		/// <summary>
		/// Popups currently built; when both exist, the season popup is shown first and this one
		/// stays hidden until the season popup closes.
		/// </summary>
		private PopupBaseUI m_rewardPopupUI = null;
		private PopupBaseUI m_seasonRewardPopupUI			= null;

		public bool		IsOpenRewardItem
		{
			get { return m_isOpenRewardItem; }
		}

		/// <summary>
		/// True while a season popup reference is held; CloseSeasonRewardItem and each new
		/// SetItemInfo call clear it.
		/// </summary>
		public bool		IsOpenSeasonRewardItem 
		{
			get { return (m_seasonRewardPopupUI != null); }
		}

		public UiState  State = UiState.Ready;

		/// <summary>
		/// The show event fires when the reward content replaces the box, and the close event fires
		/// from CloseRewardItem once the reward flow ends.
		/// </summary>
		public event System.Action OnActionShowRewardItem  = null;
		public event System.Action OnActionCloseRewardItem = null;

		// 초기화.
		public override void Initialize()
		{
			base.Initialize();

			State = UiState.Ready;

			// The effects are loaded and the resources marked only when the model loads, so a
			// failed load also leaves both effect fields null.
			GameObject modelObject = ResourceManager.Instance.LoadModel(m_modelName, 1.0f, m_treasureboxTr);
			if (modelObject != null)
			{
				m_treasurebox = modelObject.GetComponent<Treasurebox>();

                m_idleSfx = SfxFactory.LoadSfxToParent(m_idleSfxName, m_treasureFxTr);
                m_openSfx = SfxFactory.LoadSfxToParent(m_openSfxName, m_treasureFxTr);

                ResourceManager.Instance.MakeDontDestroy(m_modelName, ObjectPoolHandle.PoolObjectType.Model);

                ResourceManager.Instance.MakeDontDestroy(m_idleSfxName, ObjectPoolHandle.PoolObjectType.Sfx);
                ResourceManager.Instance.MakeDontDestroy(m_openSfxName, ObjectPoolHandle.PoolObjectType.Sfx);

                // The open effect is created here but kept hidden until a touch calls
                // SetActivateOpenSfx.
                SetDeactivateOpenSfx();
			}

			m_isOpenRewardItem = false;

			m_rewardPopupUI = null;
			m_seasonRewardPopupUI = null;

			// Restores the box view: item area hidden, box and effects shown, touch button
			// enabled.
			m_itemInfoTr.SetActive(false);
			m_treasureboxTr.gameObject.SetActive(true);
			m_treasureFxTr.gameObject.SetActive(true);

			m_canvasBtn.SetActive(true);

            OnUnHideModelAndSfxInUI();

			// The season item is cleared, so SetupUI has to run after Initialize to supply it.
			m_pkSeasonItemInfo = null;
		}

		// UI 설정.
		public void SetupUI(PkRewardResultInfo pkRewardResultInfo, PkItemInfo pkItemInfo, PkItemInfo pkSeasonItemInfo = null)
		{
			// The packets are only stored here; the popups are built after the box has been
			// touched.
			State       = UiState.Ready;

			m_pkRewardResultInfo    = pkRewardResultInfo;
			m_pkItemInfo            = pkItemInfo;

			m_pkSeasonItemInfo				= pkSeasonItemInfo;
		}

		public void OpenUi()
		{
			State = UiState.Open;
			SetActive(true);
		}

        /// <summary>
        /// Sells the first new equipment item right away, depending on the battle auto-restart
        /// mode. With Under4Rank, an item of rank 3 is sold and one of rank 5 is kept; any other
        /// mode leaves isAutoSell false.
        /// </summary>
        public void TryEquipmentAutoSell()
        {
            if (null == m_pkRewardResultInfo || null == m_pkItemInfo)
                return;

            // Converts the packet's enum to the client ItemType by name; Enum.Parse throws if that
            // name does not exist in ItemType.
            ItemType itemType = (ItemType) System.Enum.Parse(typeof(ItemType), m_pkItemInfo.ItemType.ToString());

            if (ItemType.Equipment != itemType && ItemType.GenerateEquipment != itemType)
                return;

            // Only the first entry of NewEquipItemInfoList is considered.
            if (null != m_pkRewardResultInfo.NewEquipItemInfoList && 0 < m_pkRewardResultInfo.NewEquipItemInfoList.Count)
            {
                EquipmentInfo equipInfo = new EquipmentInfo(m_pkRewardResultInfo.NewEquipItemInfoList[0]);

                bool isAutoSell = false;

                switch (Singleton<BattleInfo>.Instance.BattleAutoRestart.AutoSellMode)
                {
                    case BattleAutoRestart.AutoSellEnum.All:
                        {
                            isAutoSell = true;
                        }
                        break;
                    case BattleAutoRestart.AutoSellEnum.Under4Rank:
                        {
                            isAutoSell = (equipInfo.Rank <= 4);
                        }
                        break;
                }

                if (isAutoSell)
                {
                    Singleton<EquipmentController>.Instance.ImmediatelyReqEquipmentSell(equipInfo);
                }
            }
        }

		/// <summary>
		/// Destroys only the topmost layer: the season popup if one exists, otherwise the regular
		/// popup, and with neither it ends the flow directly.
		/// </summary>
		public void ForcedCloseRewardItemUI()
		{
			if (null != m_seasonRewardPopupUI)
			{
				m_seasonRewardPopupUI.DestroyUI();
			}
			else if (null != m_rewardPopupUI)
			{
				m_rewardPopupUI.DestroyUI();
			}
			else
			{
				CloseRewardItem();
			}
		}

		/// <summary>
		/// TouchTreasurebox can refuse the touch; then nothing changes and the button stays active
		/// for another try.
		/// </summary>
		public void OnTouchUI()
		{
			if (m_treasurebox != null && !m_isOpenRewardItem)
			{
				if (m_treasurebox.TouchTreasurebox())
				{
					SetActivateOpenSfx();
					m_isOpenRewardItem = true;

					// The reward content replaces the box only after 1.4 seconds, and the touch
					// button is hidden at once so it cannot fire again during that wait.
					StartCoroutine(CoroutineUtil.DelayStart(1.4f, SetupRewardItem));

					m_canvasBtn.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Returns the model to the pool under m_modelName and destroys both effects, setting each
		/// field to null so a second close does nothing more.
		/// </summary>
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			if (m_treasurebox != null)
			{
                ResourceManager.ReturnToModelPool(m_modelName, m_treasurebox.gameObject);
				m_treasurebox = null;
			}

			if (m_idleSfx != null)
			{
				SfxFactory.DestroySfx(m_idleSfx);
				m_idleSfx = null;
			}

			if (m_openSfx != null)
			{
				SfxFactory.DestroySfx(m_openSfx);
				m_openSfx = null;
			}
		}

		/// <summary>
		/// Builds the popups, swaps the box view for the item area and raises the show event. If no
		/// popup could be built, it closes at once so the result screen can go on.
		/// </summary>
		private void SetupRewardItem()
		{
			bool isOpenUi = SetItemInfo(m_pkRewardResultInfo, m_pkItemInfo, m_pkSeasonItemInfo);
			
			m_itemInfoTr.SetActive(true);
			m_treasureboxTr.gameObject.SetActive(false);
			m_treasureFxTr.gameObject.SetActive(false);

			if (OnActionShowRewardItem != null)
				OnActionShowRewardItem();

			if (isOpenUi == false)
			{
				// 보여줄 보상이 없다. 결과창에서 다음으로 넘어간다.
				CloseRewardItem();
			}
		}

		/// <summary>
		/// Returns true when at least one popup was built. The regular item picks its popup by
		/// type, and every case except the default one needs matching data in the result packet.
		/// Only the first list entry is used, and missing data is logged with nothing built.
		/// </summary>
		private bool SetItemInfo(PkRewardResultInfo pkRewardResultInfo, PkItemInfo pkItemInfo, PkItemInfo pkSeasonItemInfo)
		{
			m_rewardPopupUI = null;
			m_seasonRewardPopupUI = null;

			if (pkItemInfo == null && pkSeasonItemInfo == null)
				return false;

			if (pkItemInfo != null)
			{
				ItemType itemType = (ItemType) System.Enum.Parse(typeof(ItemType), pkItemInfo.ItemType.ToString());

				switch (itemType)
				{
					case ItemType.Character:
						// 캐릭터 획득시.
						if (null != pkRewardResultInfo && null != pkRewardResultInfo.NewCharacterInfoList && 0 < pkRewardResultInfo.NewCharacterInfoList.Count)
						{
							CommonCharacterInfoUI characterInfoUi = UIManager.Instance.LoadUI<CommonCharacterInfoUI>(m_charInfoUIPrefab, m_rewardPopupParent);

							if (null == characterInfoUi)
							{
								string message = "BattleResultReward - fail to load : CommonCharacterInfoUI";
								ErrorReportManager.Instance().SendClientLog(message);
								// Leaves the switch with m_rewardPopupUI still null; the season
								// item is still processed below.
								break;
							}

							PkCharacterInfo pkCharacterInfo = pkRewardResultInfo.NewCharacterInfoList[0];

							CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData((ChrID)pkCharacterInfo.CharacterId);
							characterInfoUi.Setup(characterData, pkCharacterInfo.Rank, pkCharacterInfo.Lv, pkCharacterInfo.StrengthenLv, GameData.IsAwaken(characterData));

							characterInfoUi.SetCloseBtnActive(false);
							// Closing this popup ends the whole reward flow through
							// CloseRewardItem.
							characterInfoUi.OnActionCloseUI += CloseRewardItem;

							m_rewardPopupUI = characterInfoUi;
						}
						else
						{
							string message = string.Format("BattleResultReward - not add Item [id : {0}]", pkItemInfo.ItemId);
							ErrorReportManager.Instance().SendClientLog(message);
						}
						break;

					case ItemType.Equipment:
					case ItemType.GenerateEquipment:
						if (null != pkRewardResultInfo && null != pkRewardResultInfo.NewEquipItemInfoList && 0 < pkRewardResultInfo.NewEquipItemInfoList.Count)
						{
							CommonEquipInfoUI equipInfoUi = UIManager.Instance.LoadUI<CommonEquipInfoUI>(m_equipInfoUIPrefab, m_rewardPopupParent);

							if (null == equipInfoUi)
							{
								string message = "BattleResultReward - fail to load : CommonEquipInfoUI";
								ErrorReportManager.Instance().SendClientLog(message);
								break;
							}

							EquipmentInfo equipInfo = new EquipmentInfo(pkRewardResultInfo.NewEquipItemInfoList[0]);
							bool isEnableSellBtn = !Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial;
							equipInfoUi.SetEquipmentInfo(equipInfo, null, isEnableSellBtn);
							equipInfoUi.OnActionCloseUI += CloseRewardItem;

							m_rewardPopupUI = equipInfoUi;
						}
						else
						{
							string message = string.Format("BattleResultReward - not add equipment [id : {0}]", pkItemInfo.ItemId);
							ErrorReportManager.Instance().SendClientLog(message);
						}
						break;

					case ItemType.SecretDungeonOpenTicket:
						// Needs a positive SecretDungeonId. If the popup fails to load, this case
						// writes no log, unlike the other cases.
						if (null != pkRewardResultInfo && 0 < pkRewardResultInfo.SecretDungeonId)
						{
							CommonSecretOpenUI commonSecretOpenUi = UIManager.Instance.LoadUI<CommonSecretOpenUI>(m_commonSecretOpenUiPrefab, m_rewardPopupParent);

							if (commonSecretOpenUi != null)
							{
								commonSecretOpenUi.Setup(pkRewardResultInfo.SecretDungeonId);
								commonSecretOpenUi.OnActionCloseUI += CloseRewardItem;

								m_rewardPopupUI = commonSecretOpenUi;
							}
						}
						break;

					// Every other item type gets the generic item popup, which needs no list from
					// the result packet.
					default:
						// 일반 아이템 획득시.  ( 등급상자, 제작숙련도 상자, 재료 상자, 경험치 북, 또는 보석 )
						CommonItemInfoUI commonItemInfoUi = UIManager.Instance.LoadUI<CommonItemInfoUI>(m_itemInfoUIPrefab, m_rewardPopupParent);

						if (null == commonItemInfoUi)
						{
							string message = "BattleResultReward - fail to load : CommonItemInfoUI";
							ErrorReportManager.Instance().SendClientLog(message);
							break;
						}

						commonItemInfoUi.Setup(itemType, pkItemInfo.ItemId, pkItemInfo.Amount);
						commonItemInfoUi.OnActionCloseUI += CloseRewardItem;

						m_rewardPopupUI = commonItemInfoUi;
						break;
				}
			}

			// The season popup is built last and hides the regular popup, so the season popup is
			// seen first and CloseSeasonRewardItem later shows the regular one again.
			if (pkSeasonItemInfo != null)
			{
				// 시즌 보상 아이템.
				CommonItemInfoUI commonItemInfoUi = UIManager.Instance.LoadUI<CommonItemInfoUI>(m_itemInfoUIPrefab, m_rewardPopupParent);

				if (null == commonItemInfoUi)
				{
					string message = "BattleResultReward - fail to load : CommonItemInfoUI";
					ErrorReportManager.Instance().SendClientLog(message);
				}
				else
				{
					commonItemInfoUi.Setup((ItemType)pkSeasonItemInfo.ItemType, pkSeasonItemInfo.ItemId, pkSeasonItemInfo.Amount);
					commonItemInfoUi.OnActionCloseUI += CloseSeasonRewardItem;

					m_seasonRewardPopupUI = commonItemInfoUi;

					if (m_rewardPopupUI != null)
					{
						m_rewardPopupUI.gameObject.SetActive(false);
					}
				}
			}

			// For example, with no regular popup but a season popup loaded, this returns true and
			// the flow waits for the season popup to close.
			return m_rewardPopupUI != null || m_seasonRewardPopupUI != null;
		}

		/// <summary>
		/// Chained from the season popup's close event. It reveals the waiting regular popup, or
		/// ends the flow if there is none.
		/// </summary>
		private void CloseSeasonRewardItem()
		{
			// 시즌 보상 아이템 UI가 닫혔을 경우 기존 보상 아이템을 활성화 시키고 종료.
			m_seasonRewardPopupUI = null;

			if(m_rewardPopupUI != null)
			{
				m_rewardPopupUI.gameObject.SetActive(true);
			}
			else
			{
				CloseRewardItem();
			}
		}

		/// <summary>
		/// Clears only the regular popup reference. The close event is raised before the panel and
		/// item area are hidden.
		/// </summary>
		private void CloseRewardItem()
		{
			State = UiState.Close;

			// 보상 Ui 창을 닫는다.
			m_rewardPopupUI = null;

			if (OnActionCloseRewardItem != null)
				OnActionCloseRewardItem();

			SetActive(false);
			m_itemInfoTr.SetActive(false);
		}

		private void SetDeactivateOpenSfx()
		{
			if (m_openSfx == null)
				return;
			m_openSfx.gameObject.SetActive(false);
		}

		/// <summary>
		/// Reloads the open effect if it was never created, then restarts it through its
		/// SfxComponent when that component exists.
		/// </summary>
		private void SetActivateOpenSfx()
		{
			if (m_openSfx == null)
			{
				m_openSfx = SfxFactory.LoadSfxToParent(m_openSfxName, m_treasureFxTr);
			}
			m_openSfx.gameObject.SetActive(true);


			SfxComponent openSfxComponent = m_openSfx.GetComponent<SfxComponent>();
			if (openSfxComponent == null)
				return;
			openSfxComponent.SetActivate();
		}
	}
}
