/*
 * Drives the category strip of the equipment list: one group of buttons per equipment type and one
 * per set, with one group visible at a time. Button entries come from serialized arrays and
 * Initialize indexes them by type or set ID. The single-item refresh methods find their button
 * through those dictionaries, while the refresh-all methods walk the arrays directly. Counts and
 * new-item marks are read from the EquipmentController singleton on each refresh, so the panel
 * shows whatever that controller reports at call time. Button clicks are forwarded through two
 * events as the selected type or set ID, for the owning panel to handle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    public class CharacterEquipmentCategoryPanelUI : BaseUI
    {
        #region [ Member methods and variables ]

        /// <summary>
        /// One entry per equipment-type button, tying the type to its count label and new-item
        /// mark.
        /// </summary>
        [Serializable]
        public class EquipTypeButtonInfo
        {
            public EquipType Type;

            public Text CountText;

            public GameObject NewEquipMark;
        }

        /// <summary>
        /// One entry per set button, tying the set ID to its count label and new-item mark.
        /// </summary>
        [Serializable]
        public class SetItemButtonInfo
        {
            public SetItemID ID;

            public Text CountText;

            public GameObject NewEquipMark;
        }

        /// <summary>
        /// Raised by the type button handlers with a fixed type; the handlers check for listeners
        /// first, so a click with no subscriber does nothing.
        /// </summary>
        public event Action<EquipType> OnActionSelectEquipType;

        public event Action<SetItemID> OnActionSelectSetItem;

        [SerializeField]
        private GameObject m_equipCategoryRootObject;

        [SerializeField]
        private GameObject m_setCategoryRootObject;

        /// <summary>
        /// Serialized entries; the RefreshAll methods iterate these arrays directly, including any
        /// repeated types.
        /// </summary>
        [SerializeField]
        private EquipTypeButtonInfo[] m_equipTypeButtonInfos;

        [SerializeField]
        private SetItemButtonInfo[] m_setItemButtonInfos;

        /// <summary>
        /// Filled by Initialize and empty before it runs; until then, lookups return null and the
        /// single-item refresh methods do nothing.
        /// </summary>
        private readonly Dictionary<EquipType, EquipTypeButtonInfo> m_equipTypeButtonInfoDictionary = new Dictionary<EquipType, EquipTypeButtonInfo>();

        private readonly Dictionary<SetItemID, SetItemButtonInfo> m_setItemButtonInfoDictionary = new Dictionary<SetItemID, SetItemButtonInfo>();

        /// <summary>
        /// Must run before the single-item refresh calls and RefreshNewMark, since they look up
        /// buttons in the dictionaries. When two entries share a type or ID, the first one in the
        /// array is kept, and lookups never find the later ones.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            foreach (var each in m_equipTypeButtonInfos)
            {
                if (m_equipTypeButtonInfoDictionary.ContainsKey(each.Type) == false)
                {
                    m_equipTypeButtonInfoDictionary.Add(each.Type, each);
                }
            }

            foreach (var each in m_setItemButtonInfos)
            {
                if (m_setItemButtonInfoDictionary.ContainsKey(each.ID) == false)
                {
                    m_setItemButtonInfoDictionary.Add(each.ID, each);
                }
            }
        }

        /// <summary>
        /// Activates the whole panel if needed, then shows only the root that matches the category;
        /// a category other than Equip or Set hides both roots.
        /// </summary>
        public void SetCategory(CharacterEquipmentListPanelUI.CategoryType category)
        {
            if (this.IsActive() == false)
            {
                this.SetActive(true);
            }

            this.m_equipCategoryRootObject.SetActive(category == CharacterEquipmentListPanelUI.CategoryType.Equip);
            this.m_setCategoryRootObject.SetActive(category == CharacterEquipmentListPanelUI.CategoryType.Set);
        }

        /// <summary>
        /// Updates every button in the array, including repeats that the dictionary skips.
        /// </summary>
        public void RefreshAllEquipmentTypeCountTexts()
        {
            foreach (var each in m_equipTypeButtonInfos)
            {
                this.RefreshEquipmentTypeCountText(each);
            }
        }

        /// <summary>
        /// Does nothing when the type has no button entry, because the private overload ignores a
        /// null entry.
        /// </summary>
        public void RefreshEquipmentTypeCountText(EquipType equipType)
        {
            this.RefreshEquipmentTypeCountText(this.GetEquipTypeButtonInfo(equipType));
        }

        public void RefreshAllSetItemCountTexts()
        {
            foreach (var each in m_setItemButtonInfos)
            {
                this.RefreshSetItemCountText(each);
            }
        }

        public void RefreshSetItemCountText(SetItemID setItemID)
        {
            this.RefreshSetItemCountText(this.GetSetItemButtonInfo(setItemID));
        }

        /// <summary>
        /// Sets each type and set button's mark from the controller's new-item state.
        /// </summary>
        public void RefreshAllNewMark()
        {
            foreach (var each in m_equipTypeButtonInfos)
            {
                this.RefreshEquipTypeButtonNewMark(each);
            }

            foreach (var each in m_setItemButtonInfos)
            {
                this.RefreshSetItemButtonNewMark(each);
            }
        }

        /// <summary>
        /// Refreshes only the two buttons this item belongs to: its type button and its set button.
        /// A button missing from the dictionaries is skipped, so an item whose set has no button
        /// updates only its type button. equipmentInfo and its Data must not be null.
        /// </summary>
        public void RefreshNewMark(EquipmentInfo equipmentInfo)
        {
            var equipTypeButtonInfo = this.GetEquipTypeButtonInfo(equipmentInfo.Type);
            if (equipTypeButtonInfo != null)
            {
                this.RefreshEquipTypeButtonNewMark(equipTypeButtonInfo);
            }

            var setItemButtonInfo = this.GetSetItemButtonInfo(equipmentInfo.Data.SetItemID);
            if (setItemButtonInfo != null)
            {
                this.RefreshSetItemButtonNewMark(setItemButtonInfo);
            }
        }

        #region Events

        /// <summary>
        /// Wired to a scene button; each of these handlers raises its event with its own fixed
        /// value.
        /// </summary>
        public void OnClickEquipTypeWeaponButton()
        {
            if (this.OnActionSelectEquipType != null)
            {
                this.OnActionSelectEquipType(EquipType.Weapon);
            }
        }

        public void OnClickEquipTypeArmorButton()
        {
            if (this.OnActionSelectEquipType != null)
            {
                this.OnActionSelectEquipType(EquipType.Armor);
            }
        }

        public void OnClickEquipTypeHelmButton()
        {
            if (this.OnActionSelectEquipType != null)
            {
                this.OnActionSelectEquipType(EquipType.Helm);
            }
        }

        public void OnClickEquipTypeRingButton()
        {
            if (this.OnActionSelectEquipType != null)
            {
                this.OnActionSelectEquipType(EquipType.Ring);
            }
        }

        public void OnClickEquipTypeShoesButton()
        {
            if (this.OnActionSelectEquipType != null)
            {
                this.OnActionSelectEquipType(EquipType.Shoes);
            }
        }

        public void OnClickEquipTypeNecklaceButton()
        {
            if (this.OnActionSelectEquipType != null)
            {
                this.OnActionSelectEquipType(EquipType.Necklace);
            }
        }

        /// <summary>
        /// Set handlers work like the type handlers, raising OnActionSelectSetItem with a fixed set
        /// ID.
        /// </summary>
        public void OnClickSetItemBlessingButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.BlessingSet);
            }
        }

        public void OnClickSetItemSoulButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.SoulSet);
            }
        }

        public void OnClickSetItemAncientButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.AncientSet);
            }
        }

        public void OnClickSetItemWingButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.WingSet);
            }
        }

        public void OnClickSetItemArticleButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.ArticleSet);
            }
        }

        public void OnClickSetItemSheenButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.SheenSet);
            }
        }

        public void OnClickSetItemLuxuryButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.LuxurySet);
            }
        }

        public void OnClickSetItemHellButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.HellSet);
            }
        }

        public void OnClickSetItemCrystalButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.CrystalSet);
            }
        }

        public void OnClickSetItemImmuneButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.ImmuneSet);
            }
        }

        public void OnClickSetItemVampireButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.VampireSet);
            }
        }

        public void OnClickSetItemRevengeButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.RevengeSet);
            }
        }

        public void OnClickSetItemProvokeButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                this.OnActionSelectSetItem(SetItemID.ProvokeSet);
            }
        }

        public void OnClickSetItemMiracleButton()
        {
            if (this.OnActionSelectSetItem != null)
            {
                OnActionSelectSetItem(SetItemID.MiracleSet);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A null list from the controller counts as zero, so the label reads "(0)"; equipment-type
        /// counts are wrapped in parentheses.
        /// </summary>
        private void RefreshEquipmentTypeCountText(EquipTypeButtonInfo buttonInfo)
        {
            if (buttonInfo != null)
            {
                // Counts only the unequipped items of this type.
                var infoList = Singleton<EquipmentController>.Instance.GetUnequippedInfoList(buttonInfo.Type);
                var count = infoList != null ? infoList.Count : 0;
                buttonInfo.CountText.text = string.Format("({0})", count);
            }
        }

        /// <summary>
        /// Returns null for a type with no entry rather than throwing.
        /// </summary>
        private EquipTypeButtonInfo GetEquipTypeButtonInfo(EquipType equipType)
        {
            EquipTypeButtonInfo buttonInfo;
            if (this.m_equipTypeButtonInfoDictionary.TryGetValue(equipType, out buttonInfo) == true)
            {
                return buttonInfo;
            }

            return null;
        }

        private void RefreshSetItemCountText(SetItemButtonInfo buttonInfo)
        {
            if (buttonInfo != null)
            {
                var infoList = Singleton<EquipmentController>.Instance.GetUnequippedInfoList(buttonInfo.ID);
                var count = infoList != null ? infoList.Count : 0;
                // Shown without parentheses, unlike the type counts: three items read "3".
                buttonInfo.CountText.text = string.Format("{0}", count);
            }
        }

        private SetItemButtonInfo GetSetItemButtonInfo(SetItemID setItemID)
        {
            SetItemButtonInfo buttonInfo;
            if (this.m_setItemButtonInfoDictionary.TryGetValue(setItemID, out buttonInfo) == true)
            {
                return buttonInfo;
            }

            return null;
        }

        /// <summary>
        /// The caller must pass a non-null entry; the mark is shown exactly when the controller
        /// reports a new item of this type.
        /// </summary>
        private void RefreshEquipTypeButtonNewMark(EquipTypeButtonInfo equipTypeButtonInfo)
        {
            equipTypeButtonInfo.NewEquipMark.SetActive(Singleton<EquipmentController>.Instance.IsExistNewEquipment(equipTypeButtonInfo.Type));
        }

        private void RefreshSetItemButtonNewMark(SetItemButtonInfo setItemButtonInfo)
        {
            // The mark is shown exactly when the controller reports a new item of this set.
            setItemButtonInfo.NewEquipMark.SetActive(Singleton<EquipmentController>.Instance.IsExistNewEquipment(setItemButtonInfo.ID));
        }

        #endregion

        #endregion
    }
}
