/*
 * Popup listing what a world drops. SetupUI clears earlier content, toggles the scenario or hell
 * gate sections by world type, then fills them. Scenario worlds get an enemy list from the drop
 * info's reward data, plus the set item's icon, name and up to two piece bonuses. Hell gate worlds
 * get only the enemy list from the first dungeon's first reward. Enemy slots are loaded from a
 * prefab under the scroll content and tracked in a list, so ClearAll can return them to the UI
 * pool on refresh and on close.
 */
namespace ProjectRpg
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class WorldMapDropInfoUI : PopupBaseUI
    {

        /// <summary>
        /// Binds one set-piece bonus row: its container, a title carrying the required piece count,
        /// and an attribute description.
        /// </summary>
        [System.Serializable]
        public class SetPieceInfoUI
        {
            public GameObject PieceInfoObject;
            public Text     Title;
            public Text     Desc;

            public void SetActive(bool bActive)
            {
                PieceInfoObject.SetActive(bActive);
            }

        }

        [UnityEngine.SerializeField]
        private ScrollRect m_heroScrollRect;

        /// <summary>
        /// Slots currently on screen. Each came from LoadUI with m_dropChrSlotUIPrefab and is
        /// returned to the pool under that prefab's name.
        /// </summary>
        private List<WorldMapDropInfoEnemySlot> m_dropChrSlotList = new List<WorldMapDropInfoEnemySlot>();

        [UnityEngine.SerializeField]
        private GameObject m_dropChrSlotUIPrefab;

        [SerializeField]
        private UnityEngine.UI.Image m_setItemIcon;
        [SerializeField]
        private UnityEngine.UI.Text m_setItemName;

        [UnityEngine.SerializeField]
        private SetPieceInfoUI m_pieceInfo1;

        [UnityEngine.SerializeField]
        private SetPieceInfoUI m_pieceInfo2;

        [SerializeField]
        private GameObject m_scenarioDropGO;
        [SerializeField]
        private GameObject m_scenarioDungeonInfoGO;

        [SerializeField]
        private GameObject m_hellgateDropGO;

        private WeakReference<ScenarioWorldDropInfo> m_weakDropInfo = new WeakReference<ScenarioWorldDropInfo>(null);

        /// <summary>
        /// ClearAll runs first so that slots from a previous call are pooled before new ones are
        /// added, and the set item widgets start hidden. World types other than the two handled
        /// show the scenario sections but leave them empty.
        /// </summary>
        public void SetupUI(WorldID worldID, int dungeonLevel)
        {
            ClearAll();

            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(worldID);
            SetDropObjectState(worldData.WorldType);

            switch (worldData.WorldType)
            {
                case WorldType.Scenario:
                    SetupScenarioDropInfo(worldID, dungeonLevel);
                    break;

                case WorldType.HellGate:
                    SetupHellgateDropInfo();
                    break;
            }
        }
        private void SetupScenarioDropInfo(WorldID worldID, int dungeonLevel)
        {
            ScenarioWorldDropInfo dropInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetScenarioWorldDropInfo(worldID, dungeonLevel);

            RefreshEnemyList(dropInfo.DungeonRewardDataID);
            RefreshDropSetItemDesc(dropInfo.SetItemID);
        }
        /// <summary>
        /// Returns without filling anything when the hell gate world has no first dungeon state,
        /// leaving the list empty after ClearAll.
        /// </summary>
        private void SetupHellgateDropInfo()
        {
            var dungeonStateInfo = Singleton<WorldInfoManager>.Instance.HellGateWorld.GetFirstDungeonStateInfo();
            if (dungeonStateInfo == null)
                return;

            RefreshEnemyList(dungeonStateInfo.DungeonData.RewardDataId1);
        }


        /// <summary>
        /// Adds one slot per reward character, in the order of the Characters collection. Nothing
        /// is added when the reward data or its character list is null.
        /// </summary>
        void RefreshEnemyList(DungeonRewardDataID dungeonRewardId)
        {
            DungeonRewardData dungeonrewarddata = Singleton<GameData>.Instance.GetDungeonRewardData(dungeonRewardId);
            if (dungeonrewarddata == null || dungeonrewarddata.Characters == null)
            {
                return;
            }

            foreach (DungeonRewardCharacter chrData in dungeonrewarddata.Characters)
            {
                var result = UIManager.Instance.LoadUI<WorldMapDropInfoEnemySlot>(m_dropChrSlotUIPrefab, m_heroScrollRect.content.gameObject);
                result.SetCharacter(chrData);

                m_dropChrSlotList.Add(result);
            }

        }
        /// <summary>
        /// The icon is hidden by ClearAll and only shown again here once set item data is found. A
        /// missing set item therefore leaves the icon hidden, the name empty and both piece rows
        /// off.
        /// </summary>
        private void RefreshDropSetItemDesc(SetItemID setItemID)
        {
            SetItemData setItemData = Singleton<GameData>.Instance.GetSetItemData(setItemID);
            if (setItemData == null)
                return;

            m_setItemIcon.gameObject.SetActive(true);
            m_setItemIcon.sprite = Singleton<GameData>.Instance.GetSetItemOnIcon(setItemData);
            m_setItemName.text = Singleton<GameData>.Instance.GetString(setItemData.Name);

            SetItemDesc(setItemData.AttributeType1, setItemData.AttributeValue1, setItemData.RequirePieceNumber1, m_pieceInfo1);
            SetItemDesc(setItemData.AttributeType2, setItemData.AttributeValue2, setItemData.RequirePieceNumber2, m_pieceInfo2);
        }

        /// <summary>
        /// A None attribute hides the row. Otherwise the title puts the piece count before the
        /// localized set effect label, so piece 2 gives "2 " followed by that label, and the
        /// description is the attribute text for the value.
        /// </summary>
        private void SetItemDesc(AttributeType attributeType, int value, int piece, SetPieceInfoUI setPieceInfoUI)
        {
            if (attributeType == AttributeType.None)
            {
                setPieceInfoUI.SetActive(false);
                return;
            }

            setPieceInfoUI.SetActive(true);

            setPieceInfoUI.Title.text = string.Format("{0} {1}", piece,Singleton<GameData>.Instance.GetString(StringID.UiChaManageEquipmentInfoPopupSetEffect));
            setPieceInfoUI.Desc.text = Singleton<GameData>.Instance.GetAttributeInfoText(attributeType,value);

        }

        /// <summary>
        /// StopMovement halts any scroll inertia before the content is emptied.
        /// </summary>
        private void ClearAll()
        {
            m_heroScrollRect.StopMovement();

            ClearDropChrSlotList();
            m_setItemIcon.gameObject.SetActive(false);
            m_setItemName.text = string.Empty;
            m_pieceInfo1.SetActive(false);
            m_pieceInfo2.SetActive(false);

        }

        /// <summary>
        /// Clears on close so pooled slots are handed back even if SetupUI is never called again.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            ClearAll();
        }

        private void ClearDropChrSlotList()
        {
            foreach (WorldMapDropInfoEnemySlot item in m_dropChrSlotList)
            {
                ResourceManager.ReturnToUIPool(m_dropChrSlotUIPrefab.name, item.gameObject);
            }

            m_dropChrSlotList.Clear();
        }

        /// <summary>
        /// The back button closes the popup the same way OnClickClose does.
        /// </summary>
        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        /// <summary>
        /// Scenario and any type not listed show the scenario drop and dungeon info sections;
        /// HellGate shows only its own section.
        /// </summary>
        void SetDropObjectState(WorldType worldType)
        {
            switch (worldType)
            {
                case WorldType.Scenario:
                    m_scenarioDropGO.SetActive(true);
                    m_scenarioDungeonInfoGO.SetActive(true);
                    m_hellgateDropGO.SetActive(false);
                    break;

                case WorldType.HellGate:
                    m_scenarioDropGO.SetActive(false);
                    m_scenarioDungeonInfoGO.SetActive(false);
                    m_hellgateDropGO.SetActive(true);
                    break;
                default:
                    m_scenarioDropGO.SetActive(true);
                    m_scenarioDungeonInfoGO.SetActive(true);
                    m_hellgateDropGO.SetActive(false);
                    break;
            }
        }

        public void OnClickClose()
        {
            DestroyUI();
        }
    }
}
