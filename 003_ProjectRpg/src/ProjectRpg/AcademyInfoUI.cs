/*
 * Info panel for the village academy building. It shows the current and next level, the effect
 * description, the upgrade cost, and the town hall level that an upgrade needs. Initialize fills
 * static data (icon, description, cost icon) and captures the cost text colour only on first load.
 * After that it always re-reads the academy level through SetUp. A parent can push a new level
 * through RefreshBuildingInfo instead. Upgrading is allowed only while the academy's next level
 * does not exceed the town hall level. The upgrade button asks for confirmation before sending the
 * request to VillageInfoManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class AcademyInfoUI : BaseUI
	{
		[SerializeField] RawImage  m_image         = null;
		[SerializeField] Text      m_lvText        = null;
        [SerializeField] Text      m_lvDescText    = null;
		[SerializeField] Text      m_descText      = null;
		[SerializeField] RawImage  m_costIcon      = null;
		[SerializeField] Text      m_upgradeCost   = null;
		[SerializeField] Button    m_upgradeBtn    = null;
		[SerializeField] GameObject m_maxObj		= null;
        [SerializeField] Text       m_reqText       = null;
        /// <summary>
        /// m_reqTextClr1 colours the requirement text when the town hall condition is met, and
        /// m_reqTextClr2 colours it when the condition is not met.
        /// </summary>
        [SerializeField] Color      m_reqTextClr1   = Color.white;
        [SerializeField] Color      m_reqTextClr2   = Color.white;

        /// <summary>
        /// Inspector colour of the cost text, restored whenever the player can afford the upgrade.
        /// </summary>
        Color         m_upgradePriceDefaultClr;

        /// <summary>
        /// Level being displayed, read from VillageInfoManager in SetUp or pushed in through
        /// RefreshBuildingInfo.
        /// </summary>
        int            m_academyLv     = 0;


		public override void Initialize()
		{
			base.Initialize();

			if(m_isFirstLoad)
			{
				BuildingData buildingData = Singleton<GameData>.Instance.GetBuildingData(BuildingID.VillageAcademy);
				InitUIData(buildingData);
                m_isFirstLoad = false;

                // Captured before the first SetUp, because SetAcademyInfo may already turn the
                // text red.
                m_upgradePriceDefaultClr = m_upgradeCost.color;
            }
			
			SetUp();
		}

		
		public void RefreshBuildingInfo(int buildingLv)
		{
			m_academyLv = buildingLv;
            SetAcademyInfo();
		}
	
		void SetUp()
		{
			m_academyLv = Singleton<VillageInfoManager>.Instance.GetBuildingLv(BuildingID.VillageAcademy);            
			SetAcademyInfo();
		}


		void InitUIData(BuildingData data)
		{
			if(data == null) return;

			m_image.texture = Singleton<GameData>.Instance.GetImage(data.Icon);
			m_descText.text = Singleton<GameData>.Instance.GetString(data.Desc);				
			m_costIcon.texture = Singleton<GameData>.Instance.GetItemIcon(data.BuildingLevelUpCostType);
		}

		public void OnClickUpgrade()
		{
			if(IsFulfillUpgradeCondition() == false)
			{
				// When the condition fails, only a notice dialog opens and no request is sent.
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupBuildingUpgradeCanNot), null);
				return;
			}

			// The request is sent only from the dialog's confirm callback. The panel's level
			// changes later, when AcademyUI forwards the building refresh event.
			UIManager.Instance.OpenSystemDialog( 
					Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupCommonUpgrade),
					() => {Singleton<VillageInfoManager>.Instance.ReqUpgradeBuilding(BuildingID.VillageAcademy);}
					);
		}



        bool IsFulfillUpgradeCondition()
        {
            int buildingLv = Singleton<VillageInfoManager>.Instance.GetBuildingLv(BuildingID.VillageTownHall);
            // Example: academy level 3 with town hall level 4 gives 4 <= 4, which is allowed. With
            // town hall level 3 the check fails.
            return (m_academyLv + 1 <= buildingLv);
        }

        void SetAcademyInfo()
        {
            // Level 10 is treated as the cap: the label shows only the current level and the
            // description is emptied.
            bool isMaxLv = m_academyLv == 10;
			m_lvText.text = isMaxLv ? 
				string.Format("Lv.{0}", m_academyLv) :
				string.Format("Lv.{0} -> Lv.{1}", m_academyLv, m_academyLv + 1);

            m_lvDescText.text = isMaxLv ? 
                string.Empty :
                string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupAcademyInfoTapEffectDesc), m_academyLv, m_academyLv + 1);

            int upgradeCost = Singleton<GameData>.Instance.GetBuildingLevelUpNeedCost(BuildingID.VillageAcademy, m_academyLv);
			// A cost of -1 means no cost entry exists, so the cost text is blanked instead of
			// printed.
			if(upgradeCost != -1)
			{
				// N0 prints no decimals and adds group separators for the current culture, so
				// 12500 becomes "12,500" under English formatting.
				m_upgradeCost.text = string.Format("{0:N0}", upgradeCost);
				// The cost turns red while HonorPoint is below the cost.
				m_upgradeCost.color = Singleton<PlayerInfo>.Instance.HonorPoint >= upgradeCost ? m_upgradePriceDefaultClr : Color.red;
			}
			else
			{
				m_upgradeCost.text = string.Empty;
			}

			m_upgradeBtn.gameObject.SetActive(m_academyLv != 10);
			m_maxObj.SetActive(m_academyLv == 10);

            bool isFulfillUpgradeCondition = IsFulfillUpgradeCondition();
            // The format string receives the town hall's name and the academy level that the
            // upgrade would reach.
            m_reqText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupTownHallNeedLevelupText), Singleton<GameData>.Instance.GetBuildingName(BuildingID.VillageTownHall), m_academyLv + 1);
            m_reqText.color = isFulfillUpgradeCondition ? m_reqTextClr1 : m_reqTextClr2;
            // The requirement line is hidden once the academy reaches level 10.
            m_reqText.gameObject.SetActive((m_academyLv < 10));
        }
    }
}
