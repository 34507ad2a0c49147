/*
 * Scene list row. SetData must precede SetIndex, which titles it "Scene #n" and stores n as the
 * scene's Id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScenarioTool
{
	public class SceneListItemUI : BaseItemUI
	{
		public ScenarioSceneDataInTool	Data;

		public void		SetData( ScenarioSceneDataInTool data )
		{
			Data = data;
		}

		public override void SetIndex(int index)
		{
			base.SetIndex( index );

			m_title.text = string.Format( "Scene #{0}", index );
			Data.Id = index;
		}


	}
}
