/*
 * Scenario task that moves the village camera. Its XML element carries a command name and a
 * position, which the two string properties parse into Command and Pos. On activation it hands Pos
 * to the VillageCamera component on the main camera and passes Complete as the callback, so the
 * task finishes when the move finishes.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml;

namespace ProjectRpg
{
	[Serializable, XmlRoot(XmlElement)]
	public class ScenarioTaskVillageCamera : ScenarioTask
	{
		public const string XmlElement = "VillageCamera";
		public override string ElementName { get { return XmlElement; } }

		[XmlIgnore]
		public CommandID Command = CommandID.Move;
		[XmlIgnore]
		public Vector2 Pos = Vector2.zero;

#pragma warning disable 809
		[Obsolete("only this is used for xml-serialize.")]
		[XmlAttribute("command")]
		public string SetCommand
		{
			get { return Command.ToString(); }
			set
			{
				// Enum.Parse throws on an unknown name, but a numeric string such as "5" parses to
				// an undefined value, which is only logged.
				Command = (CommandID)Enum.Parse(Command.GetType(), value);
				if (!Enum.IsDefined(Command.GetType(), Command))
				{
					Debug.LogError("Command( " + value + ") is not a valid value for " + Command.GetType());
				}
			}
		}
		
		[Obsolete("only this is used for xml-serialize.")]
		[XmlAttribute("position")]
		public string SetPos
		{
			get { return Pos.ToString(); }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					Pos.Set(0f, 0f);
					Debug.LogError("position invalid format : empty.");
					return;
				}
				// Exactly two floats are needed: {3, -1.5} sets Pos to (3, -1.5). Any other count
				// logs an error and leaves Pos unchanged.
				float[] tmp = StringUtil.StringToFloats(value);
				if (tmp.Length == 2)
				{
					Pos.Set(tmp[0], tmp[1]);
				}
				else
				{
					Debug.LogError("position invalid format : " + value);
				}
			}
		}
#pragma warning restore 809

		public override string ToString()
		{
			return string.Format("<{0} : {1} : {2}>", ElementName, Command, Pos);
		}

		public override void Activate()
		{
			base.Activate();
			bool isExecute = false;
			switch(Command)
			{
				case CommandID.Move:
					VillageCamera cameraComponent = Camera.main.gameObject.GetComponent<VillageCamera>();
					if (cameraComponent != null)
					{
						isExecute = true;
						cameraComponent.SetMoveTargetPosition(Pos, Complete);
					}
					else
					{
						DalnoTix.LogError("failed task[VillageCamera] : not found village camera.", true);
					}
					break;
			}

			// No camera component, or a command without a case: completing here keeps the scenario
			// from waiting on a callback that never comes.
			if (!isExecute)
			{
				Complete();
			}
		}

		public enum CommandID
		{
			Move,
		}
	}
}
