/*
 * Popup for one character's comment board. SetUI may be called before the popup finishes opening;
 * it then only stores the data, and OnCompleteOpenUI replays the call. A full setup builds a
 * dictionary of the character's element variants, sets up the element toggles from it, finds an
 * owned copy of the character and requests the first page of posts. Paging uses m_lastContentUid
 * as a cursor, where 0 means the first page. m_bWaitRes allows only one list request at a time,
 * and m_isStaleRes drops a response that was overtaken by an element or sort change and asks
 * again. Server responses arrive through GameRequest events hooked in OnChainActions and unhooked
 * in OnUnchainActions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Protocol;

namespace ProjectRpg
{
    public class CharacterBoardUI : PopupBaseUI
    {
        [SerializeField]
        private CharacterBoardCharInfo m_charInfo;
        [SerializeField]
        private CharacterBoardList m_boardList;
        [SerializeField]
        private CustomInputFieldUI m_boardInputFieldUI;
        [SerializeField]
        private Text m_sortText;
        [SerializeField]
        private GameObject m_checkObj;
        [SerializeField]
        private Button m_openChrBtn;

        [SerializeField]
        private CharacterBoardElementalToggleUI[] m_elementalToggles;

        [SerializeField]
        private Color m_fireClr;
        [SerializeField]
        private Color m_waterClr;
        [SerializeField]
        private Color m_windClr;
        [SerializeField]
        private Color m_lightClr;
        [SerializeField]
        private Color m_darkClr;


        /// Properties ==================================================================

        public static bool IsOpen { get; private set; }
        /// <summary>
        /// The field starts as Latest, but Initialize calls Clear, which sets Recommend, so a
        /// freshly opened popup sorts by recommendation.
        /// </summary>
        private CharacterBoardListType m_sortType = CharacterBoardListType.Latest;
        public CharacterBoardListType SortType
        {
            get { return m_sortType; }
            // Besides storing the value, the setter updates the sort label. Any value other than
            // these two leaves the label unchanged.
            private set
            {
                m_sortType = value;
                switch(value)
                {
                    case CharacterBoardListType.Recommend:
                        m_sortText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroEvaluationRecommend);
                        break;
                    case CharacterBoardListType.Latest:
                        m_sortText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroEvaluationLatest);
                        break;
                }
            }
        }

        /// <summary>
        /// While this is None, ReqBoardList sends nothing.
        /// </summary>
        private ElementalType m_selectElementalType;
        private CharacterData m_characterData;
        private Dictionary<ElementalType, CharacterData> m_chrDataDictionary = new Dictionary<ElementalType, CharacterData>();
        /// <summary>
        /// The id the board is keyed by. For an awakened character it is the OriginChr, so both
        /// forms share one board.
        /// </summary>
        private ChrID m_boardChrID;
        /// <summary>
        /// 0 requests the first page. Otherwise it holds the uid of the last regular post received,
        /// which is sent as the paging cursor.
        /// </summary>
        private long m_lastContentUid = 0;
        /// <summary>
        /// Whether a new post marks the writer's own character as viewable. ReqBoardWrite forces it
        /// to false when no owned copy is known.
        /// </summary>
        private bool m_isOpenChr = false;
        /// <summary>
        /// The uid of the owned copy of this character, or 0 when none was found.
        /// </summary>
        private long m_ownChrUID = 0;
        /// <summary>
        /// True while a list request is out. It blocks further list requests until
        /// OnResCharacterBoardList clears it.
        /// </summary>
        private bool m_bWaitRes = false;
        /// <summary>
        /// Set when the element or sort changes while a list request is out; its response is then
        /// dropped and the list asked for again.
        /// </summary>
        private bool m_isStaleRes = false;
        /// <summary>
        /// True once SetUI has run after the open completed. While it is false, OnCompleteOpenUI
        /// replays the stored data.
        /// </summary>
        private bool m_isSetup = false;
 
        /// Methods ======================================================================

        public override void Initialize()
        {
            base.Initialize();
            // Clear resets the paging cursor, the wait flag, the element and the sort before the
            // child widgets are set up.
            Clear();

            m_charInfo.Initialize();
            m_boardList.Initialize();
            m_boardInputFieldUI.Initialize();
            m_boardInputFieldUI.SetupUI(TouchInputType.CharacterBoard);

            m_isOpenChr = true;
            m_checkObj.SetActive(false);

            IsOpen = true;

            m_isSetup = false;
        }

        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            // When SetUI was never called, m_characterData is still null from Clear, so the replay
            // takes SetUI's clearing path.
            if (!m_isSetup)
            {
                SetUI(m_characterData, m_ownChrUID);
            }
        }

        public void SetUI(CharacterData characterData, long charUid = 0)
        {
            // Before the open completes, only the data, the uid and the board id are stored.
            // m_isSetup stays false, so the work happens later in OnCompleteOpenUI.
            if (!IsCompleteOpen)
            {
                SetCharacterInfo(characterData, charUid);
                return;
            }

            m_isSetup = true;

            if(characterData == null)
            {
                Clear();
                return;
            }


            SetCharacterInfo(characterData, charUid);
            // The dictionary must be built before the toggles, because SetElementalToggles reads
            // its keys.
            SetCharDictionary();
            SetElementalToggles();

            // Without model data the element keeps its previous value, None after Clear, and then
            // ReqBoardList sends nothing.
            var modelData = Singleton<GameData>.Instance.GetModelData(characterData.ModelDataID);
            if(modelData != null)
            {
                m_selectElementalType = modelData.Elemental;
            }
            
            m_charInfo.SetCharacterInfo(characterData, characterData.BirthRank, GameData.IsAwaken(characterData));

            // Needs m_boardChrID, which SetCharacterInfo set just above.
            CheckOwnChr();
            // m_selectElementalType already holds this type, so any SelectElementalType call for
            // the same type stops at its equality check.
            ElementalToggleOn(m_selectElementalType);

            ReqBoardList();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            IsOpen = false;
            Clear();

            m_boardInputFieldUI.CloseUI();
            m_boardList.CloseUI();
            m_chrDataDictionary.Clear();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<GameRequest>.Instance.OnResCharacterBoardList += OnResCharacterBoardList;
            Singleton<GameRequest>.Instance.OnResCharacterBoardWrite += OnResCharacterBoardWrite;
            Singleton<GameRequest>.Instance.OnResCharacterBoardCharacterInfo += OnResCharacterBoardCharacterInfo;
            Singleton<GameRequest>.Instance.OnResCharacterBoardRecommend += OnResCharacterBoardRecommend;

            m_boardInputFieldUI.OnActionDone += OnDoneBoardInputMessage;
            m_boardList.OnActionReqMoreList += ReqBoardList;
            
            foreach(var toggle in m_elementalToggles)
            {
                toggle.OnActionClickElementalToggle += SelectElementalType;
            }
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // The singleton's Instance is not touched while the application is quitting, so during
            // shutdown only the local handlers are removed.
            if(!Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                Singleton<GameRequest>.Instance.OnResCharacterBoardList -= OnResCharacterBoardList;
                Singleton<GameRequest>.Instance.OnResCharacterBoardWrite -= OnResCharacterBoardWrite;
                Singleton<GameRequest>.Instance.OnResCharacterBoardCharacterInfo -= OnResCharacterBoardCharacterInfo;
                Singleton<GameRequest>.Instance.OnResCharacterBoardRecommend -= OnResCharacterBoardRecommend;
            }

            m_boardInputFieldUI.OnActionDone -= OnDoneBoardInputMessage;
            m_boardList.OnActionReqMoreList -= ReqBoardList;

            foreach (var toggle in m_elementalToggles)
            {
                toggle.OnActionClickElementalToggle -= SelectElementalType;
            }
        }

        private void Refresh(CharacterData characterData)
        {
            m_charInfo.SetCharacterInfo(characterData, characterData.BirthRank, GameData.IsAwaken(characterData));
            // The own uid is zeroed so that CheckOwnChr scans the inventory again for the newly
            // selected variant instead of keeping the old copy.
            m_boardChrID = GameData.IsAwaken(characterData) ? characterData.OriginChr : characterData.ID;
            m_ownChrUID = 0;
            CheckOwnChr();
        }

        private void Clear()
        {
            m_characterData = null;
            m_charInfo.SetCharacterInfo(null, 0, false);
            SortType = CharacterBoardListType.Recommend;
            m_selectElementalType = ElementalType.None;
            m_lastContentUid = 0;
            m_bWaitRes = false;
        }

        /// Event handler ===========================================================

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        /// Req method =============================================================

        private void ReqBoardList()
        {
            // Each of the three guards skips the request silently: no character, no element, or a
            // request already out.
            if (m_characterData == null)
            {
                return;
            }

            if (m_selectElementalType == ElementalType.None)
            {
                return;
            }

            if (m_bWaitRes)
            {
                return;
            }

            PkReqCharacterBoardList request = new PkReqCharacterBoardList();
            request.CharacterId = (int)m_boardChrID;
            request.LastContentUid = m_lastContentUid;
            request.ListType = SortType;

            Singleton<GameRequest>.Instance.GetCharacterBoardList(request);
            // The flag is set once the request is sent and cleared in OnResCharacterBoardList.
            m_bWaitRes = true;
        }

        private void SetCharacterInfo(CharacterData characterData, long charUid)
        {
            m_characterData = characterData;
            m_ownChrUID = charUid;
            // For example, an awakened character maps to its OriginChr, a normal character maps to
            // its own ID, and null maps to ChrID.None.
            m_boardChrID = characterData == null ? ChrID.None : (GameData.IsAwaken(characterData) ? characterData.OriginChr : characterData.ID);
        }

        private void SetCharDictionary()
        {
            // Only elements for which GameData returns a variant are added, so the dictionary
            // holds between zero and five entries, and the Add calls cannot collide because it is
            // cleared first.
            ElementalType[] ableElementalType = new ElementalType[]
            { ElementalType.Fire, ElementalType.Water, ElementalType.Wind, ElementalType.Light, ElementalType.Dark };

            m_chrDataDictionary.Clear();

            foreach(var elementalType in ableElementalType)
            {
                var chrData = Singleton<GameData>.Instance.GetCharacterDataChangedElemantal(m_characterData.ID, elementalType);
                if(chrData != null)
                {
                    m_chrDataDictionary.Add(elementalType, chrData);
                }
            }
        }
        
        /// <summary>
        /// Returns null when the character has no variant for that element.
        /// </summary>
        private CharacterData GetChrData(ElementalType type)
        {
            CharacterData chrData;
            return m_chrDataDictionary.TryGetValue(type, out chrData) ? chrData : null;
        }

        /// <summary>
        /// Toggle i is shown only while i is below the variant count, and it takes the key at the
        /// mirrored position. For example, with keys enumerated as Fire, Water, Dark, toggle 0 gets
        /// Dark, toggle 1 gets Water, toggle 2 gets Fire, and any later toggles are hidden.
        /// </summary>
        private void SetElementalToggles()
        {
            int max = m_chrDataDictionary.Count;
            var elementalTypes = m_chrDataDictionary.Keys.ToArray();
            for (int i = 0; i < m_elementalToggles.Length; i++)
            {
                var toggle = m_elementalToggles[i];
                bool isSet = i < max;
                toggle.SetActive(isSet);
                if (!isSet)
                {
                    continue;
                }

                var elementalType = elementalTypes[elementalTypes.Length - (i + 1)];
                toggle.SetUp(elementalType, GetColorbyElemental(elementalType));
            }
        }

        private void SelectElementalType(ElementalType type)
        {
            if (type == m_selectElementalType)
            {
                return;
            }

            // When no variant exists for the clicked element, the previous element's toggle is
            // turned back on and no request is made.
            m_characterData = GetChrData(type);
            if (m_characterData == null)
            {
                ElementalToggleOn(m_selectElementalType);
                return;
            }

            m_lastContentUid = 0;
            m_selectElementalType = type;

            Refresh(m_characterData);
            // DropPendingBoardList must run before ReqBoardList. If a request is out, the response
            // is marked stale and ReqBoardList returns at its wait guard. When the old response
            // arrives, it is discarded and the list is asked for again with the new element,
            // starting from cursor 0.
            DropPendingBoardList();
            ReqBoardList();
        }

        private void DropPendingBoardList()
        {
            if (m_bWaitRes)
            {
                m_isStaleRes = true;
            }
        }

        private void ElementalToggleOn(ElementalType type)
        {
            foreach(var toggle in m_elementalToggles)
            {
                if(toggle.ElementalType == type)
                {
                    toggle.ToggleOn();
                }
            }
        }

        private void OnResCharacterBoardList(PkResCharacterBoardList pkResCharacterBoardList)
        {
            // The wait flag is cleared first, so the re-request in the stale branch is not blocked
            // by its own guard.
            m_bWaitRes = false;

            if (m_isStaleRes)
            {
                m_isStaleRes = false;
                ReqBoardList();
                return;
            }

            if (NetEventErrorHandler.CheckPacketResult(pkResCharacterBoardList.Result, typeof(PkResCharacterBoardList).ToString()))
            {
                // A cursor of 0 means this response is the first page, so the list is rebuilt. The
                // cursor then moves to the last regular post's uid. An empty page or a failed
                // result leaves the cursor unchanged.
                m_boardList.SetUp(pkResCharacterBoardList, m_lastContentUid == 0);
                var contentList = pkResCharacterBoardList.ContentList;
                if (contentList != null && contentList.Count > 0)
                {
                    m_lastContentUid = contentList[contentList.Count - 1].ContentUid;
                }
            }
        }

        private void OnResCharacterBoardWrite(PkResCharacterBoardWrite pkResCharacterBoardWrite)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResCharacterBoardWrite.Result, typeof(PkResCharacterBoardWrite).ToString()))
            {
                // After a successful write, the board switches to recommendation order and reloads
                // from the first page.
                SortType = CharacterBoardListType.Recommend;
                m_lastContentUid = 0;

                ReqBoardList();
            }
        }

        private void OnResCharacterBoardCharacterInfo(PkResCharacterBoardCharacterInfo pkResCharacterBoardCharacterInfo)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResCharacterBoardCharacterInfo.Result, typeof(PkResCharacterBoardCharacterInfo).ToString()))
            {
                var ui = UIManager.Instance.LoadUI<CharacterBoardChrInfoUI>(GetRootUILayer());
                // The recommend count shown in the detail popup is read from the board row,
                // preferring the best row, and is 0 when no row holds that uid.
                ui.SetUp(pkResCharacterBoardCharacterInfo, m_boardList.GetRecommendNum(pkResCharacterBoardCharacterInfo.ContentUid));
            }
            else
            {
                // Any failed result shows the "not found" alert.
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupUserEvaluationHeroNone));
            }
        }

        private void OnResCharacterBoardRecommend(PkResCharacterBoardRecommend pkResCharacterBoardRecommend)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResCharacterBoardRecommend.Result, typeof(PkResCharacterBoardRecommend).ToString()))
            {
                m_boardList.RecommendBoard(pkResCharacterBoardRecommend.ContentUid, pkResCharacterBoardRecommend.RecommendNum);
            }
            else if(pkResCharacterBoardRecommend.Result == PacketResultCode.AlreadyAction)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupHeroEvaluationAlreadyRecommend));
            }
        }

        /// <summary>
        /// Checks run in order: an empty message is ignored silently, an overlong message and a
        /// message with banned words each show an alert, and only the filtered text is sent.
        /// </summary>
        private void OnDoneBoardInputMessage(TouchInputType inputType, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            if (!message.IsValidLengthForDesc())
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupOverText));
                return;
            }

            string resultMessage;
            if (!BanWordFilter.TryGetFilterdValidText(message, out resultMessage))
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupNotUseWord));
                return;
            }

            ReqBoardWrite(resultMessage);
        }

        private void ReqBoardWrite(string msg)
        {
            var isOpen = m_isOpenChr;
            // Without an owned copy, the post can never be marked as showing the writer's
            // character, whatever the checkbox says.
            if (m_ownChrUID == 0)
            {
                isOpen = false;
            }
            
            PkReqCharacterBoardWrite request = new PkReqCharacterBoardWrite();
            request.CharacterId = (int)m_boardChrID;
            request.CharacterUid = m_ownChrUID;
            request.Content = msg;
            request.IsOpenCharacter = isOpen;

            Singleton<GameRequest>.Instance.WriteCharacterBoard(request);
        }

        /// 내 캐릭 확인 =========

        private void CheckOwnChr()
        {
            // A known own uid just shows the check mark and keeps m_isOpenChr as it is. Otherwise
            // both inventory lists are scanned, one for the base id and one for the other form
            // (the awakened ID or AwakenChr), and the smallest uid found is kept. For example,
            // inventory uids 42, 17 and 30 give 17.
            if (m_ownChrUID != 0)
            {
                m_checkObj.SetActive(true);
                return;
            }

            if (m_characterData == null)
            {
                m_checkObj.SetActive(false);
                return;
            }
            ChrID otherChrID = ChrID.None;
            otherChrID = GameData.IsAwaken(m_characterData) ? m_characterData.ID : m_characterData.AwakenChr;

            var invenChrData = Singleton<GameCharacterManager>.Instance.GetInventoryCharacterInfos(m_boardChrID);
            var invenChrData2 = Singleton<GameCharacterManager>.Instance.GetInventoryCharacterInfos(otherChrID);

            if (invenChrData != null)
            {
                foreach(var chrData in invenChrData)
                {
                    if(m_ownChrUID == 0)
                    {
                        m_ownChrUID = chrData.UID;
                    }
                    else if(m_ownChrUID > chrData.UID)
                    {
                        m_ownChrUID = chrData.UID;
                    }
                }
            }

            if (invenChrData2 != null)
            {
                foreach (var chrData in invenChrData2)
                {
                    if (m_ownChrUID == 0)
                    {
                        m_ownChrUID = chrData.UID;
                    }
                    else if (m_ownChrUID > chrData.UID)
                    {
                        m_ownChrUID = chrData.UID;
                    }
                }
            }

            // The character is marked open exactly when an owned copy was found.
            m_isOpenChr = m_ownChrUID != 0;
            m_checkObj.SetActive(m_isOpenChr);
        }

        /// <summary>
        /// Each element has a colour set in the inspector; any other type gets white.
        /// </summary>
        private Color GetColorbyElemental(ElementalType elementalType)
        {
            switch(elementalType)
            {
                case ElementalType.Fire:
                    return m_fireClr;
                case ElementalType.Water:
                    return m_waterClr;
                case ElementalType.Wind:
                    return m_windClr;
                case ElementalType.Light:
                    return m_lightClr;
                case ElementalType.Dark:
                    return m_darkClr;
                default:
                    return Color.white;
            }
        }

        /// Event link method =======================================================

        public void OnClickAlignBtn()
        {
            switch(SortType)
            {
                case CharacterBoardListType.Recommend:
                    SortType = CharacterBoardListType.Latest;
                    break;
                case CharacterBoardListType.Latest:
                    SortType = CharacterBoardListType.Recommend;
                    break;
            }

            // Changing the sort restarts paging at the first page, and a request still out is
            // marked stale so its response is replaced.
            m_lastContentUid = 0;
            DropPendingBoardList();
            ReqBoardList();
        }

        public void OnClickChangeMyChrState()
        {
            // Without an owned copy an alert is shown and the state does not change. When the
            // character is currently open, a notice is shown and the flag still flips, so open
            // becomes closed.
            if (m_ownChrUID == 0)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupEvaluationNoHero));
                return;
            }
            if (m_isOpenChr)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupEvaluationNoPublic));
            }

            m_isOpenChr = !m_isOpenChr;
            m_checkObj.SetActive(m_isOpenChr);
        }
    }
}
