/*
 * A task that plays a scenario cut scene on the cut scene UI and stays in the Working state until
 * the UI calls back. Initialize hides the UI and picks the cut scene data. Activate shows the UI,
 * starts playback with Complete as the finish callback, and optionally applies a background color
 * read from XML. Complete hides the UI again.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace ProjectRpg
{
	[Serializable]
	[XmlRoot(XmlElement)]
	public class ScenarioTaskCutScene : ScenarioTask
	{
		// xml-Element-Name
		public const string XmlElement = "CutScene" ;
		public override string ElementName { get { return XmlElement ; } }


		// cut scene name
		[XmlAttribute("name")]
		public string					CutSceneName ;


		// cut scene id
		[XmlAttribute("id")]
		public int						CutSceneID ;


		// bg color
		[XmlIgnore]
		public Color					BgColor ;


		// temporary working
		private bool m_isSetBgColor = false ;
		/// <summary>
		/// The data is taken from the controller when it has some, otherwise it is looked up by
		/// CutSceneID.
		/// </summary>
		private ScenarioCutSceneData	m_cutSceneData = null ;
		/// <summary>
		/// Taken from the controller in Initialize; used in Activate and Complete without a null
		/// check.
		/// </summary>
		private ScenarioCutSceneUI		m_cutSceneUI = null ;

		
		/// <summary>
		/// Expects four numbers on a 0 to 255 scale, each divided by 255; for example 255, 0, 0,
		/// 255 gives opaque red.
		/// </summary>
		[Obsolete("only this is used for xml-serialize.")]
		[XmlAttribute("bgColor")]
		public string SetBgColor
		{
			get { return BgColor.ToString() ; }
			set
			{
				// check empty value
				if(string.IsNullOrEmpty(value))
				{
					// An empty value sets a fixed default, but it leaves m_isSetBgColor false, so
					// Activate never applies this color.
					BgColor.r = 0.0f ;
					BgColor.g = 0.0f ;
					BgColor.b = 0.0f ;
					BgColor.a = 0.5882353f ;
					Debug.LogError("bgColor invalid format : empty.") ;
					return ;
				}

				// convert string to floats
				float[] values = StringUtil.StringToFloats(value) ;

				// setup value
				if(values.Length == 4)
				{
					BgColor.r = values[0] / 255.0f ;
					BgColor.g = values[1] / 255.0f ;
					BgColor.b = values[2] / 255.0f ;
					BgColor.a = values[3] / 255.0f ;
					// Only a complete four-value color turns the flag on; a value of the wrong
					// length is logged and leaves it off.
					m_isSetBgColor = true ;
				}
				else
				{ Debug.LogError("bgColor invalid format : " + value) ; }
			}
		}

		//----------------------------------------------------------------------
		///	[ToString] for debug
		//----------------------------------------------------------------------
		public override string ToString()
		{ return string.Format("<{0} : ID({1}) : Name({2})>", ElementName, CutSceneID, CutSceneName) ; }


		//----------------------------------------------------------------------
		///	Reset.
		//----------------------------------------------------------------------
		public override void Reset()
		{
			base.Reset() ;

			// clear reference
			m_cutSceneData = null ;
			m_cutSceneUI = null ;
		}


		//----------------------------------------------------------------------
		///	Initialize.
		//----------------------------------------------------------------------
		public override void Initialize(ScenarioActController controller)
		{
			// The UI is hidden at once, so it stays invisible until this task's turn comes.
			base.Initialize(controller) ;

			// cached reference
			m_cutSceneUI = controller.GetScenarioCutSceneUI() ;
			m_cutSceneUI.SetActive(false) ;

			// load scenario cut scene data
			if(controller.CutSceneData != null)
			{ m_cutSceneData = controller.CutSceneData ; }
			else
			{ m_cutSceneData = Singleton<GameData>.Instance.GetScenarioCutSceneData(CutSceneID) ; }
		}


		//----------------------------------------------------------------------
		///	Activate.
		//----------------------------------------------------------------------
		public override void Activate()
		{
			base.Activate() ;

			// check valid data
			if(m_cutSceneData == null)
			{
				// Completing right away keeps the phase from waiting forever on a cut scene that
				// cannot play.
				DalnoTix.LogError("Failed ScenarioTaskCutScene Activate : not found scenario cut scene data : " + CutSceneID, true) ;
				Complete() ;
				return ;
			}

			// activate cut scene
			m_cutSceneUI.SetActive(true) ;
			// Complete is passed as the finish callback, so the task stays Working until the UI
			// calls it.
			m_cutSceneUI.PlayScenarioCutScene(m_cutSceneData, Complete) ;

			// setup background color
			if(m_isSetBgColor) m_cutSceneUI.SetBgColor(BgColor) ;
		}


		//----------------------------------------------------------------------
		/// Complete.
		//----------------------------------------------------------------------
		public override void Complete()
		{
			base.Complete() ;
			// Runs both on normal finish and on the missing-data path, so the UI is hidden either
			// way.
			m_cutSceneUI.SetActive(false) ;
		}
	}
}
