/*
 * Banner advertising the reward for clearing a scenario world at a given level. SetupUI hides the
 * banner and drops any held reward. It shows the banner again only if the world, its last dungeon
 * and that dungeon's clear reward all exist and the player has not yet received the reward. The
 * mark displayed depends on the reward's first item type, and tapping a character reward opens a
 * character info popup.
 */
namespace ProjectRpg
{
    using UnityEngine;

    public class WorldMapWorldClearRewardUI : BaseUI
    {
        [SerializeField]
        private UnityEngine.UI.Text m_worldNameText;

        [SerializeField]
        private GameObject m_characterRewardMark;                               ///< 캐릭터 보상 마크
        [SerializeField]
        private GameObject m_equipmentRewardMark;                               ///< 장비 보상 마크
        [SerializeField]
        private UnityEngine.UI.Image m_equipmentSetIcon;                        ///< 장비 세트 아이콘
        [SerializeField]
        private UnityEngine.UI.Text m_equipmentSetName;                         ///< 장비 세트 이름

        /// <summary>
        /// Null whenever the banner is hidden; OnClickUI treats null as nothing to show.
        /// </summary>
        private WorldClearRewardData m_worldClearRewardData;

        public override void Initialize()
        {
            base.Initialize();

            SetActive(false);
            m_worldClearRewardData = null;
        }

        /// <summary>
        /// The reward is keyed by the last dungeon of the world at this level, so each world and
        /// level pair maps to at most one reward.
        /// </summary>
        public void SetupUI(WorldID worldID, int dungeonLevel)
        {
            SetActive(false);
            m_worldClearRewardData = null;

            // 월드 정보 가져옴
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(worldID);
            if (worldData == null)
                return;

            DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetLastDungeonStateInfo(worldID, dungeonLevel);
            if (dungeonStateInfo == null)
                return;

            WorldClearRewardData worldClearRewardData = Singleton<GameData>.Instance.GetWorldClearRewardData(dungeonStateInfo.DungeonID);
            if (worldClearRewardData == null)
                return;

            //이미 수령한 상태면 출력하지 않음
            if (Singleton<PlayerInfo>.Instance.WorldClearRewardMgr.IsReceiveReward(worldClearRewardData.ID))
                return;

            SetWorldClearReward(worldData, worldClearRewardData, dungeonLevel);
        }

        /// <summary>
        /// The character and equipment marks are mutually exclusive, and other item types show
        /// neither. For equipment and generated equipment, the set icon and name come from the
        /// world's drop info. They are written only when a set with an ID other than None is found;
        /// otherwise the previous icon and name remain.
        /// </summary>
        private void SetWorldClearReward(
            WorldData worldData,
            WorldClearRewardData worldClearRewardData,
            int dungeonLevel
            )
        {
            SetActive(true);

            m_worldClearRewardData = worldClearRewardData;

            // 아이템 타입이 장비일 경우만 장비 슬롯을 표시 할 것
            bool isEquipment = (worldClearRewardData.RewardSet01itemType == ItemType.Equipment || worldClearRewardData.RewardSet01itemType == ItemType.GenerateEquipment);

            m_worldNameText.text = Singleton<GameData>.Instance.GetString(worldData.Name);
            m_characterRewardMark.SetActive(worldClearRewardData.RewardSet01itemType == ItemType.Character);
            m_equipmentRewardMark.SetActive(isEquipment);

            // 장비일 경우만 로드 할 것
            if (isEquipment == true)
            {
                var worldDropInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetScenarioWorldDropInfo(worldData.ID, dungeonLevel);
                if (worldDropInfo != null)
                {
                    SetItemData setItemData = Singleton<GameData>.Instance.GetSetItemData(worldDropInfo.SetItemID);
                    if (setItemData != null && setItemData.ID != SetItemID.None)
                    {
                        m_equipmentSetIcon.sprite = Singleton<GameData>.Instance.GetSetItemOnIcon(setItemData);
                        m_equipmentSetName.text = Singleton<GameData>.Instance.GetString(setItemData.Name);
                    }
                }
            }


        }

        /// <summary>
        /// Only character rewards react. The reward item ID is cast to a character ID for the
        /// popup, and the popup's close button is hidden.
        /// </summary>
        public void OnClickUI()
        {
            if (m_worldClearRewardData == null)
                return;

            //캐릭터 월드 클리어 보상일 경우 캐릭터 정보 팝업창 출력
            if (m_worldClearRewardData.RewardSet01itemType == ItemType.Character)
            {
                var commonCharPopup = UIManager.Instance.LoadUI<CommonCharacterInfoUI>();
                if (commonCharPopup != null)
                {
                    commonCharPopup.Setup((ChrID)m_worldClearRewardData.RewardSet01itemID);
                    commonCharPopup.SetCloseBtnActive(false);
                }

            }

        }

    }
}
