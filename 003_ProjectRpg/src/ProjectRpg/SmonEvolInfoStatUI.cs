/*
 * Shows an evolution level and the summed skill description for a creature at that level, or
 * clears the level text when no creature data is given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SmonEvolInfoStatUI : BaseUI
    {
        [SerializeField]
        private Text m_evolLv;
        [SerializeField]
        private Text m_skillDesc;
        
        public void SetSmonStat( SummonedCreatureData data, int evolutionLv  )
        {
            if( data == null )
            {
                ResetUI();
                return;
            }

            m_evolLv.text = evolutionLv.ToString();

            m_skillDesc.text = Singleton<GameData>.Instance.GetSmonSkillDescSum( data, evolutionLv );
        }

        /// <summary>
        /// Only the level text is cleared; the skill description keeps its last text.
        /// </summary>
        private void ResetUI()
        {
            m_evolLv.text = string.Empty;
        }
    }
}
