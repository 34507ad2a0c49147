/*
 * Shows a character's icon, elemental frame, localized name and rank badge, or hides itself when
 * it gets no character data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CharacterBoardCharInfo : BaseUI
    {
        [SerializeField]
        private RawImage m_chrImage;

        [SerializeField]
        private Image m_frameImage;

        [SerializeField]
        private Text m_chrName;        
                        
        [SerializeField]
        private RankIconUI m_rankIconUI;        

        /// <summary>
        /// Null characterData goes through Clear, which hides the object, drops the texture and
        /// resets the rank icon. Otherwise the object is shown again before its fields are filled,
        /// since an earlier Clear may have hidden it.
        /// </summary>
        public void SetCharacterInfo(CharacterData characterData, int rank, bool isAwaken)
        {
            if (characterData == null)
            {
                Clear();
                return;
            }

            SetActive(true);
            m_chrImage.texture = GameData.GetCharacterIcon(characterData);
            m_frameImage.sprite = GameData.GetElementType(characterData).GetCharacterSlotElementalFrame();
            m_chrName.text = Singleton<GameData>.Instance.GetString(characterData.Name);           
            m_rankIconUI.RefreshCharRank(isAwaken, rank);            
        }

        #region Private Functions
        private void Clear()
        {
            SetActive(false);
            m_chrImage.texture = null;            
            m_rankIconUI.ResetUI();
        }
        #endregion // Private Functions
    }
}
