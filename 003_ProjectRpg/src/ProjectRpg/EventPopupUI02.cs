/*
 * Event popup whose term covers 30 days starting at the player's creation time, shown as a
 * month/day range.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 이벤트 팝업 UI.
    /// </summary>
    public class EventPopupUI02 : EventPopupBaseUI
    {
        /// <summary>
        /// 기간 텍스트.
        /// </summary>
        [SerializeField]
        private Text m_term;

        public override void Initialize()
        {
            base.Initialize();

            var createTime = Singleton<PlayerInfo>.Instance.CreateTime;
            // AddDays carries the end date into the next month or year when needed.
            var endTime = createTime.AddDays(30);

            //기간텍스트 설정.
            m_term.text = string.Format("{0}/{1} ~ {2}/{3}",
                createTime.Month,
                createTime.Day,
                endTime.Month,
                endTime.Day);
        }
    }
}
