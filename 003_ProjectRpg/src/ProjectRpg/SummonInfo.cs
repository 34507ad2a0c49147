/*
 * Shows one summon offer, either a gacha entry or a hero piece summon, chosen by whether a hero
 * piece ID is given. It fills title, description, icon and price from game data or the piece
 * inventory. Missing data blanks the panel and hides its icons and buttons.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SummonInfo : BaseUI
    {
        [SerializeField]
        private Text m_titleText;

        [SerializeField]
        private Text m_descText;

        [SerializeField]
        private RawImage m_Icon;

        [SerializeField]
        private RawImage m_moneyIcon;

        [SerializeField]
        private Text m_moneyText;

        [SerializeField]
        private Text m_10timesMoneyText;

        [SerializeField]
        private GameObject m_specialSummonHeroListBtn;

        [SerializeField]
        private GameObject m_summon10timesBtn;

        public GachaDataID GachaID { get; private set; }
        public HeroPieceID HeroPieceID { get; private set; }

        public void SetData(GachaDataID gachaDataID, HeroPieceID heroPieceID)
        {
            this.GachaID = gachaDataID;            
            this.HeroPieceID = heroPieceID;

            // The ten-times button shows only for Gacha01; HeroPieceID.None selects the gacha
            // display and any other ID selects the hero piece one.
            m_summon10timesBtn.SetActive(gachaDataID == GachaDataID.Gacha01);

            if (heroPieceID == HeroPieceID.None)
            {
                SetGachaInfo(gachaDataID);              
            }
            else
            {
                SetPieceHeroGachaInfo(heroPieceID);
            }
        }

        private void SetGachaInfo(GachaDataID gachaDataID)
        {
            GachaData gachaData = Singleton<GameData>.Instance.GetGachaData(gachaDataID);
            if(gachaData == null)
            {
                Clear();
                return;
            }

            m_titleText.text = Singleton<GameData>.Instance.GetString(gachaData.GachaName);
            m_descText.text = Singleton<GameData>.Instance.GetString(gachaData.GachaDesc);
            m_Icon.texture = Singleton<GameData>.Instance.GetSummonIcon(gachaData);
            // Cash and friendship point prices show the raw required value; any other type shows
            // the gold cost. Only this gold branch sets the ten-times price, e.g. GoldCost 1500
            // gives "1,500" and "15,000" in an English culture.
            if (gachaData.RequierItemType == ItemType.Cash)
            {
                m_moneyIcon.texture = Singleton<GameData>.Instance.GetItemIcon(ItemType.Cash, 0);
                m_moneyText.text = gachaData.RequierItemValue.ToString();
            }
            else if (gachaData.RequierItemType == ItemType.FriendshipPoint)
            {
                m_moneyIcon.texture = Singleton<GameData>.Instance.GetItemIcon(ItemType.FriendshipPoint, 0);
                m_moneyText.text = gachaData.RequierItemValue.ToString();
            } 
            else
            {
                m_moneyIcon.texture = Singleton<GameData>.Instance.GetItemIcon(ItemType.Gold, 0);
                m_moneyText.text = string.Format("{0:N0}", gachaData.GoldCost);
                m_10timesMoneyText.text = string.Format("{0:N0}", gachaData.GoldCost * 10);
            }
			
            m_Icon.gameObject.SetActive(true);
            m_moneyIcon.gameObject.SetActive(true);
        }

        private void SetPieceHeroGachaInfo(HeroPieceID heroPieceID)
        {
            HeroPieceInfo heroPieceInfo = Singleton<ItemInventory>.Instance.HeroPieceInventory.GetHeroPieceInfo(heroPieceID);
            // Missing piece info or piece data clears the panel.
            if(heroPieceInfo == null || heroPieceInfo.HeroPieceData == null)
            {
                Clear();
                return;
            }

            m_Icon.texture = Singleton<GameData>.Instance.GetHeroPieceIcon(heroPieceID);

            CharacterData charData = Singleton<GameData>.Instance.GetCharacterData(heroPieceInfo.HeroPieceData.HeroID);

            // With no character data the title is empty; otherwise it is the character name
            // followed by the gacha button text.
            m_titleText.text = charData == null ? 
                                string.Empty : string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(charData.Name), Singleton<GameData>.Instance.GetString(StringID.UiGachaButton));
            
            m_descText.text = Singleton<GameData>.Instance.GetString(StringID.UiGachaDescHeroMoonStoneFragment);

            m_moneyIcon.texture = Singleton<GameData>.Instance.GetItemIcon(ItemType.Gold, 0);
            // The gold price is shown without thousands separators, unlike the gacha path.
            m_moneyText.text = heroPieceInfo.HeroPieceData.HeroGetGold.ToString();

            m_Icon.gameObject.SetActive(true);
            m_moneyIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Blanks the texts and hides both icons and both buttons, overriding the ten-times button
        /// state that SetData set just before.
        /// </summary>
        private void Clear()
        {
            m_titleText.text = string.Empty;
            m_descText.text = string.Empty;
            m_moneyText.text = string.Empty;

            m_Icon.gameObject.SetActive(false);
            m_moneyIcon.gameObject.SetActive(false);

            m_specialSummonHeroListBtn.SetActive(false);
            m_summon10timesBtn.SetActive(false);
        }
    }
}
