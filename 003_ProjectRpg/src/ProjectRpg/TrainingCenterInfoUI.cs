// file: TrainingCenterInfoUI.cs
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class TrainingCenterInfoUI : BaseUI
    {
        [SerializeField] private RawImage m_image;
        [SerializeField] private Text m_lv;
        [SerializeField] private Text m_gainExpText;
        [SerializeField] private Text m_trainingNumText;
        [SerializeField] private Text m_upgradeTrainingNumText;
        [SerializeField] private Text m_desc;

        [SerializeField] private RawImage m_costImage;
        [SerializeField] private Text m_reqCostText;
        [SerializeField] private Button m_upgradeBtn;
        [SerializeField] private GameObject m_maxObj;
        [SerializeField] private Text m_reqText;
        /// <summary>
        /// m_reqTextClr1 colours the town-hall requirement when it is met, and m_reqTextClr2
        /// colours it when it is not.
        /// </summary>
        [SerializeField] private Color m_reqTextClr1;
        [SerializeField] private Color m_reqTextClr2;

        /// <summary>
        /// Taken from the cost text's colour on first load, so RefreshInfo can restore it after
        /// showing red.
        /// </summary>
        private Color m_upgradePriceDefaultClr;

        /// <summary>
        /// The icon, description and cost-currency icon are loaded only once per instance, guarded
        /// by m_isFirstLoad. The level-dependent texts are refreshed on every Initialize from the
        /// current training school level.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (m_isFirstLoad)
            {
                var data = GameData.Instance.GetBuildingData(BuildingID.VillageTrainingSchool);
                m_image.texture = GameData.Instance.GetImage(data.Icon, false);
                m_desc.text = GameData.Instance.GetString(data.Desc);
                m_costImage.texture = GameData.Instance.GetItemIcon(data.BuildingLevelUpCostType, 0);
                m_isFirstLoad = false;
                // Must be captured before RefreshInfo below, which writes either this colour or
                // red into the cost text.
                m_upgradePriceDefaultClr = m_reqCostText.color;
            }

            var level = VillageInfoManager.Instance.GetBuildingLv(BuildingID.VillageTrainingSchool);
            RefreshInfo(level);
        }

        public void OnClickUpgrade()
        {
            // The upgrade request is sent only after the player confirms the system dialog. The
            // panel re-renders when VillageInfoManager raises OnActionRefreshBuilding for the
            // training school.
            UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupCommonUpgrade), () =>
            {
                VillageInfoManager.Instance.ReqUpgradeBuilding(BuildingID.VillageTrainingSchool);
            });
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            VillageInfoManager.Instance.OnActionRefreshBuilding += RefreshBuildingInfo;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            if (!VillageInfoManager.IsApplicationIsQuitting)
            {
                VillageInfoManager.Instance.OnActionRefreshBuilding -= RefreshBuildingInfo;
            }
        }

        /// <summary>
        /// Level 10 is handled as the maximum. At that level the text shows a single level, the
        /// requirement text, upgrade button and expansion text are hidden, and the max marker is
        /// shown. At level 3, for example, the text reads "Lv.3 -&gt; Lv.4", and the button is
        /// interactable only if the town hall is at level 4 or higher.
        /// </summary>
        private void RefreshInfo(int level)
        {
            // 레벨 정보
            m_lv.text = (level == 10) ? string.Format("Lv. {0}", level) : string.Format("Lv.{0} -> Lv.{1}", level, level + 1);
            // 수련관 슬롯 확장
            var SlotCount = TrainingCenterManager.Instance.CurMaxTrainingSlotCount;
            m_trainingNumText.text = string.Format(GameData.Instance.GetString(StringID.UiPopupTrainingSchoolPeopleNum), SlotCount);
            // Formatted with the constant 1, whatever the current level.
            m_upgradeTrainingNumText.text = string.Format(GameData.Instance.GetString(StringID.UiPopupTrainingSchoolLevelUpDesc), 1);
            // 시급
            var gainPerHour = TrainingCenterManager.Instance.GainExpPerHour;
            m_gainExpText.text = string.Format(GameData.Instance.GetString(StringID.UiPopupTrainingSchoolEx), gainPerHour);
            // 비용 정보
            var buildingLevelUpCost = GameData.Instance.GetBuildingLevelUpNeedCost(BuildingID.VillageTrainingSchool, level);
            m_reqCostText.text = string.Format("{0:N0}", buildingLevelUpCost);
            // The cost text turns red when HonorPoint is below the cost for the current level, for
            // example 4,999 points against a cost of 5,000. This affects only the colour: the
            // button's interactable state is decided by the town-hall level alone.
            m_reqCostText.color = (PlayerInfo.Instance.HonorPoint >= buildingLevelUpCost) ? m_upgradePriceDefaultClr : Color.red;
            // 마을회관 정보
            var townHallLv = VillageInfoManager.Instance.GetBuildingLv(BuildingID.VillageTownHall);
            var reqTownHallLv = townHallLv >= level + 1;
            m_reqText.text = string.Format(GameData.Instance.GetString(StringID.UiPopupTownHallNeedLevelupText), GameData.Instance.GetBuildingName(BuildingID.VillageTownHall), level + 1);
            m_reqText.color = reqTownHallLv ? m_reqTextClr1 : m_reqTextClr2;
            m_reqText.gameObject.SetActive(level < 10); // 최대레벨 제거
            // 버튼
            m_upgradeBtn.interactable = reqTownHallLv;
            m_upgradeBtn.gameObject.SetActive(!(level == 10));
            // 수련관 슬롯 확장 정보
            m_upgradeTrainingNumText.gameObject.SetActive(!(level == 10));
            // 최대레벨
            m_maxObj.SetActive(level == 10);
        }

        /// <summary>
        /// Events for other buildings are ignored. For the training school, the level carried by
        /// the event is used instead of querying the manager again.
        /// </summary>
        private void RefreshBuildingInfo(BuildingID buildingID, int buildingLv)
        {
            if (buildingID == BuildingID.VillageTrainingSchool)
            {
                RefreshInfo(buildingLv);
            }
        }
    }
}
