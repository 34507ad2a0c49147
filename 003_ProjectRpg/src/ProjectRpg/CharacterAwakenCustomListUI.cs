/*
 * Lists the characters that can be awakened, taken from GameCharacterManager's sorted inventory,
 * and highlights the one item that matches AwakenController.TargetUID. SetUp stores the selection
 * callback and loads the list. Each item built in SetItemData sends its click to OnSelectSlot,
 * which moves the highlight and then passes the new UID to the callback.
 */
using Protocol;

namespace ProjectRpg
{
    public class CharacterAwakenCustomListUI : CustomScrollListBoxUI<long, TrainingCenterHeroListItemUI>
    {
        public event System.Action<long> OnActionSelectSlot;

        #region Public Functions
        public void SetUp(System.Action<long> eventHandlerSelectSlot)
        {
            OnActionSelectSlot = eventHandlerSelectSlot;

            var sortedList = Singleton<GameCharacterManager>.Instance.GetInventorySortedCharacterInfosCanAwaken();

            SetDataListAsync(sortedList);
        }
        #endregion // Public Functions

        #region BaseUI Methods
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            OnActionSelectSlot = null;
        }
        #endregion // BaseUI Methods

        #region Private Functions
        protected override void SetItemData(long uID, TrainingCenterHeroListItemUI item)
        {
            var characterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uID);
            item.OpenUI(characterInfo, false);

            // The highlight comes from the controller's current target, so an item built later
            // still shows the current selection.
            var isSelected = Singleton<GameCharacterManager>.Instance.AwakenController.TargetUID == uID;
            item.Select(isSelected);

            item.OnActionClickSlot += OnSelectSlot;
        }
        
        private void OnSelectSlot(GameCharacterInfo characterInfo)
        {
            if (characterInfo == null)
                return;

            // This is read before the callback fires, so it is still the previous target and is
            // used below to clear the old highlight. Clicking the current target returns early, so
            // the callback is not raised again.
            var reinforceCharacterUID = Singleton<GameCharacterManager>.Instance.AwakenController.TargetUID;
            if (characterInfo.UID == reinforceCharacterUID)
                return;

            var item = GetListItem(characterInfo.UID);
            if (item != null)
            {
                item.Select(true);
            }

            var beforeItem = GetListItem(reinforceCharacterUID);
            if (beforeItem != null)
            {
                beforeItem.Select(false);
            }

            if (OnActionSelectSlot != null)
                OnActionSelectSlot(characterInfo.UID);
        }
        #endregion // Private Functions
    }
}
