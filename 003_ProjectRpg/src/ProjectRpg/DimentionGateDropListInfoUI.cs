/*
 * Floor-by-floor drop list popup for one world. Setup sets the title, loads the world's dungeon
 * list, fills a dropdown with one "nF" option per dungeon and selects the first. Each dropdown
 * change looks up that dungeon's reward data and lists its unique equipment as rows keyed by
 * EquipmentID. While enabled, the popup closes on the back button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class DimentionGateDropListInfoUI : ScrollListBoxUI<EquipmentID, DimentionGateDropListItemUI>
    {
        [SerializeField] Text m_UITitle;
        [SerializeField] Dropdown m_dropdown;

        private List<DungeonData> m_dungeonDataList = new List<DungeonData>();

        public override void Initialize()
        {
            base.Initialize();
        }

        public void Setup(WorldID worldID)
        {
            var worldData = Singleton<GameData>.Instance.GetWorldData(worldID);
            // A missing world gives an empty title rather than an error.
            m_UITitle.text = worldData != null ? Singleton<GameData>.Instance.GetString(worldData.Name) : string.Empty;
            m_dungeonDataList = Singleton<GameData>.Instance.GetDungeonDataList(worldID);

            // With no dungeon list, the dropdown and rows are left as they were.
            if (m_dungeonDataList == null)
                return;
            RefreshDropDownList(m_dungeonDataList.Count);
        }

        private void RefreshDropDownList(int dropListCount)
        {
            m_dropdown.options.Clear();
            // Labels count from 1 and indexes from 0. Three dungeons give "1F", "2F" and "3F" at
            // values 0 to 2, so value i maps to m_dungeonDataList[i].
            for (var i = 1; i <= dropListCount; i++)
            {
                var option = new Dropdown.OptionData(string.Format("{0}F", i));
                m_dropdown.options.Add(option);
            }

            m_dropdown.value = 0;
            // Called directly because setting a value the dropdown already has raises no change
            // event, and the first floor would otherwise not be listed.
            OnNameDropValueChanged(0);
        }

        private void Setup(DungeonRewardData rewardData)
        {
            // Old rows are cleared first, so a reward with no equipment shows an empty list.
            ClearListItems();
            if (rewardData.Equipments == null)
                return;

            foreach (var item in rewardData.Equipments)
            {
                var equipData = Singleton<GameData>.Instance.GetEquipmentData(item.ID);
                // Lists only unique equipment and skips entries that are missing or not unique.
                if (equipData == null || equipData.IsUnique == false)
                    continue;

                var itemUI = AddListItem(equipData.ID, m_listRoot);
                itemUI.SetEquipInfo(equipData);
            }

            // Stops inertia and returns the content to its origin for the new floor.
            m_scrollRect.StopMovement();
            m_scrollRect.content.anchoredPosition = Vector2.zero;
        }

        private void OnEventBackButton()
        {
            DestroyUI();
        }

        public void OnNameDropValueChanged(int index)
        {
            try
            {
                // An index outside the dungeon list throws to the caller.
                var dungeonData = m_dungeonDataList[index];
                // Only the dungeon's RewardDataId1 is used for that floor's drops.
                var rewardData = Singleton<GameData>.Instance.GetDungeonRewardData(dungeonData.RewardDataId1);
                Setup(rewardData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The static back button event is subscribed on enable and removed on disable, so a
            // disabled or destroyed popup does not receive it.
            UIManager.BackButtonEvent += OnEventBackButton;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIManager.BackButtonEvent -= OnEventBackButton;
        }


    }
}
