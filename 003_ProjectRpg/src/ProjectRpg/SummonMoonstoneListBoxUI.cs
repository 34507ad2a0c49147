/*
 * One row of the hero piece list. It shows the piece icon and the owned count against
 * HeroGetCount, e.g. "3/10", and keeps the hero ID so a click opens that character's book page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SummonMoonstoneListBoxUI : BaseUI
    {
        [SerializeField]
        private RawImage m_icon;

        [SerializeField]
        private Text m_amount;

        public ChrID CharID { get; private set; }

        public void SetUp(HeroPieceInfo heroPieceInfo)
        {
            // Null info or data returns early, leaving the previous icon, text and CharID.
            if (heroPieceInfo == null)
            {
                return;
            }

            if (heroPieceInfo.HeroPieceData == null)
            {
                return;
            }

            m_icon.texture = Singleton<GameData>.Instance.GetHeroPieceIcon(heroPieceInfo.ID);

            int myCount = heroPieceInfo.Amount;
            int maxCount = heroPieceInfo.HeroPieceData.HeroGetCount;
            m_amount.text = string.Format("{0}/{1}", myCount, maxCount);

            CharID = heroPieceInfo.HeroPieceData.HeroID;
        }

        public void OnClickItem()
        {
            CharacterBookInfoUI mainInfoUI = UIManager.Instance.LoadUI<CharacterBookInfoUI>();

            CharacterData charData = Singleton<GameData>.Instance.GetCharacterData(this.CharID);
            // A missing character passes null data with a false awakened flag.
            mainInfoUI.SetCharInfo(charData, charData == null ? false : GameData.IsAwaken(charData));
        }
    }
}
