/*
 * Notice shown when a world is cleared, describing its clear reward; while it is open, the static
 * Instance points to it. Initialize blocks clicks until a 1.5 second delay ends. SetupUI fills the
 * text and reward marks, and for auto-close notices it schedules destruction after 5 seconds and
 * makes clicks do nothing. Clicking a character reward opens the character popup, and this notice
 * closes when that popup closes; any other click closes the notice at once. Closing clears
 * Instance and stops the pending delays.
 */
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
    public class WorldClearRewardNoticeUI : PopupBaseUI
    {
        [SerializeField]
        Text m_descText;

        [SerializeField]
        GameObject m_characterRewardMark;

        [SerializeField]
        GameObject m_equipmentRewardMark;

        [SerializeField]
        Image m_equipmentSetIcon;

        [SerializeField]
        Text m_equipmentSetName;

        WorldClearRewardData m_worldClearRewardData;

        bool m_waitTween;
        bool m_isAutoClose;
        /// <summary>
        /// Set in Initialize and cleared in OnWillBeClosed.
        /// </summary>
        static WorldClearRewardNoticeUI s_instance;
        public static WorldClearRewardNoticeUI Instance
        {
            get
            {
                return s_instance;
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            s_instance = this;
            // Only a non-preload initialization schedules clearing this flag, so a preloaded
            // notice keeps it set.
            m_waitTween = true;
            if (m_isPreloadUI == false)
            {
                this.StartCoroutine(CoroutineUtil.DelayStart(1.5f, ()=>
                    {
                        m_waitTween = false;
                    }));
            }
            m_worldClearRewardData = null;
        }

        /// <summary>
        /// The stored reward is cleared first. If the world or reward data is missing it stays
        /// null, and a click then just closes the notice. The auto-close timer starts before these
        /// checks and runs in either case.
        /// </summary>
        public void SetupUI(WorldID worldID, int dungeonLevel, WorldClearRewardData worldClearRewardData, bool isAutoClose)
        {
            m_worldClearRewardData = null;
            m_isAutoClose = isAutoClose;

            if (m_isAutoClose)
                this.StartCoroutine(CoroutineUtil.DelayStart(5f, DestroyUI));
            
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(worldID);
            if (worldData == null)
                return;

            if (worldClearRewardData == null)
                return;

            SetWorldClearReward(worldData, worldClearRewardData, dungeonLevel);
        }

        public void OnClickUI()
        {
            if (m_waitTween || m_isAutoClose)
                return;
            
            if (m_worldClearRewardData == null)
            {
                DestroyUI();
                return;
            }

            bool isOpenPopup = false;
            // Only the first reward set's type is checked. Destruction is tied to the popup's
            // close event, so the notice closes when the popup does.
            if (m_worldClearRewardData.RewardSet01itemType == ItemType.Character)
            {
                var characterInfoPopup = UIManager.Instance.LoadUI<CommonCharacterInfoUI>();
                if (characterInfoPopup != null)
                {
                    characterInfoPopup.Setup((ChrID)m_worldClearRewardData.RewardSet01itemID);
                    characterInfoPopup.SetCloseBtnActive(false);
                    characterInfoPopup.OnActionCloseUI += DestroyUI;
                }
                // If LoadUI returned null, the notice is closed directly.
                isOpenPopup = characterInfoPopup != null;
            }
            if (isOpenPopup == false)
                DestroyUI();
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            s_instance = null;
            StopAllCoroutines();
        }

        /// <summary>
        /// The description inserts the localized world name into the reward text. Equipment rewards
        /// look up the drop info for this world and dungeon level and show its set icon and name.
        /// If the drop info is missing or the set is None, the icon and name keep their earlier
        /// values.
        /// </summary>
        void SetWorldClearReward(WorldData worldData, WorldClearRewardData worldClearRewardData, int dungeonLevel)
        {
            m_worldClearRewardData = worldClearRewardData;
            m_descText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiWorldClearRewardGetDesc), Singleton<GameData>.Instance.GetString(worldData.Name));

            bool isEquipmentReward = ( worldClearRewardData.RewardSet01itemType == ItemType.Equipment ||
                worldClearRewardData.RewardSet01itemType == ItemType.GenerateEquipment );

            m_characterRewardMark.SetActive(worldClearRewardData.RewardSet01itemType == ItemType.Character);
            m_equipmentRewardMark.SetActive(isEquipmentReward);
            if (isEquipmentReward)
            {
                ScenarioWorldDropInfo dropInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetScenarioWorldDropInfo(worldData.ID, dungeonLevel);
                if (dropInfo != null)
                {
                    SetItemData setitemdata = Singleton<GameData>.Instance.GetSetItemData(dropInfo.SetItemID);
                    if (setitemdata != null && setitemdata.ID != SetItemID.None)
                    {
                        m_equipmentSetIcon.sprite = Singleton<GameData>.Instance.GetSetItemOnIcon(setitemdata);
                        m_equipmentSetName.text = Singleton<GameData>.Instance.GetString(setitemdata.Name);
                    }
                }
            }
        }
    }
}
