/*
 * A list item for one owned character copy. It shows the copy's stats and marks whether it is
 * locked, the representative or in the defense deck. On click it reports the character ID together
 * with the stored UID. These marks match three of the conditions that
 * SacrificeListUI.TrySacrificeCharacter refuses.
 */
namespace ProjectRpg
{
    public class SelectSacrificeSlotItemUI : CharacterBaseSlotUI
    {
        [UnityEngine.SerializeField]
        UnityEngine.GameObject m_selectObject;
        [UnityEngine.SerializeField]
        UnityEngine.GameObject m_lockMark;
        [UnityEngine.SerializeField]
        UnityEngine.GameObject m_representationMark;
        [UnityEngine.SerializeField]
        UnityEngine.GameObject m_inUseMark;

        long m_uid;
        
        public event System.Action<ChrID, long> OnActionClicSlot;

        public void SetUp(GameCharacterInfo characterInfo)
        {
            if (characterInfo == null)
            {
                ResetUI();
                return;
            }
            
            SetCharacterInfo(characterInfo.CharacterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken, false);
            
            m_selectObject.SetActive(false);
            // The UID is stored because CharacterData.ID names only the kind of character, while
            // the list and the altar need the exact copy.
            m_uid = characterInfo.UID;
            
            m_lockMark.SetActive(characterInfo.IsLock);
            // Only the personal representative UID is compared here; the guild representative
            // check happens when the item is picked.
            m_representationMark.SetActive(Singleton<GameCharacterManager>.Instance.RepresentativeCharacterUID == characterInfo.UID);
            var isUsed = Singleton<GameCharacterManager>.Instance.IsExistInDefenceDeck(characterInfo.UID);
            m_inUseMark.SetActive(isUsed);
            
            TooltipUtil.SetTooltip(gameObject, CharacterData, Rank, Level, StrengthenLevel, IsAwaken, characterInfo.GetCharacterEquipmentDatas());
        }

        public void SetSelect(bool select)
        {
            m_selectObject.SetActive(select);
        }

        public void OnClickItem()
        {
            OnActionClicSlot?.Invoke(CharacterData.ID, m_uid);
        }

        public override void ResetUI()
        {
            base.ResetUI();
            m_lockMark.SetActive(false);
            m_representationMark.SetActive(false);
            m_inUseMark.SetActive(false);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Subscribers are dropped on close, so the list's handler does not outlive the item.
            OnActionClicSlot = null;
        }
    }
}
