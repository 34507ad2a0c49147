/*
 * Shows one row of the bonus-hero list: a title for week 1, 2 or 3, up to one character per slot,
 * and for weeks 2 and 3 a remaining-time label. SetUp fills the slots first and then sets the
 * title and timer from the same row index. Any row index outside 0 to 2 gets an empty title and a
 * hidden timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>
    /// 추가 증정 영웅 리스트 아이템 UI
    /// </summary>
    public class ExSummonListItemUI : BaseUI
    {
        [SerializeField]
        private Text m_title;

        [SerializeField]
        private Text m_leftTime;

        /// <summary>
        /// The slot count here sets how many ids a row can show; ids beyond it are ignored.
        /// </summary>
        [SerializeField]
        private ExSummonCharacterSlotUI[] m_characterSlotUis;

        /// <summary>
        /// SetUp
        /// </summary>
        /// <param name="index"></param>
        /// <param name="characterIdList"></param>
        /// <param name="expireTime"></param>
        public void SetUp(int index, List<int> characterIdList, DateTime expireTime)
        {
            for (int idx = 0; idx < m_characterSlotUis.Length; idx++)
            {
                CharacterData charData = null;
    
                // When the list is shorter than the slot array, the remaining slots get null and
                // are shown empty with no tooltip.
                if (characterIdList.Count > idx)
                {
                    charData = Singleton<GameData>.Instance.GetCharacterData((ChrID)characterIdList[idx]);
                }

                m_characterSlotUis[idx].Setup(charData);
            }

            SetTitle(index);
            SetExpireTime(index, expireTime);
        }

        /// <summary>
        /// SetTitle
        /// </summary>
        /// <param name="index"></param>
        private void SetTitle(int index)
        {
            switch (index)
            {
                case 0:
                    m_title.text = Singleton<GameData>.Instance.GetString(StringID.UiGachaFantasy1Week);
                    break;
                case 1:
                    m_title.text = Singleton<GameData>.Instance.GetString(StringID.UiGachaFantasy2Week);
                    break;
                case 2:
                    m_title.text = Singleton<GameData>.Instance.GetString(StringID.UiGachaFantasy3Week);
                    break;
                default:
                    m_title.text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// SetExpireTime
        /// </summary>
        /// <param name="index"></param>
        /// <param name="expireTime"></param>
        private void SetExpireTime(int index, DateTime expireTime)
        {
            // Row 0 never shows a timer. Row 1 counts down to expireTime and row 2 counts down to
            // expireTime plus seven days. For example, if expireTime is 3 days away, row 1 shows
            // about 3 days and row 2 about 10 days.
            switch (index)
            {
                case 0:
                    m_leftTime.gameObject.SetActive(false);
                    break;
                case 1:
                    m_leftTime.gameObject.SetActive(true);
                    m_leftTime.text = Singleton<GameData>.Instance.GetTimeSpanDayString(Singleton<ServerTime>.Instance.GetRemainTime(expireTime, true), true);
                    break;
                case 2:
                    m_leftTime.gameObject.SetActive(true);
                    // AddDays returns a new value, so expireTime itself is not changed for other
                    // rows.
                    DateTime delayTime = expireTime.AddDays(7);
                    m_leftTime.text = Singleton<GameData>.Instance.GetTimeSpanDayString(Singleton<ServerTime>.Instance.GetRemainTime(delayTime, true), true);
                    break;
                default:
                    m_leftTime.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
