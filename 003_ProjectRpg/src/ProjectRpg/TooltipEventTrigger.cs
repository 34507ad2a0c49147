/*
 * Shows and hides a tooltip for a UI object in response to pointer events. The kind of tooltip is
 * chosen by Type, and when it appears is chosen by Trigger. Callers store skill, character,
 * equipment or item data in private struct fields through the Set methods. OnShowTooltip later
 * reads the field that matches Type and passes it to TooltipManager, using a root UI layer found
 * from this object. Trigger can show the tooltip on press (hidden again on release), after a held
 * delay (run by a coroutine), or on click. SetGeneralTooltipInfoData sets Type, Trigger and the
 * data together from an item type and ID.
 */
using GameLogic;

using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;

namespace ProjectRpg
{
    /// <summary>
    /// 스킬 툴팁 이벤트 트리거
    /// </summary>
    public class TooltipEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        /// <summary>
        /// The values are None -1, OnPress 0, OnDelayPress 1 and OnClick 2. A new component's
        /// Trigger starts at 0, which is OnPress.
        /// </summary>
        public enum TooltipTrigger
        {
            None = -1,
            OnPress = 0,
            OnDelayPress,
            OnClick,
        }

        /// <summary>
        /// ChrTooltip is 1, SkillTooltip 2 and EquipTooltip 3, and the unnumbered members follow as
        /// 4 and 5. Type's default of 0 names no member, so the show and hide switches match no
        /// case until Type is set.
        /// </summary>
        public enum TooltipType
        {
            SkillTooltip = 2,
            ChrTooltip = 1,
            EquipTooltip = 3,
            ItemTooltip,
            ItemTextTooltip,
        }

        // 이벤트 발생 방식
        [HideInInspector]
        public TooltipTrigger Trigger;

        // 툴팁 타입
        [HideInInspector]
        public TooltipType Type;

        // Hold 후 툴팁 나오는 시간, Trigger Type이 OnDelayPress일때만 사용
        [HideInInspector]
        public float PressDelayTime;

        // 스킬 데이터
        private TooltipSkillData m_skillData = new TooltipSkillData();

        // 캐릭터 데이터
        private TooltipCharData m_charData = new TooltipCharData();

        // 장비 데이터
        private TooltipEquipData m_equipData = new TooltipEquipData();

        // 통합 아이템 데이터
        private TooltipItemData m_itemData = new TooltipItemData();

        /// <summary>
        /// These holders are mutable structs in non-readonly fields, so calling SetData through a
        /// field updates the stored value in place.
        /// </summary>
        private struct TooltipSkillData
        {
            public SkillID SkillID { get; private set; } 
            public int SkillLv { get; private set; } 

            public void SetData(SkillID skillID, int skillLv)
            {
                SkillID = skillID;
                SkillLv = skillLv;
            } 
        }

        private struct TooltipCharData
        {
            public CharacterData ChrData { get; private set; } 
            public int Rank { get; private set; } 
            public int Level { get; private set; } 
            public int StrengthenLevel { get; private set; } 
            public bool IsAwaken { get; private set; } 
            public CharacterEquipmentData[] CharacterEquipmentDatas { get; private set; } 

            public void SetData(CharacterData characterData, int rank, int level, int strengthenLevel, bool isAwaken, CharacterEquipmentData[] characterEquipmentDatas)
            {
                ChrData = characterData;
                Rank = rank;
                Level = level;
                StrengthenLevel = strengthenLevel;
                IsAwaken = isAwaken;
                CharacterEquipmentDatas = characterEquipmentDatas;
            } 
        }

        private struct TooltipEquipData
        {
            public EquipmentInfo Info;
            public GameCharacterInfo OwnerInfo;

            public void SetData(EquipmentInfo equipmentInfo, GameCharacterInfo ownerGameCharacterInfo)
            {
                Info = equipmentInfo;
                OwnerInfo = ownerGameCharacterInfo;
            }
        }

