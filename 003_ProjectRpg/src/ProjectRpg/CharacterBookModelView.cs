/*
 * Shows a character's element icon, localized name and rank alongside its 3D model in the book
 * popup. SetTargetInfo fills these and loads the model. Null data, or closing the view, runs
 * Clear, which blanks the name, hides the element icon, resets the rank icon and resets the base
 * model view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CharacterBookModelView : CharacterModelViewBaseUI
    {
        [SerializeField]
        private Image m_elementalTypeImage;

        [SerializeField]
        private Text m_nameText;

        [SerializeField]
        private RankIconUI m_rankIconUI;

        /// <summary>
        /// Rank comes in separately from the data; the book popup passes BirthRank, or 0 when there
        /// is no character.
        /// </summary>
        public void SetTargetInfo(CharacterData characterData, int rank, bool isAwaken)
        {
            if (characterData == null)
            {
                Clear();
                return;
            }

            m_elementalTypeImage.gameObject.SetActive(true);
            m_elementalTypeImage.sprite = GameData.GetElementalIcon(GameData.GetElementType(characterData));
            m_nameText.text = Singleton<GameData>.Instance.GetString(characterData.Name);
            m_rankIconUI.RefreshCharRank(isAwaken, rank);

            m_isShowModel = true;
            LoadModel(characterData);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            Clear();
        }

        private void Clear()
        {
            m_elementalTypeImage.sprite = null;
            m_elementalTypeImage.gameObject.SetActive(false);
            m_nameText.text = string.Empty;
            m_rankIconUI.ResetUI();
            ResetUI();
        }
    }
}
