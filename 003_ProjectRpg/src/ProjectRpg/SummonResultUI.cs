/*
 * Shows one character obtained from a summon with its icon, level, strengthen level, name and
 * rank, and raises OnActionResultOk when the player confirms.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
    public class SummonResultUI : BaseUI {
        [SerializeField]
        private RawImage m_characterIcon;

        [SerializeField]
        private Text m_levelText;

        [SerializeField]
        private Text m_strengthenText;

        [SerializeField]
        private Text m_nameText;

        [SerializeField]
        private RankIconUI m_rankIconUI;

        public event Action OnActionResultOk;

        /// <summary>
        /// Unknown character IDs are logged and leave the previous display unchanged.
        /// </summary>
        public void SetCharacter(GameCharacterInfo characterInfo) {
            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(characterInfo.CharacterID);
            if (characterData == null) {
                DalnoTix.LogError("not found character data : " + characterInfo.CharacterID);
                return;
            }

            m_characterIcon.texture = GameData.GetCharacterIcon(characterData);

            m_levelText.text = characterInfo.Level.ToString();
            m_strengthenText.text = string.Empty;
            // The strengthen label stays empty at zero; a strengthen level of 3 shows "+ 3".
            if (characterInfo.StrengthenLevel > 0)
            {
                m_strengthenText.text = string.Format("+ {0}", characterInfo.StrengthenLevel);
            }

            m_nameText.text = Singleton<GameData>.Instance.GetString(characterData.Name);

            m_rankIconUI.RefreshCharRank(characterInfo.IsAwaken, characterInfo.Rank);
        }

        /// <summary>
        /// Hides first and then raises the event, so handlers run with the panel already inactive.
        /// </summary>
        public void OnClickOk() {
            this.gameObject.SetActive(false);

            if (OnActionResultOk != null) {
                OnActionResultOk();
            }
        }

        protected override void OnWillBeClosed() {
            base.OnWillBeClosed();

            // Drops all subscribers so a closed panel keeps no handlers.
            OnActionResultOk = null;
        }
    }
}