        private struct TooltipItemData
        {
            public ItemType ItemType { get; private set; } 
            public int ItemID { get; private set; } 

            public void SetData(ItemType itemType, int itemID)
            {
                ItemType = itemType;
                ItemID = itemID;
            }
        }

        // 툴팁 열음
        private void OnShowTooltip(bool isClickEvent = true)
        {
            // The root layer comes first from this object's own BaseUI, then from UIManager's
            // lookup by GameObject. If both give None, every TooltipManager show method returns
            // without showing anything.
            UILayer rootLayer = UILayer.None;

            BaseUI baseUI = GetComponent<BaseUI>();
            if (baseUI != null)
            {
                rootLayer = baseUI.GetRootUILayer();
            }

            if (rootLayer == UILayer.None)
            {
                rootLayer = UIManager.Instance.GetRootUILayer(gameObject);
            }

            switch (Type)
            {
                // 스킬 툴팁
                case TooltipType.SkillTooltip:
                    TooltipManager.Instance.ShowSkillTooltip(rootLayer, gameObject, m_skillData.SkillID, m_skillData.SkillLv, isClickEvent);
                    break;

                case TooltipType.ChrTooltip:
                    TooltipManager.Instance.ShowChracterTooltip(rootLayer, m_charData.ChrData, m_charData.Rank, m_charData.Level, m_charData.StrengthenLevel, m_charData.IsAwaken, m_charData.CharacterEquipmentDatas);
                    break;

                case TooltipType.EquipTooltip:
                    TooltipManager.Instance.ShowEquipmentInfoTooltip(rootLayer, m_equipData.Info, m_equipData.OwnerInfo, isClickEvent);
                    break;

                // 아이템 툴팁
                case TooltipType.ItemTooltip:
                    TooltipManager.Instance.ShowItemInfoTooltip(rootLayer, m_itemData.ItemType, m_itemData.ItemID, isClickEvent);
                    break;

                case TooltipType.ItemTextTooltip:
                    TooltipManager.Instance.ShowItemTextTooltip(rootLayer, gameObject, m_itemData.ItemType, m_itemData.ItemID, isClickEvent);
                    break;
            }
        }

        // 툴팁 닫음
        private void OnHideTooltip()
        {
            // Hiding is skipped while TooltipManager reports the application is quitting. Only
            // skill and item-text tooltips are closed here. Character, equipment and item-info
            // tooltips stay open after release or disable.
            if (!TooltipManager.IsApplicationIsQuitting)
            {
                switch (Type)
                {
                    case TooltipType.SkillTooltip:
                        TooltipManager.Instance.HideSkillTooltip();
                        break;

                    case TooltipType.ChrTooltip:
                        break;

                    case TooltipType.EquipTooltip:
                        break;

                    // 아이템 툴팁
                    case TooltipType.ItemTooltip:
                        break;

                    case TooltipType.ItemTextTooltip:
                        TooltipManager.Instance.HideItemTextTooltip();
                        break;
                }
            }
        }

        public void SetCharData(CharacterData characterData, int rank, int level, int strengthenLevel, bool isAwaken, CharacterEquipmentData[] characterEquipmentDatas)
        {
            m_charData.SetData(characterData, rank, level, strengthenLevel, isAwaken, characterEquipmentDatas);
        }

        public void SetSkillData(SkillID skillID, int level)
        {
            m_skillData.SetData(skillID, level);
        }

        public void SetEquipentInfoData(EquipmentInfo equipmentInfo, GameCharacterInfo ownerGameCharacterInfo)
        {
            m_equipData.SetData(equipmentInfo, ownerGameCharacterInfo);
        }

        public void SetItemInfoData(ItemType itemType, int itemID)
        {
            m_itemData.SetData(itemType, itemID);
        }

