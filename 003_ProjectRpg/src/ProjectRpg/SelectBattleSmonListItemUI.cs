/*
 * One entry in the Smon list: it shows the creature's village icon and elemental frame, and on
 * click reports its SummonedCreatureID to the subscribed handler. A null info resets the entry to
 * no icon, a neutral frame and SummonedCreatureID.None.
 */
using System;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// スモンリストItemUI
    /// </summary>
    public class SelectBattleSmonListItemUI : BaseUI
    {
        [SerializeField] private RawImage m_smonIcon;
        [SerializeField] private Image m_frame;
        public SummonedCreatureID SummonedCreatureID { get; private set; }
        public event Action<SummonedCreatureID> OnActionClickItem;

        public override void Initialize()
        {
            base.Initialize();
        }

        public void SetSmonInfo(SummonedCreatureInfo smonInfo)
        {
            if (smonInfo == null) {
                ResetUI();
                return;
            }

            // Stored so that clicks and the list's snap search can identify this row.
            this.SummonedCreatureID = smonInfo.SummonedCreatureID;

            SummonedCreatureData summonedCreatureData = smonInfo.SummonedCreatureData;
            // Only the elemental lookup is guarded below; null data gives the ElementalType.None
            // frame.
            m_smonIcon.texture = Singleton<GameData>.Instance.GetSmonVillageIcon(summonedCreatureData);
            ElementalType elemental = ElementalType.None;
            if (summonedCreatureData != null) {
                elemental = summonedCreatureData.Elemental;
            }
            m_frame.sprite = elemental.GetCharacterSlotElementalFrame();
        }

        public void OnClickItem()
        {
            if (OnActionClickItem != null) {
                OnActionClickItem(SummonedCreatureID);
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Clearing the event also removes the list's handler that RefreshSmonList added.
            OnActionClickItem = null;
        }

        private void ResetUI()
        {
            m_smonIcon.texture = null;
            m_frame.sprite = ElementalType.None.GetCharacterSlotElementalFrame();
            // Resetting to None means a later click reports None.
            SummonedCreatureID = SummonedCreatureID.None;
        }
    }
}
