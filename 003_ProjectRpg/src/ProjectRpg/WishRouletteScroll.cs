/*
 * Runs the wish roulette for one spring panel. It fills the inherited roulette slots with
 * WishListItemUI entries from the spring data and passes the player's wish click up to the owner.
 * On a successful server result it spins to the slot whose menu ID matches. The OnStopSelectItem
 * override opens the reward popup from the result stored before the spin, and results with no
 * matching slot skip the spin and open the popup at once. Each popup opening is followed by
 * OnActionShowReward, which tells the owner the reward has been shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class WishRouletteScroll : RouletteScroll
    {
        /// <summary>
        /// Slot that matched the last result; ClearAll resets it.
        /// </summary>
        private WishListItemUI m_selectItemUI;
        /// <summary>
        /// Result kept from OnResSuccessUseWishSpring so that OnStopSelectItem can build the popup
        /// from it.
        /// </summary>
        private Protocol.PkItemInfo m_resItemInfo;
        private Protocol.PkRewardResultInfo m_resRewardResultInfo;

        public event Action OnActionClickWish;
        public event Action OnActionShowReward;

        /// <summary>
        /// Assigns both callbacks, replacing any earlier handlers.
        /// </summary>
        public void SetUp(Action onSelectWish, Action onEndShow)
        {
            OnActionClickWish = onSelectWish;
            OnActionShowReward = onEndShow;
        }

        public void SetWishRouletteItems(WishSpringID wishSpringID)
        {
            switch (wishSpringID)
            {
                case WishSpringID.GeneralWish:
                    {
                        SetGeneralSpringItems();
                    }
                    break;

                case WishSpringID.HighclassWish:
                    {
                        SetHighclassSpringItems();
                    }
                    break;
            }
        }

        public void OnClickWish()
        {
            if (null != OnActionClickWish)
            {
                OnActionClickWish();
            }
        }

        /// <summary>
        /// A null item skips the spin and opens the generic item popup with ItemType.None and no
        /// reward info. Otherwise the result is stored first, because OnStopSelectItem reads it.
        /// The first slot whose menu ID equals menuID then becomes the selection, and the roulette
        /// is started and stopped right away. If no slot matches, the popup is shown directly.
        /// </summary>
        public void OnResSuccessUseWishSpring(int menuID, Protocol.PkItemInfo itemInfo, Protocol.PkRewardResultInfo pkRewardResultInfo)
        {
            bool isMatchRewardItem = false;
            if (null == itemInfo)
            {
                ShowRewardItemPopup(0, ItemType.None, 0, null);
                return;
            }

            m_resItemInfo = itemInfo;
            m_resRewardResultInfo = pkRewardResultInfo;

            for (int listIdx = 0; listIdx < m_items.Length; ++listIdx)
            {
                var wishListItemUI = GetWishListItem(m_items[listIdx]);

                // Slots are scanned in order, so when menu IDs are duplicated the first slot wins.
                if (false == wishListItemUI.IsMatchWishResult(menuID))
                {
                    continue;
                }

                m_selectItemUI = wishListItemUI;

                SetSelectIdx(listIdx);
                OnClickRouletteStart();
                OnClickRouletteStop();

                isMatchRewardItem = true;
                break;
            }

            if(false == isMatchRewardItem)
            {
                ShowRewardItemPopup(itemInfo.ItemId, (ItemType)itemInfo.ItemType, itemInfo.Amount, pkRewardResultInfo);
            }
        }

        public void ClearAll()
        {
            m_selectItemUI = null;
        }

        /// <summary>
        /// Opens the popup from the stored result after the base stop handling has run.
        /// </summary>
        protected override void OnStopSelectItem()
        {
            base.OnStopSelectItem();

            ShowRewardItemPopup(m_resItemInfo.ItemId, (ItemType)m_resItemInfo.ItemType, m_resItemInfo.Amount, m_resRewardResultInfo);
        }

        /// <summary>
        /// Returns null for an empty slot entry; otherwise returns the WishListItemUI on it, or
        /// null if the object has none.
        /// </summary>
        private WishListItemUI GetWishListItem(GameObject item)
        {
            if (null == item)
            {
                return null;
            }

            return item.GetComponent<WishListItemUI>();
        }

        /// <summary>
        /// Picks the popup by item type. Characters use the first entry of NewCharacterInfoList for
        /// rank, level and strengthen level when that list has entries, and otherwise only the ID;
        /// the character popup's close button is hidden. Equipment builds EquipmentInfo from the
        /// first new equipment entry, or from null when none came back. Every other type,
        /// ItemType.None included, gets the generic item popup with ID and amount. The owner
        /// callback runs after any branch.
        /// </summary>
        private void ShowRewardItemPopup(int itemID, ItemType itemType, int itemNum, Protocol.PkRewardResultInfo pkRewardResultInfo)
        {
            switch (itemType)
            {
                case ItemType.Character:
                    {
                        var commonCharacterInfoUI = UIManager.Instance.LoadUI<CommonCharacterInfoUI>();

                        if (null != pkRewardResultInfo && null != pkRewardResultInfo.NewCharacterInfoList && pkRewardResultInfo.NewCharacterInfoList.Count > 0)
                        {
                            var newCharacterInfo = pkRewardResultInfo.NewCharacterInfoList[0];
                            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData((ChrID)newCharacterInfo.CharacterId);
                            commonCharacterInfoUI.Setup(characterData, newCharacterInfo.Rank, newCharacterInfo.Lv, newCharacterInfo.StrengthenLv, GameData.IsAwaken(characterData));
                        }
                        else
                        {
                            commonCharacterInfoUI.Setup((ChrID)itemID);
                        }
                        commonCharacterInfoUI.SetCloseBtnActive(false);
                    }
                    break;

                case ItemType.Equipment:
                case ItemType.GenerateEquipment:
                    {
                        var commonEquipInfoUI = UIManager.Instance.LoadUI<CommonEquipInfoUI>();

                        Protocol.PkEquipItemInfo equipItemInfo = null;
                        if (null != pkRewardResultInfo && null != pkRewardResultInfo.NewEquipItemInfoList && pkRewardResultInfo.NewEquipItemInfoList.Count > 0)
                        {
                            equipItemInfo = pkRewardResultInfo.NewEquipItemInfoList[0];
                        }

                        EquipmentInfo equipmentInfo = new EquipmentInfo(equipItemInfo);

                        commonEquipInfoUI.SetEquipmentInfo(equipmentInfo, null, false);
                        break;

                    }

                default:
                    {
                        var commonItemInfoUI = UIManager.Instance.LoadUI<CommonItemInfoUI>();
                        commonItemInfoUI.Setup(itemType, itemID, itemNum);
                        break;
                    }

            }

            if (null != OnActionShowReward)
            {
                OnActionShowReward();
            }
        }

        /// <summary>
        /// Same slot filling as in WishInfoUI, but on the inherited m_items. Entries with ID 0 are
        /// skipped and filling stops at the slot count. Character and equipment amounts become 0,
        /// and ActionPoint amounts are RewardNum times RewardTypeID.
        /// </summary>
        private void SetGeneralSpringItems()
        {
            int listIdx = 0;
            foreach (var generalSpringData in Singleton<GameData>.Instance.GeneralSpringDataList)
            {
                if (generalSpringData.ID == 0)
                {
                    continue;
                }

                if (m_items.Length <= listIdx)
                {
                    break;
                }

                int itemAmount = generalSpringData.RewardNum;

                switch (generalSpringData.RewardType)
                {
                    case ItemType.Character:
                    case ItemType.Equipment:
                    case ItemType.GenerateEquipment:
                        itemAmount = 0;
                        break;

                    case ItemType.ActionPoint:
                        {
                            itemAmount = itemAmount * generalSpringData.RewardTypeID;
                        }
                        break;
                }

                var wishListItemUI = GetWishListItem(m_items[listIdx]);
                wishListItemUI.SetUp(generalSpringData.Icon, itemAmount, (int)generalSpringData.ID);

                ++listIdx;
            }
        }

        /// <summary>
        /// Same filling over the high-class list.
        /// </summary>
        private void SetHighclassSpringItems()
        {
            int listIdx = 0;
            foreach (var highclassSpringData in Singleton<GameData>.Instance.HighclassSpringDataList)
            {
                if (highclassSpringData.ID == 0)
                {
                    continue;
                }

                if(m_items.Length <= listIdx)
                {
                    break;
                }

                int itemAmount = highclassSpringData.RewardNum;

                switch (highclassSpringData.RewardType)
                {
                    case ItemType.Character:
                    case ItemType.Equipment:
                    case ItemType.GenerateEquipment:
                        itemAmount = 0;
                        break;

                    case ItemType.ActionPoint:
                        {
                            itemAmount = itemAmount * highclassSpringData.RewardTypeID;
                        }
                        break;
                }

                var wishListItemUI = GetWishListItem(m_items[listIdx]);
                wishListItemUI.SetUp(highclassSpringData.Icon, itemAmount, (int)highclassSpringData.ID);

                ++listIdx;
            }
        }
    }
}
