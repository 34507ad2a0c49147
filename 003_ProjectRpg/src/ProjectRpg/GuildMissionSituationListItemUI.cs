/*
 * Fills one contribution row for a guild member. Setup looks the member up by player uid in the
 * guild manager and shows the icon, name, level and the contribution figure passed in. If the uid
 * is not found, the row is blanked instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildMissionSituationListItemUI : BaseUI
    {
        [SerializeField]
        private RawImage m_userIcon = null;   //유저 캐릭터
        [SerializeField]
        private Text m_nickName = null;   //닉네임
        [SerializeField]
        private Text m_level = null;      //LEV
        [SerializeField]
        private Text m_gainExp = null;       // 기여도

        /// <summary>
        /// 멤버에 정보에 맞게 갱신한다.
        /// </summary>
        public void Setup(long playerUid, int gainExp)
        {
            var guildMemberInfo = Singleton<GuildManager>.Instance.GetGuildMemberInfo(playerUid);
            if (guildMemberInfo == null)
            {
                // A uid the guild manager cannot find gets the empty-user icon and blank texts.
                ClearUI();
                return;
            }

            SetRepresentativeChr(guildMemberInfo.RepresentativeChrId);
            m_nickName.text = guildMemberInfo.Name;
            m_level.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), guildMemberInfo.Lv);
            // Contribution uses N0 grouping, so 12345 shows as "12,345" under a culture that
            // groups digits with commas.
            m_gainExp.text = string.Format("{0:N0}", gainExp);                
        }

        /// <summary>
        /// 대표 캐릭터 설정
        /// </summary>
        private void SetRepresentativeChr(int representativeChrId)
        {
            // Representative character id 0 means none and is shown with the same empty-user icon
            // ClearUI uses.
            if (representativeChrId == 0)
            {
                m_userIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
			}
            else
            {
                m_userIcon.texture = Singleton<GameData>.Instance.GetCharacterIcon((ChrID)representativeChrId);
            }
        }

        /// <summary>
        /// UI 초기화
        /// </summary>
        private void ClearUI()
        {
            m_userIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
            m_nickName.text = string.Empty;
            m_level.text = string.Empty;
            m_gainExp.text = string.Empty;
        }
    }
}
