/*
 * Fills one technique slot and drives its upgrade button. SetData stores the technique and sets
 * its name and icon. RefreshData is called with the building level and the technique's current
 * level. It looks up level data for the current and next level, then sets the level text, the
 * button label, the open requirement, the cost and the descriptions. SetDescText also builds the
 * confirmation message that OnClickUpgrade shows, so RefreshData must run before the button is
 * used. RefreshCostEnough recolors the displayed cost from the player's current currency without
 * reloading the cost.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

namespace ProjectRpg
{
	public class TechItemSlotUI : BaseUI
    {
        [SerializeField] Text m_itemName;
        [SerializeField] RawImage m_icon;
        [SerializeField] Text m_reqLv;
        [SerializeField] Text m_lv;
        [SerializeField] Text m_desc;
        [SerializeField] Text m_nextLvDesc;
        [SerializeField] Text m_cost;
        [SerializeField] RawImage m_costType;
        [SerializeField] Button m_upgradeObject;
        [SerializeField] GameObject m_maxLvObject;
        [SerializeField] Text m_btnText;
        /// <summary>
        /// Cost color used when the player holds enough of the cost currency. m_notEnoughClr is
        /// used otherwise, including for any cost type that SetUpgradeCost does not check.
        /// </summary>
        [SerializeField] Color m_defaultClr;
        [SerializeField] Color m_notEnoughClr;

        bool m_isMaxLv = false;
        /// <summary>
        /// Confirmation text for OnClickUpgrade, rebuilt by SetDescText on each refresh. It keeps
        /// its previous value when the technique's building is neither the town hall nor the
        /// academy.
        /// </summary>
        string m_strUpgradePopup = string.Empty;

        /// <summary>
        /// Technique shown by the slot, assigned in SetData. RefreshData returns early while its
        /// Target is null; the helpers it calls, RefreshCostEnough and OnClickUpgrade read Target
        /// without checking.
        /// </summary>
        WeakReference<TechniqueData> m_weakTechniqueData = new WeakReference<TechniqueData>(null);
		
		public override void Initialize()
        {
            base.Initialize();
        }

        public void SetData(TechniqueData data)
        {
            // A null technique leaves the slot's previous contents unchanged.
            if (data == null)
            {
                return;
            }

            // Extra-log entries 0 to 2 record each field's value before the matching assignment.
            // They are cleared only after all three assignments succeed, so an exception in
            // between leaves them set.
            ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 0, $"{m_itemName}");
            m_itemName.text = Singleton<GameData>.Instance.GetString(data.Name);
            ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 1, $"{m_icon}");
            m_icon.texture = Singleton<GameData>.Instance.GetImage(data.Icon);
            ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 2, $"{m_weakTechniqueData.Target}");
            m_weakTechniqueData.Target = data;

            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient, 0);
            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient, 1);
            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient, 2);
        }

        public void RefreshData(int buildingLv, int lv)
        {
            if(m_weakTechniqueData.Target == null)
            {
                return;
            }

            m_lv.text = $"Lv. {lv}";

            // Level 0 means not yet learned. Town-hall techniques get their own learn label and
            // every other building gets the common prepare label; learned techniques show the
            // upgrade label.
            if (lv == 0)
            {
                m_btnText.text = Singleton<GameData>.Instance.GetString(m_weakTechniqueData.Target.UseBuilding == BuildingID.VillageTownHall ? StringID.UiCommonTownHallUpgradeTechnique : StringID.UiCommonCommonPrepare);
            }
            else
            {
                m_btnText.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonUpgrade);
            }

            SetOpenState(buildingLv, lv);

            // Level data for lv and lv + 1; a null next level marks the top level. SetDescText
            // handles a null curLvData by describing the next level instead.
            TechniqueLevelData curLvData = Singleton<GameData>.Instance.GetTechniqueLevelData(m_weakTechniqueData.Target.ID, lv);
            TechniqueLevelData nextLvData = Singleton<GameData>.Instance.GetTechniqueLevelData(m_weakTechniqueData.Target.ID, lv + 1);

            // The next-level line is hidden for unlearned techniques and at lv 10. For example, lv
            // 3 shows it, while lv 10 hides it even if level 11 data existed.
            bool isActiveNextLvObject = lv != 0 && lv != 10;
            m_nextLvDesc.gameObject.SetActive(isActiveNextLvObject);

            // Without next-level data the max-level marker replaces the upgrade button, and the
            // cost text is not refreshed.
            if (nextLvData == null)
            {
                m_maxLvObject.SetActive(true);
                m_upgradeObject.gameObject.SetActive(false);
            }
            else
            {
                m_maxLvObject.SetActive(false);
                m_upgradeObject.gameObject.SetActive(true);

                // 업그레이드 비용 갱신
                SetUpgradeCost(nextLvData);
            }

            // 목표 텍스트 갱신
            SetDescText(curLvData, nextLvData);
        }

        /// <summary>
        /// Sets the requirement text and whether upgrading is allowed. By default, buildingLv is
        /// compared with the technique's OpenUseBuildingLevel. Academy techniques instead need the
        /// building level to exceed the technique level. With buildingLv 3 and lv 3, the line asks
        /// for level 4 and the button is disabled; with lv 2 the button is enabled. lv 10 counts as
        /// met.
        /// </summary>
        void SetOpenState(int buildingLv, int lv)
        {
            string popupDescStr = string.Empty;
            int reqBuildingLevel = m_weakTechniqueData.Target.OpenUseBuildingLevel;
            bool isReqBuildingLevel = buildingLv >= m_weakTechniqueData.Target.OpenUseBuildingLevel;

            if (m_weakTechniqueData.Target.UseBuilding == BuildingID.VillageAcademy)
            {
                popupDescStr = Singleton<GameData>.Instance.GetString(StringID.UiPopupAcademyTechniqueOpenLevel);
                reqBuildingLevel = buildingLv + 1;
                isReqBuildingLevel = buildingLv > lv || lv == 10;
            }
            else if (m_weakTechniqueData.Target.UseBuilding == BuildingID.VillageTownHall)
            {
                popupDescStr = Singleton<GameData>.Instance.GetString(StringID.UiPopupTownHallTechniqueOpenLevel);
            }

            // The requirement line's parent is shown only while the requirement is unmet, and the
            // button's interactable flag follows the same check.
            m_reqLv.text = String.Format(popupDescStr, reqBuildingLevel);
            m_reqLv.transform.parent.gameObject.SetActive(!isReqBuildingLevel);

            m_upgradeObject.interactable = isReqBuildingLevel;
        }

        /// <summary>
        /// Shows the next level's cost and its currency icon. {0:N0} formats with the current
        /// culture's digit grouping; for example, 12500 becomes 12,500 where the group separator is
        /// a comma. RefreshCostEnough later parses this text back into a number.
        /// </summary>
        void SetUpgradeCost(TechniqueLevelData nextLevelData)
        {
            m_costType.texture = Singleton<GameData>.Instance.GetItemIcon(nextLevelData.LevelUpCostType);
            m_cost.text = string.Format("{0:N0}", nextLevelData.LevelToBecomeCost);

            // Only AcademySp and HonorPoint are compared against the balance; any other cost type
            // stays not enough.
            bool isEnough = false;
            switch (nextLevelData.LevelUpCostType)
            {
                case ItemType.AcademySp:
                    isEnough = Singleton<PlayerInfo>.Instance.AcademySp >= nextLevelData.LevelToBecomeCost;
                    break;
                case ItemType.HonorPoint:
                    isEnough = Singleton<PlayerInfo>.Instance.HonorPoint >= nextLevelData.LevelToBecomeCost;
                    break;
            }

            m_cost.color = isEnough ? m_defaultClr : m_notEnoughClr;
        }


        /// <summary>
        /// Writes the description and the next-level line, and picks the confirmation message. With
        /// current-level data, the description uses the current value and the message comes from
        /// the TapLearn or TapResearch string. Without it, the description shows the next level's
        /// value and the message comes from the TapFirst strings.
        /// </summary>
        void SetDescText(TechniqueLevelData curLevelData, TechniqueLevelData nextLevelData)
        {
            if (curLevelData != null)
            {
                switch (m_weakTechniqueData.Target.UseBuilding)
                {
                    case BuildingID.VillageTownHall:
                        m_strUpgradePopup = String.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupTownHallLearnTapLearn), m_itemName.text);
                        break;
                    case BuildingID.VillageAcademy:
                        m_strUpgradePopup = String.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupAcademyResearchTapResearch), m_itemName.text);
                        break;
                }

                string desc = Singleton<GameData>.Instance.GetString(m_weakTechniqueData.Target.Desc);
                // The technique's Desc string is a format template whose {0} receives the level
                // value.
                m_desc.text = String.Format(desc, curLevelData.InLevelApplyTechniqueValue);

                if (nextLevelData != null)
                {
                    // The next-level line shows only the increase. For example, current 5 and next
                    // 8 give the next-level label followed by +3, or +3% when the description
                    // template contains a percent sign.
                    int diffLv = nextLevelData.InLevelApplyTechniqueValue - curLevelData.InLevelApplyTechniqueValue;
                    m_nextLvDesc.text = String.Format(
                        desc.Contains("%") ? "{0} +{1}%" : "{0} +{1}", 
                        Singleton<GameData>.Instance.GetString(StringID.UiCommonNextLv), 
                        diffLv);
                }
            }
            else
            {
                switch (m_weakTechniqueData.Target.UseBuilding)
                {
                    case BuildingID.VillageTownHall:
                        m_strUpgradePopup = String.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupTownHallLearnTapFirstLearn), m_itemName.text);
                        break;
                    case BuildingID.VillageAcademy:
                        m_strUpgradePopup = String.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupAcademyResearchTapFirstResearch), m_itemName.text);
                        break;
                }

                // With neither current nor next data, the description keeps its previous text.
                if (nextLevelData != null)
                {
                    string desc = String.Format(Singleton<GameData>.Instance.GetString(m_weakTechniqueData.Target.Desc), nextLevelData.InLevelApplyTechniqueValue);
                    m_desc.text = desc;
                }
            }
        }

        /// <summary>
        /// Recolors the cost after the player's currency changes. The currency type comes from the
        /// technique's level 1 data. The amount is parsed back from the displayed cost text in the
        /// current culture, so that text must have been written by SetUpgradeCost under the same
        /// culture.
        /// </summary>
        public void RefreshCostEnough()
        {
            TechniqueLevelData nextLvData = Singleton<GameData>.Instance.GetTechniqueLevelData(m_weakTechniqueData.Target.ID, 1);
            if (nextLvData == null)
            {
                return;
            }

            // 비용 체크해서 갱신
            int cost;
            // A failed parse leaves cost at 0.
            Int32.TryParse(m_cost.text, NumberStyles.Number, CultureInfo.CurrentCulture, out cost);

            bool isEnough = false;
            switch (nextLvData.LevelUpCostType)
            {
                case ItemType.AcademySp:
                    isEnough = Singleton<PlayerInfo>.Instance.AcademySp >= cost;
                    break;
                case ItemType.HonorPoint:
                    isEnough = Singleton<PlayerInfo>.Instance.HonorPoint >= cost;
                    break;
            }

            m_cost.color = isEnough ? m_defaultClr : m_notEnoughClr;
        }

        /// <summary>
        /// Shows m_strUpgradePopup as a system dialog. Only its confirm callback sends the
        /// learn-or-upgrade request for the slot's technique ID.
        /// </summary>
        public void OnClickUpgrade()
        {
            UIManager.Instance.OpenSystemDialog(
                m_strUpgradePopup,
                () => 
                {
                    Singleton<VillageInfoManager>.Instance.ReqLearnOrUpgradeBuildingTechnique(m_weakTechniqueData.Target.ID);
                },
                null);
        }
    }
}
