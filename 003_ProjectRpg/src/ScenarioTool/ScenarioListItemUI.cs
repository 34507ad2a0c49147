/*
 * Scenario list row. SetData must precede SetIndex, which titles it "Scenario #n" and stores n as
 * the record's Id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ScenarioTool
{
	public class ScenarioListItemUI : BaseItemUI
	{
		public ScenarioDataInTool	Data;

		public void		SetData( ScenarioDataInTool data )
		{
			Data = data;
		}

		public override void SetIndex( int index )
		{
			base.SetIndex( index );

			m_title.text = string.Format( "Scenario #{0}", index );
			Data.Id = index;
		}


	}
}
