/*
 * Displays one hero's usage ranking entry, made up of the character slot, the rank number and the
 * usage percentage, and raises OnActionClickSlot with the hero's ID when clicked. m_chrID starts
 * as ChrID.None in Initialize, so clicks that come before SetHerosUsedInfo raise nothing.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class RankingOfHerosUsedSlotUI : BaseUI
    {
        #region 인스펙터

        [SerializeField]
        private CharacterBaseSlotUI m_characterSlotUI;

        [SerializeField]
        private Text m_rankingText;

        [SerializeField]
        private Text m_usedRateText;

        #endregion

        private ChrID m_chrID;


        #region Private Method

        public override void Initialize()
        {
            base.Initialize();

            m_chrID = ChrID.None;
        }

        public void SetHerosUsedInfo(RankingOfHerosUsedUI.HerosUsedInfo info)
        {
            m_chrID = info.Data.ID;
            m_characterSlotUI.SetCharacterInfo(info.Data);

            m_rankingText.text = info.Ranking.ToString();
            // N2 keeps two decimals and adds group separators for the current culture, so a usage
            // rate of 12.5 shows as 12.50%.
            m_usedRateText.text = string.Format("{0:N2}%", info.UsedRate);
        }

        public void OnClickSlot()
        {
            if (m_chrID == ChrID.None) {
                return;
            }

            if (OnActionClickSlot != null) {
                OnActionClickSlot.Invoke(m_chrID);
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            
            m_characterSlotUI.ResetUI();
        }
        #endregion


        #region Event Methods

        public event System.Action<ChrID> OnActionClickSlot;

        #endregion
    }
}
