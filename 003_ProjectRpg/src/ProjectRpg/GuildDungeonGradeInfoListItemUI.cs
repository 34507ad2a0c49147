/*
 * Renders one grade row with its name and colour, the damage score it requires and, when set, the
 * rank it requires.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonGradeInfoListItemUI : BaseUI
    {
        [SerializeField]
        private Text m_rankText = null;
        [SerializeField]
        private Text m_requireText01 = null;
        [SerializeField]
        private Text m_requireText02 = null;

        //----------------------------------------------------------------------	
        public void SetupUI(GuildDungeonGradeData data)
        {
            m_rankText.text = Singleton<GameData>.Instance.GetString(data.GradeName);
            m_rankText.color = GameConstant.GuildDungeonGradeColor.GetColor(data.ID);

            m_requireText01.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildDungeonCompleteRewardScore), data.RequireDamageScore);
            // A RequireRank of 0 or less means there is no rank condition, so the second line is
            // blanked; a value of 10 fills the rank format with 10.
            if (data.RequireRank > 0)
            {
                m_requireText02.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildDungeonCompleteRewardRank), data.RequireRank);
            }
            else
            {
                m_requireText02.text = string.Empty;
            }
        }
    }
}
