/*
 * Fills a creature's skill panel with three skill descriptions gated by evolution level, plus one
 * line per entry in m_skillLvDescs describing the skill at that level. Setup draws from a creature
 * info and remembers its ID. Refresh looks the info up again by that ID and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SmonEvolSkillInfoUI : BaseUI
    {
        [SerializeField]
        private Text m_skillDesc1;
        [SerializeField]
        private Text m_skillDesc2;
        [SerializeField]
        private Text m_skillDesc3;

        [SerializeField]
        private Text[] m_skillLvDescs;

        [SerializeField]
        private Color m_alreadyLearnClr;
        [SerializeField]
        private Color m_notLearnClr;

        /// <summary>
        /// Set by Setup and None after Initialize; a null info passed to Setup leaves it unchanged.
        /// </summary>
        private SummonedCreatureID m_smonId;
        
        public override void Initialize()
        {
            base.Initialize();

            m_skillDesc1.gameObject.SetActive( false );
            m_skillDesc2.gameObject.SetActive( false );
            m_skillDesc3.gameObject.SetActive( false );

            foreach( Text text in m_skillLvDescs )
            {
                text.gameObject.SetActive( false );
            }

            m_smonId = SummonedCreatureID.None;
        }
        
        public void Setup( SummonedCreatureInfo smonInfo )
        {
            if( smonInfo == null )
            {
                return;
            }

            m_smonId = smonInfo.SummonedCreatureID;

            SetSkillDesc( smonInfo.SummonedCreatureData, smonInfo.EvolutionLevel );
            SetSkillDescbyEvolutionLevel( smonInfo.SummonedCreatureData, smonInfo.EvolutionLevel );
        }

        /// <summary>
        /// Nothing changes when the manager returns no info for the stored ID.
        /// </summary>
        public void Refresh()
        {
            SummonedCreatureInfo smonInfo = Singleton<SummonedCreatureManager>.Instance.GetSummonedCreatureInfo( m_smonId );
            if( smonInfo != null )
            {
                Setup( smonInfo );
            }
        }

        private void SetSkillDesc( SummonedCreatureData smonData, int evolutionLevel )
        {
            if( smonData == null )
            {
                return;
            }

            m_skillDesc1.text = Singleton<GameData>.Instance.GetSmonDefaltSkillDescSum( smonData, evolutionLevel );
            m_skillDesc2.text = Singleton<GameData>.Instance.GetString( smonData.DescSkillId02 );
            m_skillDesc3.text = Singleton<GameData>.Instance.GetString( smonData.DescSkillId03 );

            m_skillDesc1.gameObject.SetActive( true );
            // The first description always shows, the second from evolution level 5 and the third
            // from level 10.
            m_skillDesc2.gameObject.SetActive( evolutionLevel >= 5 );
            m_skillDesc3.gameObject.SetActive( evolutionLevel >= 10 );
        }

        private void SetSkillDescbyEvolutionLevel( SummonedCreatureData smonData, int evolutionLevel )
        {
            if( smonData == null )
            {
                return;
            }

            // Entry i is labelled level i + 1 and colored learned once the evolution level reaches
            // it, e.g. at level 3 entries 1 to 3 are learned and the rest are not.
            for( int i = 0; i < m_skillLvDescs.Length; i++ )
            {
                Text skillText = m_skillLvDescs[i];
                int lvNum = i + 1;

                skillText.text = string.Format( "{0}. {1}", lvNum, Singleton<GameData>.Instance.GetSmonSkillDesc( smonData, lvNum ) );
                skillText.color = evolutionLevel >= lvNum ? m_alreadyLearnClr : m_notLearnClr;

                skillText.gameObject.SetActive( true );
            }
        }
    }
}
