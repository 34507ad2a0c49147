/*
 * Shows one guild mission row: progress bar, name, description, reward experience and a lock
 * overlay while the guild level is too low. SetupUI stores the mission and the shortcut callback
 * and calls Refresh, which fills the bar and then hands text and lock state to two helpers; each
 * step falls back to ClearUI when no mission is held. The shortcut button forwards the mission's
 * move id to the callback, and the member-status button opens a situation popup for MissionID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildMissionListItemUI : BaseUI
    {
        [SerializeField] private Text m_missionNameText;
        [SerializeField] private Text m_missionDescText;
        [SerializeField] private Text m_countText;
        [SerializeField] private Text m_expText;

        [SerializeField] private Slider m_progressSlider;
        [SerializeField] private Text m_progressText;

        [SerializeField] private GameObject m_lockObject;
        [SerializeField] private Text m_reqText;

        /// <summary>
        /// Every refresh and click reads the mission through TargetMissionInfo from here.
        /// </summary>
        private readonly WeakReference<GuildMissionInfo> m_weakTargetMissionInfo = new WeakReference<GuildMissionInfo>(null);
        public event Action<MissionMoveID> OnActionShortCut;

        private GuildMissionInfo TargetMissionInfo
        {
            get { return m_weakTargetMissionInfo.Target; }
            set { m_weakTargetMissionInfo.Target = value; }
        }

        /// <summary>
        /// Returns 0 when no mission is held.
        /// </summary>
        public int MissionID
        {
            get
            {
                if (TargetMissionInfo == null)
                    return 0;

                return TargetMissionInfo.MissionID;
            }
        }

        public void SetupUI(GuildMissionInfo missionInfo, Action<MissionMoveID> onClickShortCut)
        {
            TargetMissionInfo = missionInfo;
            // Assignment replaces any earlier handler instead of adding one.
            OnActionShortCut = onClickShortCut;
            Refresh();
        }

        public void Refresh()
        {
            if (TargetMissionInfo == null)
            {
                ClearUI();
                return;
            }

            // Example: 3 of 10 gives 0.3; 12 of 10 is clamped to 1 while the text still reads "12
            // / 10"; a MaxCount of 0 or less shows a full bar.
            m_progressSlider.value = TargetMissionInfo.MaxCount > 0 ? Mathf.Clamp01( (float)TargetMissionInfo.CurCount / (float)TargetMissionInfo.MaxCount) : 1;
            m_progressText.text = string.Format("{0} / {1}", TargetMissionInfo.CurCount, TargetMissionInfo.MaxCount);

            RefreshText();
            RefreshtLockState();
        }

        public void OnClickShortCut()
        {
            if (OnActionShortCut != null)
            {
                OnActionShortCut(TargetMissionInfo.MissionMoveID);
            }
        }

        public void OnClickMemberMissionInfoState()
        {
            GuildMissionSituationInfoUI missionInfoUI = UIManager.Instance.LoadUI<GuildMissionSituationInfoUI>();

            if( missionInfoUI != null )
            {
                missionInfoUI.Setup( MissionID );
            }
        }

        private void RefreshText()
        {
            if (TargetMissionInfo == null)
            {
                ClearUI();
                return;
            }

            m_missionNameText.text = GameData.Instance.GetString(TargetMissionInfo.NameStringID);

            string desc = GameData.Instance.GetString(TargetMissionInfo.DescStringID);

            // Only descriptions containing a brace are formatted, with MaxCount as argument 0, so
            // plain texts pass through unchanged.
            if( desc.Contains("{") )
            {
                desc = string.Format( desc, TargetMissionInfo.MaxCount );
            }
            m_missionDescText.text = desc;
            m_expText.text = string.Format("{0:N0}", TargetMissionInfo.RewardGuildLevelExp);
        }

        private void RefreshtLockState()
        {
            if (TargetMissionInfo == null)
            {
                ClearUI();
                return;
            }

            // A player with no guild sees no mission locked.
            if (GuildManager.Instance.IsJoinedGuild == false)
            {
                m_lockObject.SetActive(false);
            }
            else
            {
                // Locked while the mission needs a higher level than the player's guild, e.g.
                // activation level 5 against guild level 3.
                bool isLock = TargetMissionInfo.ActivationGuildLevel > GuildManager.Instance.MyGuildInfo.GuildLv;
                m_lockObject.SetActive(isLock);

                if (isLock)
                    m_reqText.text = string.Format(GameData.Instance.GetString(StringID.UiPopupGuildMissionLimit), TargetMissionInfo.ActivationGuildLevel);
                else
                    m_reqText.text = string.Empty;
            }
        }

        private void ClearUI()
        {
            m_progressSlider.value = 0.0f;
            m_progressText.text = string.Empty;
            m_missionNameText.text = string.Empty;
            m_missionDescText.text = string.Empty;

            m_lockObject.gameObject.SetActive(false);
            m_reqText.text = string.Empty;
        }
    }


}
