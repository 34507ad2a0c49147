/*
 * Fills a read-only summary of one character: slot, element icon, level, name, strengthen label
 * and rank icon. Initialize must run first to set up the slot and rank icon, and closing closes
 * them both.
 */
using System.Text;

using UnityEngine;
using UnityEngine.UI;

// 전승, 특전, 진화 용 기본 정보 UI
namespace ProjectRpg.CharacterBoxUI {
    public class CharacterGrowthPopupBasicInfoUI : BaseUI {
        [SerializeField] private CharacterBaseSlotUI m_slotUI;
        [SerializeField] private Image m_elementImage;
        [SerializeField] private Text m_levelText;
        [SerializeField] private Text m_nameText;
        [SerializeField] private Text m_strengthenLevelText;
        [SerializeField] private RankIconUI m_rankIconUI;

        public override void Initialize() {
            base.Initialize();

            m_slotUI.Initialize();
            m_rankIconUI.Initialize();
        }

        public void SetupUI(GameCharacterInfo characterInfo) {
            m_slotUI.SetCharacterInfo(characterInfo.CharacterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken, false);

            m_elementImage.sprite = GameData.GetElementalIcon(GameData.GetElementType(characterInfo.CharacterData));
            m_levelText.text = characterInfo.Level.ToString();
            m_nameText.text = Singleton<GameData>.Instance.GetString(characterInfo.CharacterData.Name);

            // A strengthen level of 0 leaves the label empty; a level of 3 shows "+3".
            m_strengthenLevelText.text = (characterInfo.StrengthenLevel > 0) ? string.Format("+{0}", characterInfo.StrengthenLevel) : string.Empty;

            m_rankIconUI.RefreshCharRank(characterInfo.IsAwaken, characterInfo.Rank);
        }

        protected override void OnWillBeClosed() {
            base.OnWillBeClosed();
            m_slotUI.CloseUI();
            m_rankIconUI.CloseUI();
        }
    }
}
