/*
 * Scenario task that waits until the act controller can supply a given control UI, chosen by the
 * targetUI enum name and the targetUIIndex number from XML. Initialize must run first to store the
 * controller. Activate checks once, and Update repeats the check each frame until the UI is found,
 * and then the task completes.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace ProjectRpg
{
	[Serializable, XmlRoot(XmlElement)]
	public class ScenarioTaskWaitControlUI : ScenarioTask
	{
		public const string XmlElement = "WaitControlUI";
		public override string ElementName { get {return XmlElement; } }
		[XmlIgnore]
		public ScenarioControlUiID TargetControlUiID = ScenarioControlUiID.None;
		[XmlAttribute("targetUIIndex")]
		public int TargetControlUiIndex = -1;

		ScenarioActController	m_actController = null;
		bool					m_isCompletedCheck = false;

#pragma warning disable 809
		[Obsolete("only this is used for xml-serialize.")]
		[XmlAttribute("targetUI")]
		public string SetTargetControlUiID
		{
			get { return TargetControlUiID.ToString(); }
			set
			{
				// Unknown names make Enum.Parse throw; numeric strings that parse to undefined
				// values are only logged.
				TargetControlUiID = (ScenarioControlUiID)Enum.Parse(TargetControlUiID.GetType(), value);
				if (!Enum.IsDefined(TargetControlUiID.GetType(), TargetControlUiID))
				{
					Debug.LogError("targetUI( " + value + ") is not a valid value for " + TargetControlUiID.GetType());
				}
			}
		}
#pragma warning restore 809

		public override string ToString()
		{
			return string.Format("<{0} : ControlUI({1}) : UiInex({2})>", ElementName, TargetControlUiID, TargetControlUiIndex);
		}

		public override void Reset()
		{
			base.Reset();
			// After Reset the controller is null. Initialize must run again before Activate or
			// Update, because Checkup dereferences it.
			m_actController = null;
		}

		public override void Initialize(ScenarioActController controller)
		{
			base.Initialize(controller);
			m_actController = controller;
			m_isCompletedCheck = false;
		}

		public override void Activate()
		{
			base.Activate();
			m_isCompletedCheck = false;
			Checkup();
		}

		public override void Update(float deltaT)
		{
			base.Update(deltaT);
			if (!m_isCompletedCheck)
			{
				Checkup();
			}
		}

		void Checkup()
		{
			// Once the UI has been found, Complete is called only if the task's state is not
			// already Complete, so it is not repeated.
			if (m_isCompletedCheck)
			{
				if (m_state != TaskState.Complete)
				{
					Complete();
				}
				return;
			}

			ScenarioControlUI targetControlUI = m_actController.GetControlUI(TargetControlUiID, TargetControlUiIndex);
			if (targetControlUI != null)
			{
				m_isCompletedCheck = true;
			}

			if (m_isCompletedCheck)
			{
				Complete();
			}
		}
	}
}
