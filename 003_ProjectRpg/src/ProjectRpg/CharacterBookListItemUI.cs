/*
 * Draws one entry of the character book list: icon, elemental frame, rank icon, and a check marker
 * that is visible when the character is not collected. Clicking the entry opens the detail popup
 * for its character. SetCharacterInfo with null falls back to Reset, which blanks the slot and
 * gives it the None-element frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CharacterBookListItemUI : BaseUI
    {

        [SerializeField]
        private RawImage m_characterIcon;

        [SerializeField]
        private Image m_frameImage;

        [SerializeField]
        private RankIconUI m_rankIconUI;

        [SerializeField]
        private GameObject m_check;

        public CharacterData CharacterData { get; private set; }


        /// <summary>
        /// m_frameImage may be unassigned, hence the null checks here and in SetCharacterInfo; the
        /// check marker keeps its last state.
        /// </summary>
        public void Reset()
        {
            CharacterData = null;

            if (m_frameImage != null)
            {
                m_frameImage.sprite = ElementalType.None.GetCharacterSlotElementalFrame();
            }

            m_characterIcon.texture = null;
            m_rankIconUI.ResetUI();
        }

        public void SetCharacterInfo(CharacterData characterData, bool isCollected)
        {
            if (characterData == null)
            {
                Reset();
                return;
            }

            CharacterData = characterData;

            m_characterIcon.texture = GameData.GetCharacterIcon(characterData);

            if (m_frameImage != null)
            {
                m_frameImage.gameObject.SetActive(true);
                m_frameImage.sprite = GameData.GetElementType(characterData).GetCharacterSlotElementalFrame();
            }

            m_rankIconUI.RefreshCharRank(GameData.IsAwaken(characterData), characterData.BirthRank);
            m_check.SetActive(!isCollected);
        }

        #region EVENT_METHOD

        /// <summary>
        /// The awakened flag is recomputed from the stored data, so the popup opens on the same
        /// form this item shows.
        /// </summary>
        public void OnClickItem()
        {
            var bookInfoPopupUI = UIManager.Instance.LoadUI<CharacterBookInfoUI>();
            bookInfoPopupUI.SetCharInfo(CharacterData, GameData.IsAwaken(CharacterData));
        }
        #endregion

        private void OnImageLoadComplete(Texture2D image)
        {
            m_characterIcon.texture = image;
        }

    }
}
