/*
 * Static helpers that find the TooltipEventTrigger on a GameObject and pass tooltip data or a
 * disabled trigger to it. Most do nothing when the object has no trigger. SetGeneralTooltip
 * instead adds one and lets the trigger choose its own mode and type from the item. The other
 * setters only store data, so the tooltip that appears still depends on the trigger's Type and
 * Trigger fields.
 */
using GameLogic;

using UnityEngine;

namespace ProjectRpg
{
    public static class TooltipUtil
    {
        public static void ClearTooltip(GameObject gameObject)
        {
            var triggerObj = gameObject.GetComponent<TooltipEventTrigger>();
            if (triggerObj != null)
            {
                // Only the trigger mode is cleared. The stored data stays, and a later
                // SetGeneralTooltip sets the mode again.
                triggerObj.Trigger = TooltipEventTrigger.TooltipTrigger.None;
            }
        }
        // SkillInfo는 상황에 따라 변경 될수도(강화, 각성 등..) 있으므로 임시 준비해둠.
        public static void SetTooltip(GameObject gameObject, SkillID skillID, int level = 0)
        {
            var triggerObj = gameObject.GetComponent<TooltipEventTrigger>();
            if (triggerObj != null)
            {
                triggerObj.SetSkillData(skillID, level);
            }
        }

        public static void SetTooltip(GameObject gameObject, CharacterData characterData, int rank, int level, int strengthenLevel, bool isAwaken,CharacterEquipmentData[] characterEquipmentDatas = null)
        {
            var triggerObj = gameObject.GetComponent<TooltipEventTrigger>();
            if (triggerObj != null)
            {
                triggerObj.SetCharData(characterData,rank, level, strengthenLevel, isAwaken, characterEquipmentDatas);
            }
        }

        public static void SetTooltip(GameObject gameObject, CharacterData characterData)
        {
            var triggerObj = gameObject.GetComponent<TooltipEventTrigger>();
            if (triggerObj != null)
            {
                // characterData is read for BirthRank, so null here throws. The defaults match the
                // character case in SetGeneralTooltipInfoData.
                triggerObj.SetCharData(characterData, characterData.BirthRank, 1, 0, GameData.IsAwaken(characterData), null);
            }
        }

        public static void SetTooltip(GameObject gameObject, EquipmentInfo equipmentInfo, GameCharacterInfo ownerGameCharacterInfo)
        {
            var triggerObj = gameObject.GetComponent<TooltipEventTrigger>();
            if (triggerObj != null)
            {
                triggerObj.SetEquipentInfoData(equipmentInfo, ownerGameCharacterInfo);
            }
        }

        public static void SetTooltip(GameObject gameObject, ItemType itemType, int itemID)
        {
            var triggerObj = gameObject.GetComponent<TooltipEventTrigger>();
            if (triggerObj != null)
            {
                triggerObj.SetItemInfoData(itemType, itemID);
            }
        }

        public static void SetGeneralTooltip(GameObject gameObject, ItemType itemType, int itemID)
        {
            var triggerObj = gameObject.GetComponent<TooltipEventTrigger>();
            if (triggerObj == null)
            {
                // Unlike the other helpers, this one adds a TooltipEventTrigger when the object
                // has none.
                triggerObj = gameObject.AddComponent<TooltipEventTrigger>();
            }
            triggerObj.SetGeneralTooltipInfoData(itemType, itemID);
        }
    } 
}
