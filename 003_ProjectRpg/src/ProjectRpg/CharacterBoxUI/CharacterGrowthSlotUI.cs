/*
 * A slot in the growth screen that remembers the unique ID of the character it shows and reports
 * that ID when clicked; a UID of zero or less counts as empty.
 */
using System;
using UnityEngine;

namespace ProjectRpg.CharacterBoxUI
{
    internal class CharacterGrowthSlotUI : CharacterBaseSlotUI
    {
        [SerializeField]
        private GameObject m_selectMark = null;

        public long UID { get; private set; }
        public bool IsEmpty { get { return UID <= 0; } }

        public event Action<long> OnActionClickSlot;

        public override void ResetUI()
        {
            base.ResetUI();

            UID = 0;

            if (m_selectMark != null)
            {
                m_selectMark.SetActive(false);
            }
        }

        public virtual void SetCharacterInfo(CharacterData characterData, long uid, int rank, int level, int strengthenLevel, bool isAwaken)
        {
            // A null character clears the slot instead, leaving UID at 0 and the select mark
            // hidden.
            if (characterData == null)
            {
                ResetUI();
                return;
            }

            UID = uid;

            if (m_selectMark != null)
            {
                m_selectMark.SetActive(true);
            }

            base.SetCharacterInfo(characterData, rank, level, strengthenLevel, isAwaken, false);
        }

        public void OnClickSlot()
        {
            if (OnActionClickSlot != null)
            {
                // Passes the current UID, which is 0 for a slot that was reset.
                OnActionClickSlot(UID);
            }
        }
    }
}
