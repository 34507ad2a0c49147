/*
 * Tab toggle for one summon option, backed either by a gacha entry or, when a hero piece id is
 * given, by a hero piece. SetData stores the ids, joins the toggle group unless it is the
 * moon-stone fragment tab, sets the icon and name, and then calls RefreshCount. That shows the
 * owned amount of the required currency, or the piece count against the count needed. Clicking
 * raises OnActionClickTab with both ids. m_toggle is cached in Awake, so Awake must run before
 * SetData or SetSelect.
 */
using UnityEngine;
using UnityEngine.UI;

using Protocol;

namespace ProjectRpg
{
    /// <summary>
    /// 영웅 소환 탭 UI class
    /// </summary>
    public class SummonHeroListBoxUI : BaseUI
    {
        [SerializeField]
        private RawImage m_Icon = null;

        [SerializeField]
        private Text m_textName = null;

        [SerializeField]
        private Text m_textReqItem = null;

        [SerializeField]
        private Text m_countTitle = null;

        [SerializeField]
        private Text m_count = null;

        public GachaDataID GachaID { get; protected set; }
        public HeroPieceID HeroPieceID { get; protected set; }
        /// <summary>
        /// Null in hero-piece mode, and also when the lookup in SetData fails.
        /// </summary>
        public GachaData GachaData { get; protected set; }

        /// <summary>요구 아이템 수</summary>
        public int Count { get; protected set; }

        /// <summary>
        /// Cached from this object's Toggle in Awake.
        /// </summary>
        Toggle m_toggle = null;

        /// <summary>
        /// Toggle을 click 했을 때 Action
        /// </summary>
        public event System.Action<GachaDataID, HeroPieceID> OnActionClickTab;


        public void SetData(GachaDataID gachaDataID, ToggleGroup toggleGroup, HeroPieceID heroPieceID = HeroPieceID.None)
        {
            GachaID = gachaDataID;
            HeroPieceID = heroPieceID;

            // The fragment tab stays out of the group, and OnClickTab switches it back off, so it
            // acts like a button and does not deselect the other tabs.
            if (gachaDataID != GachaDataID.GachaHeroMoonStoneFragment)
                m_toggle.group = toggleGroup;

            SetAmountTextState();

            // HeroPieceID.None selects gacha mode; any other value selects hero-piece mode.
            if (heroPieceID == HeroPieceID.None)
            {
                GachaData = Singleton<GameData>.Instance.GetGachaData(gachaDataID);
                if (GachaData == null)
                {
                    // Returns before RefreshCount, so the count label keeps its previous value.
                    DalnoTix.LogErrorFormat(true, "not found gachadata : {0}", gachaDataID);
                    m_textName.text = string.Empty;
                    return;
                }

                m_Icon.texture = Singleton<GameData>.Instance.GetSummonIcon(GachaData);
                m_textName.text = Singleton<GameData>.Instance.GetString(GachaData.GachaName);
            }
            else
            {
                HeroPieceInfo heroPieceInfo = Singleton<ItemInventory>.Instance.HeroPieceInventory.GetHeroPieceInfo(heroPieceID);
                // A missing piece or piece data returns silently, leaving the old icon, name and
                // count in place.
                if (heroPieceInfo == null || heroPieceInfo.HeroPieceData == null) return;

                m_Icon.texture = Singleton<GameData>.Instance.GetHeroPieceIcon(heroPieceID);

                CharacterData charData = Singleton<GameData>.Instance.GetCharacterData(heroPieceInfo.HeroPieceData.HeroID);
                if (charData == null)
                {
                    m_textName.text = string.Empty;
                }
                else
                {
                    // The name is the hero's name followed by the summon-button string, separated
                    // by a space.
                    m_textName.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(charData.Name), Singleton<GameData>.Instance.GetString(StringID.UiGachaButton));
                }
            }

            RefreshCount();
        }

        public void SetSelect()
        {
            if (GachaID != GachaDataID.GachaHeroMoonStoneFragment)
                m_toggle.isOn = true;

            OnClickTab();
        }

        public void RefreshCount()
        {
            if (HeroPieceID == HeroPieceID.None)
            {
                if (GachaData == null) return;

                // Moon stones are looked up by RequierItemID, and cash and friendship points come
                // from PlayerInfo. Any other item type shows 0.
                switch (GachaData.RequierItemType)
                {
                    case ItemType.MoonStone:
                        this.SetCount(Singleton<ItemInventory>.Instance.MoonStoneInventory.GetAmount((MoonStoneID)GachaData.RequierItemID));
                        break;

                    case ItemType.Cash:
                        this.SetCount(Singleton<PlayerInfo>.Instance.Cash);
                        break;
                    case ItemType.FriendshipPoint:
                        this.SetCount(Singleton<PlayerInfo>.Instance.FriendshipPoint);
                        break;
                    default:
                        this.SetCount(0);
                        break;
                }
            }
            else
            {
                HeroPieceInfo heroPieceInfo = Singleton<ItemInventory>.Instance.HeroPieceInventory.GetHeroPieceInfo(HeroPieceID);
                if (heroPieceInfo == null || heroPieceInfo.HeroPieceData == null) return;

                // Piece mode shows owned count over the count needed to get the hero, for example
                // 3/10, without digit grouping.
                Count = heroPieceInfo.Amount;
                m_count.text = string.Format("{0}/{1}", heroPieceInfo.Amount, heroPieceInfo.HeroPieceData.HeroGetCount);
            }
        }

        public void SetCount(int count)
        {
            Count = count;
            m_count.text = string.Format("{0:N0}", count);

            // Without gacha data, only the plain grouped count stays shown.
            if (GachaData == null) return;

            // Gacha ids 200 through 300 inclusive also show the required amount. For example, 1500
            // owned against 3000 required shows 1,500 / 3,000.
            if ((int)GachaID >= 200 && (int)GachaID <= 300) //기원 소환만 추가
                m_count.text = string.Format("{0:N0} / {1:N0}", count, GachaData.RequierItemValue);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionClickTab = null;
        }

        /// <summary>
        /// 소환권 개수 텍스트 상태 변경
        /// </summary>
        private void SetAmountTextState()
        {
            // Only the moon-stone fragment tab hides both the count and its title.
            bool isActive = (GachaID != GachaDataID.GachaHeroMoonStoneFragment);

            m_count.gameObject.SetActive(isActive);
            m_countTitle.gameObject.SetActive(isActive);
        }

        private void Awake()
        {
            m_toggle = this.GetComponent<Toggle>();
        }

        public void OnClickTab()
        {
            // Turns the fragment tab off right away, so it never stays selected.
            if (GachaID == GachaDataID.GachaHeroMoonStoneFragment)
                m_toggle.isOn = false;

            if (OnActionClickTab != null)
            {
                OnActionClickTab(GachaID, HeroPieceID);
            }
        }
    }
}
