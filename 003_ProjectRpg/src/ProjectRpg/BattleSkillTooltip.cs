/*
 * Fills and shows a skill tooltip for battle: SetData writes the skill's localized name and
 * description, and ShowTooltip hides any current tooltip, resizes it and places it above the given
 * object. The two-argument overload can close it again after two seconds. HideTooltip stops every
 * coroutine on the component, so showing again or hiding cancels a pending auto-hide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BattleSkillTooltip : TooltipUI
    {
        public SkillID SkillID { get; private set; }

        public void SetData(SkillID skillID , int coolTime = 0)
        {
            ClearTextAll();

            this.SkillID = skillID;

            var skillData = Singleton<GameData>.Instance.GetSkillResourceData(skillID);

            if (skillData != null)
            {
                m_titleText.text = Singleton<GameData>.Instance.GetString(skillData.Name);

                string desc = Singleton<GameData>.Instance.GetString(skillData.Desc);

                // The cooldown line is added only for values above 1, so 0 and 1 show the bare
                // description, while 3 gives the description, a line break and the formatted
                // cooldown text.
                if (coolTime > 1)
                {
                    string cooltiemText = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiCommonSkillCoolTime), coolTime);
                    m_descText.text = string.Format("{0}\n{1}", desc, cooltiemText);
                }
                else
                {
                    m_descText.text = desc;
                }
            }
        }
        public override void ShowTooltip(GameObject baseGameObject)
        {
            HideTooltip();

            RefreshTooltipSize();
            AlignPos(baseGameObject);
            gameObject.SetActive(true);
        }

        public void ShowTooltip(GameObject baseGameObject, bool isAutoHide)
        {
            ShowTooltip(baseGameObject);

            if (isAutoHide)
            {
                StartCoroutine(CoroutineUtil.DelayStart(2.0f, HideTooltip));
            }
        }
        public override void HideTooltip()
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }
        #region AlignPos
        protected override void AlignPos(GameObject baseGameObject)
        {
            AlignBaseObjectTop();
        }
        #endregion
    }
}
