/*
 * Connects the tool's panels. Picking a scenario fills the scene list, picking a scene fills the
 * event list, and the event list's edits are forwarded to the preview. Initialize subscribes these
 * handlers before each list initializes. The buttons load and save through DataManager and start
 * playback of the selected scene.
 */
using ProjectRpg;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ScenarioTool
{
	public class ScenarioToolUI : UIBehaviour
	{
		[SerializeField] private ScenarioListUI			m_scenarioListUI;
		[SerializeField] private SceneListUI			m_sceneListUI;
		[SerializeField] private EventListUI			m_eventListUI;
		[SerializeField] private ScenarioPreViewUI		m_preViewUI;
		[SerializeField] private ScenarioPlayViewUI		m_playViewUI;


		public void		Initialize()
		{
			ChainAction();


			m_scenarioListUI.Initialize();
			m_sceneListUI.Initialize();
			m_eventListUI.Initialize();
		}


		private void	ChainAction()
		{
			m_scenarioListUI.OnActionSelectScenarioItem += SelectScenarioItem;
			m_sceneListUI.OnActionSelectSceneItem += SelectSceneItem;
			m_eventListUI.OnActionSelectBg += SelectBg;
			m_eventListUI.OnActionSelectNpcImage += SelectNpcImage;
			m_eventListUI.OnActionSelectNpcName += SelectNpcName;
			m_eventListUI.OnActionSetNpcSpeach += SetNpcSpeach;
			m_eventListUI.OnActionSetIsDesc += SetIsDesc;
            m_eventListUI.OnActionSetIsAlphaOnEnd += SetIsAlphaOnEnd;
            m_eventListUI.OnActionSetIsBoss += SetIsBoss;
		}


		private void	SelectScenarioItem( ScenarioDataInTool data )
		{
			m_sceneListUI.SetData( data );
		}

		private void	SelectSceneItem( ScenarioSceneDataInTool data )
		{
			m_eventListUI.SetData( data );
		}

		private void	SelectBg( string bgName )
		{
			m_preViewUI.SetBgImage( bgName );
		}

		private void	SelectNpcImage( string npcImage, ScenearioPosType type )
		{
			m_preViewUI.SetNpcImageInPreview( npcImage, type );
		}

		private void	SelectNpcName( string npcName, ScenearioPosType type )
		{
			m_preViewUI.SetNpcNameInPreview( npcName, type );
		}

		private void	SetNpcSpeach( string npcSpeach )
		{
			m_preViewUI.SetNpcSpeachInPreview( npcSpeach );
		}

		private void	SetIsDesc( bool isMonologue )
		{
			m_preViewUI.SetIsDesc( isMonologue );
		}

        private void SetIsAlphaOnEnd(bool isAlphaOnEnd)
        {
            m_preViewUI.SetIsAlphaOnEnd(isAlphaOnEnd);
        }

        private void SetIsBoss(bool isBoss)
        {
            m_preViewUI.SetIsBoss(isBoss);
        }

        public void		OnClickLoad()
		{
			// The scenario list is rebuilt only when DataManager reports a successful load; the
			// scene and event lists keep their contents.
			if( Singleton<DataManager>.Instance.LoadData()==true )
			{
				m_scenarioListUI.LoadData();
			}
		}

		public void		OnClickSave()
		{
			Singleton<DataManager>.Instance.SaveData();
		}

		public void		OnClickPlay()
		{
			// The event list's Data is the selected scene, and the scene list's Data is its
			// scenario, which playback needs to find the following scene.
			if( m_eventListUI.Data!=null )
			{
				m_playViewUI.SetScenarioData( m_sceneListUI.Data );
				m_playViewUI.PlayScenario( m_eventListUI.Data );
			}
			else
			{
				Debug.Log("Scene을 선택 하세요");
			}
		}





	}
}
