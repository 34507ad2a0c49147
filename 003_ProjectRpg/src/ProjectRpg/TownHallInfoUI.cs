/*
 * Shows the town hall's level, gold collection rate, storage cap, upgrade requirements and upgrade
 * cost, plus a countdown until gold storage is full. Initialize loads the icon, description and
 * cost icon once, then SetUp reads the current building level and SetTownHallInfo fills the level,
 * charge and requirement sections from it. The requirement checks build up
 * m_isFulfillUpgradeCondition, and OnClickUpgrade reads it to show either a refusal dialog or a
 * confirmation that requests the upgrade. Update polls the remaining fill time every frame while
 * m_isNeedUpdate is set, and stops once the time reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ProjectRpg
{
    public class TownHallInfoUI : BaseUI
    {
        [SerializeField] Text m_lv;
        [SerializeField] Text m_chargeInfoText;
        [SerializeField] Text m_remainTimeText;
        [SerializeField] Text m_maxCountText;
        [SerializeField] Text m_levelupInfoText;

        [SerializeField] RawImage m_image;
        [SerializeField] Text m_descText;
        [SerializeField] Text m_reqLv;
        [SerializeField] Text[] m_reqTexts;
        [SerializeField] Text m_upgradePrice;
        [SerializeField] RawImage m_costIcon;
        [SerializeField] Button m_upgradeBtn;
        [SerializeField] GameObject m_maxObj;

        /// <summary>
        /// Color for a met requirement; m_reqTextClr2 below is used for an unmet one.
        /// </summary>
        [SerializeField] Color m_reqTextClr1;
        [SerializeField] Color m_reqTextClr2;

        TimeSpan m_remainTime;
        /// <summary>
        /// Set by Initialize and by RefreshTechnique. Update clears it once the remaining time
        /// reaches zero, which stops further polling.
        /// </summary>
        bool m_isNeedUpdate;
        /// <summary>
        /// Captured on first load so that RefreshUpgradeBtnState can restore the price color after
        /// showing it in red.
        /// </summary>
        Color m_upgradePriceDefaultClr;
        bool m_isCanUpgrade;
        /// <summary>
        /// Set to true at the start of SetReqLvupInfo and cleared by any unmet requirement. At max
        /// level it stays true.
        /// </summary>
        bool m_isFulfillUpgradeCondition;

        public override void Initialize ()
        {
            base.Initialize ();

            // The building's icon, description and cost icon do not depend on level, so they load
            // once. The default price color is read here, before RefreshUpgradeBtnState can first
            // turn it red.
            if (m_isFirstLoad) {
                var buildingData = Singleton<GameData>.Instance.GetBuildingData (BuildingID.VillageTownHall);
                InitUIData (buildingData);
                m_isFirstLoad = false;

                m_upgradePriceDefaultClr = m_upgradePrice.color;
            }

            // Restarts the countdown each time the panel is initialized.
            m_isNeedUpdate = true;

            SetUp ();
        }

        public void RefreshBuildingInfo (int buildingLv)
        {
            SetTownHallInfo (buildingLv);
        }

        public void RefreshTechnique (TechniqueID techId)
        {
            // Only the TownHallGoldAdd technique changes the gold shown here, so any other
            // technique is ignored.
            if (techId != TechniqueID.TownHallGoldAdd)
                return;

            m_isNeedUpdate = true;

            var lv = Singleton<VillageInfoManager>.Instance.GetBuildingLv (BuildingID.VillageTownHall);
            SetChargeInfo (lv);
        }

        public void OnResRefreshHonorPoint ()
        {
            SetUp ();
        }

        public void OnClickUpgrade ()
        {
            // Uses the flag from the last SetReqLvupInfo run. The honor-point cost is not part of
            // this check.
            if(!m_isFulfillUpgradeCondition) {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString (StringID.UiAlertPopupBuildingUpgradeCanNot ));
                return;
            }

            // The upgrade request is sent only from the confirm callback of this dialog.
            UIManager.Instance.OpenSystemDialog (Singleton<GameData>.Instance.GetString (StringID.UiAlertPopupCommonUpgrade),
                () => {
                    Singleton<VillageInfoManager>.Instance.ReqUpgradeBuilding (BuildingID.VillageTownHall);
                },
                null
            );
        }

        void InitUIData (BuildingData data)
        {
            // With null data the icons and description keep their previous contents.
            if (data == null) {
                return;
            }

            // 건물 아이콘, 건물 설명, 재화 아이콘 초기화
            m_image.texture = Singleton<GameData>.Instance.GetImage (data.Icon);
            m_descText.text = Singleton<GameData>.Instance.GetString (data.Desc);
            m_costIcon.texture = Singleton<GameData>.Instance.GetItemIcon (data.BuildingLevelUpCostType);
        }

        void SetUp ()
        {
            var lv =  Singleton<VillageInfoManager>.Instance.GetBuildingLv(BuildingID.VillageTownHall);
            SetTownHallInfo (lv);
        }

        void SetTownHallInfo(int townhallLv)
        {
            // SetReqLvupInfo must run after the level is known, because it sets the flag that
            // OnClickUpgrade reads.
            SetTownHallLv (townhallLv);
            SetChargeInfo (townhallLv);
            SetReqLvupInfo (townhallLv);
        }

        void SetTownHallLv(int lv)
        {
            // Level 10 is treated as the maximum. For example, level 3 shows "Lv.3 -> Lv.4" with
            // the upgrade button visible, while level 10 shows "Lv.10", hides the button and
            // level-up text, and shows the max object.
            var isMaxTownhall = (10 == lv);

            // Lv.XX -> XX이부분은 [현재 Lv] -> [다음 Lv]
            m_lv.text = isMaxTownhall ? string.Format ("Lv.{0}", lv) : string.Format ("Lv.{0} -> Lv.{1}", lv, lv + 1);

            m_upgradeBtn.gameObject.SetActive (!isMaxTownhall);
            m_maxObj.SetActive (isMaxTownhall);
            m_levelupInfoText.gameObject.SetActive (!isMaxTownhall);
        }

        void SetChargeInfo(int lv)
        {
            // 시간당 골드 비축량, 비축 한계
            var data = Singleton<GameData>.Instance.GetTownHallUpData ((TownHallLevelID)lv);
            m_maxCountText.text = string.Format ("{0} : {1}", Singleton<GameData>.Instance.GetString (StringID.UiPopupTownHallMaxStorageTltle), data.GoldStorageMax);

            var addText = string.Format (Singleton<GameData>.Instance.GetString (StringID.UiPopupTownHallGoldAdd02 ), Singleton<VillageInfoManager>.Instance.TownHallInfo.GoldCollectionPerHour);
            m_chargeInfoText.text = string.Format ("{0} : {1}", Singleton<GameData>.Instance.GetString (StringID.UiPopupTownHallGoldAddTltle), addText);
            m_levelupInfoText.text = string.Format (Singleton<GameData>.Instance.GetString (StringID.UiPopupTownHallLevelUpDesc), Singleton<VillageInfoManager>.Instance.TownHallInfo.NextLevelAddGoldStorage);
        }

        void SetReqLvupInfo(int lv)
        {
            m_isFulfillUpgradeCondition = true;

            // At max level every requirement line is hidden and the flag stays true. The price is
            // not refreshed on this path.
            if(10 == lv) {
                foreach (var text in m_reqTexts) {
                    text.gameObject.SetActive (false);
                }
                m_reqLv.gameObject.SetActive (false);
            } else {
                var data = Singleton<GameData>.Instance.GetTownHallUpData ((TownHallLevelID)lv);
                var playerLv = Singleton<PlayerInfo>.Instance.Level;
                // For example, player level 15 against a ConditionLevel of 20 fails: the line uses
                // m_reqTextClr2 and upgrading is blocked.
                var isFulfillConditionLv = playerLv >= data.ConditionLevel;

                if(!isFulfillConditionLv) {
                    m_isFulfillUpgradeCondition = false;
                }

                // 레벨업의 필요한 플레이어의 레벨 초기화 ( 만족 여부에 따라 색상 변경. )
                m_reqLv.text = string.Format (Singleton<GameData>.Instance.GetString (StringID.UiPopupTownHallNeedLevelupText), Singleton<GameData>.Instance.GetString (StringID.UiCommonPlayerLv), data.ConditionLevel);
                m_reqLv.color = isFulfillConditionLv ? m_reqTextClr1 : m_reqTextClr2;

                // 할당된 Text Object만 활성화 하고 Text를 선정해주심.
                m_reqTexts [0].gameObject.SetActive (BuildingID.None != data.Condition01);
                m_reqTexts [1].gameObject.SetActive (BuildingID.None != data.Condition02);
                m_reqTexts [2].gameObject.SetActive (BuildingID.None != data.Condition03);

                // 조건 만족할시 색상 변경.
                // 건물 명칭, 요구 만족 값, 만족 여부.
                SetReqText (m_reqTexts [0], data.Condition01, data.Condition01value, ref m_isFulfillUpgradeCondition);
                SetReqText (m_reqTexts [1], data.Condition02, data.Condition02value, ref m_isFulfillUpgradeCondition);
                SetReqText (m_reqTexts [2], data.Condition03, data.Condition03value, ref m_isFulfillUpgradeCondition);

                // 현재 상황에 의해 강화 버튼의 상태 변경.
                RefreshUpgradeBtnState (lv);
            }
        }

        /// <summary>
        /// Checks one required building's level, but only while its text object is active. It can
        /// only clear canUpgrade and never sets it, so all three calls must pass for the flag to
        /// stay true.
        /// </summary>
        void SetReqText(Text textObj, BuildingID reqBuildingID , int conditionVal, ref bool canUpgrade) {
            if (textObj.gameObject.activeSelf) {
                var lv = Singleton<VillageInfoManager>.Instance.GetBuildingLv (reqBuildingID);
                // For example, a required building at level 2 with conditionVal 3 is unmet, so the
                // line is colored with m_reqTextClr2.
                var isFulfill = lv >= conditionVal;

                textObj.text = string.Format (Singleton<GameData>.Instance.GetString (StringID.UiPopupTownHallNeedLevelupText), Singleton<GameData>.Instance.GetBuildingName(reqBuildingID), conditionVal);
                textObj.color = isFulfill ? m_reqTextClr1 : m_reqTextClr2;

                if(!isFulfill) {
                    canUpgrade = false;
                }
            }
        }

        void RefreshUpgradeBtnState(int lv)
        {
            // 레벨업 비용 표시.
            var costHp = Singleton<GameData>.Instance.GetBuildingLevelUpNeedCost (BuildingID.VillageTownHall, lv);
            m_upgradePrice.text = string.Format ("{0:N0}", costHp);

            // 비용 부족시 가격 색상 빨강
            m_upgradePrice.color = Singleton<PlayerInfo>.Instance.HonorPoint >= costHp ? m_upgradePriceDefaultClr : Color.red;
        }

        /// <summary>
        /// Unity calls this every frame while the component is active.
        /// </summary>
        public void Update()
        {
            if(!m_isNeedUpdate) {
                return;
            }

            m_remainTime = Singleton<VillageInfoManager>.Instance.MaxFreeChargeGoldRemainTime;

            // A negative remaining time is clamped to zero, polling stops, and the text below is
            // still written once showing zeros.
            if (m_remainTime <= TimeSpan.Zero) {
                m_isNeedUpdate = false;
                m_remainTime = TimeSpan.Zero;
            } 

            // Only the Hours, Minutes and Seconds parts are shown. TimeSpan.Hours excludes whole
            // days, so 1 day and 2 hours displays as 2 hours.
            m_remainTimeText.text =  string.Format (Singleton<GameData>.Instance.GetString (StringID.UiPopupTownHallMaxStorageTime), m_remainTime.Hours, m_remainTime.Minutes, m_remainTime.Seconds);
        }
    }
}
