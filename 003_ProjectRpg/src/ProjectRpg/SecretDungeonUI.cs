/*
 * Scrolling list of secret dungeons that passes battle choices up through
 * OnActionSelectDungeonBattle. Initialize hides the list and fills the description with the
 * join-number constant. Showing the list runs RefreshUI, which rebuilds one item per state info
 * from the world manager. Each new item is subscribed to OnSelectBattle. The DestoryItemUI
 * override removes that subscription before the base class destroys the item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ProjectRpg
{
    class SecretDungeonUI : ScrollListBoxUI<long, SecretDungeonListItemUI>
    {
        [SerializeField] private GameObject m_noExistDungeonMark;
        [SerializeField] private Text m_dugeonDesc;

        //--------------------------------------------------------------------------
        public event System.Action<DungeonID> OnActionSelectDungeonBattle;

        //--------------------------------------------------------------------------
        public override void Initialize()
        {
            base.Initialize();

            // The list starts hidden, and the description is set once, since it does not depend on
            // the listed dungeons.
            EnableUI(false);

            m_dugeonDesc.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupDimensionGateDungeonFeatureSecret),
                Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.SecretDungeonJoinNumber));

        }

        //--------------------------------------------------------------------------
        public void EnableUI(bool isEnable)
        {
            // The list is rebuilt only when it changes from hidden to shown, not on each
            // EnableUI(true).
            bool isShow = (IsActive() == false) && (isEnable == true);
            SetActive(isEnable);
            if (isShow == true)
                RefreshUI();
        }

        //--------------------------------------------------------------------------
        public void RefreshUI()
        {
            ClearListItems();

            List<SecretDungeonStateInfo> secretDungeonStateInfoList = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetSecretDungeonStateInfoList();
            // The empty mark shows for both a null list and an empty list. Only null needs the
            // early return, because an empty list adds nothing.
            m_noExistDungeonMark.SetActive(secretDungeonStateInfoList == null || secretDungeonStateInfoList.Count == 0);
            if(secretDungeonStateInfoList == null)
                return;


            foreach(SecretDungeonStateInfo info in secretDungeonStateInfoList)
            {
                LoadAndAddSecretDungeonListItemUI(info);
            }
        }

        private void OnSelectBattle(DungeonID dungeonID)
        {
            if(OnActionSelectDungeonBattle != null)
            {
                OnActionSelectDungeonBattle(dungeonID);
            }
        }

        private void LoadAndAddSecretDungeonListItemUI(SecretDungeonStateInfo info)
        {
            // The key is the list root's current child count, not an ID taken from the info.
            SecretDungeonListItemUI uiInstance = AddListItem(m_listRoot.transform.childCount, m_listRoot);
            if(uiInstance == null)
            {
                DalnoTix.LogError("error failed add SecretDungeonListItemUI : " + info.DungeonID);
                return;
            }

            uiInstance.Setup(info);
            // The subscription is made after Setup. A failed add returns earlier, so no item is
            // left subscribed without being set up.
            uiInstance.OnActionSelectDungeonBattle += OnSelectBattle;
        }

        protected override void DestoryItemUI(SecretDungeonListItemUI itemUI)
        {
            // Unsubscribing first stops a removed item from calling back into this list.
            itemUI.OnActionSelectDungeonBattle -= OnSelectBattle;

            base.DestoryItemUI(itemUI);
        }

    }
}