        /// <summary>
        /// Configures the component as a click tooltip from an item type and ID alone. It also
        /// stores the pair in the item data for every type.
        /// </summary>
        public void SetGeneralTooltipInfoData(ItemType itemType, int itemID)
        {
            m_itemData.SetData(itemType, itemID);

            Trigger = TooltipTrigger.OnClick;

            switch (itemType)
            {
                case ItemType.Character:
                    Type = TooltipType.ChrTooltip;
                    CharacterData charData = Singleton<GameData>.Instance.GetCharacterData((ChrID)itemID);
                    if (charData != null)
                    {
                        // A character tooltip built this way uses the birth rank, level 1,
                        // strengthen level 0 and no equipment. An unknown ID leaves the earlier
                        // character data in place.
                        SetCharData(charData, charData.BirthRank, 1, 0, GameData.IsAwaken(charData), null);
                    }

                    break;
                case ItemType.Equipment:
                    Type = TooltipType.EquipTooltip;
                    EquipmentData equipData = Singleton<GameData>.Instance.GetEquipmentData((EquipmentID)itemID);
                    // Only unique equipment gets data. Otherwise the error is logged, Type stays
                    // EquipTooltip, and any equipment data set earlier is kept.
                    if (equipData != null && equipData.IsUnique)
                    {
                        SetEquipentInfoData(new EquipmentInfo(equipData), null);
                    }
                    else
                    {
                        DalnoTix.LogError("failed SetGeneralTooltipInfoData : equip is not unique : " + (EquipmentID)itemID);
                    }

                    break;
                case ItemType.AwakenMaterial:
                case ItemType.MoonStone:
                case ItemType.SecretDungeonOpenTicket:
                    Type = TooltipType.ItemTooltip;
                    SetItemInfoData(itemType, itemID);
                    break;
                default:
                    // Unsupported item types switch the trigger off, so pointer events show
                    // nothing.
                    Trigger = TooltipTrigger.None;
                    break;
            }
        }

        /// <summary>
        /// Waits PressDelayTime seconds and shows the tooltip. StopAllCoroutines then ends this
        /// coroutine too, so the loop body runs at most once per press.
        /// </summary>
        private IEnumerator CheckShowTooltip()
        {
            // OnPress와는 다르게 시간차를 두어 나타낸다.
            for (; ;)
            {
                yield return new WaitForSeconds(PressDelayTime);

                OnShowTooltip();

                StopAllCoroutines();
            }
        }

        // Overrides
        #region Overrides

        public void OnPointerDown(PointerEventData eventData)
        {
            if (Trigger == TooltipTrigger.OnPress)
            {
                // Press mode passes isClickEvent false, and ShowItemInfoTooltip uses that to turn
                // off the item tooltip's button.
                OnShowTooltip(false);
            }

            else if (Trigger == TooltipTrigger.OnDelayPress)
            {
                // Each pointer-down in delay mode starts a new wait. A release before the delay
                // ends cancels it, so nothing appears.
                StartCoroutine(CheckShowTooltip());
            }
        }

        /// <summary>
        /// Release hides the tooltip only in press mode. In delay mode it just cancels a pending
        /// show and leaves an already shown tooltip open.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (Trigger == TooltipTrigger.OnPress)
            {
                OnHideTooltip();
            }

            else if (Trigger == TooltipTrigger.OnDelayPress)
            {
                // 띄워져있는 Tooltip은 UIManager에서 관리해준다.
                // 코루틴을 종료시키는 이 시점은 tooltip이 떠 있지 않을 때다.
                StopAllCoroutines();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity sends the click after a press and release on the same object, so OnClick mode
            // shows the tooltip on a completed tap and never hides it here.
            if (Trigger == TooltipTrigger.OnClick)
            {
                OnShowTooltip();
            }
        }

        /// <summary>
        /// Disabling the object closes any skill or item-text tooltip and cancels a pending delayed
        /// show.
        /// </summary>
        void OnDisable()
        {
            OnHideTooltip();
            StopAllCoroutines();
        }

        #endregion
    }
}
