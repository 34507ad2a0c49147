/*
 * Holds one quest row read from XML. It covers the quest's ID, a main-quest flag, unlock
 * requirements (a level, a prior quest and a cleared dungeon), StringID title and dialog keys,
 * three condition groups and two reward groups, plus two plain strings. Each non-string value
 * lives in its own private wrapper field that XmlSerializer ignores and that is marked
 * SerializeField for Unity. The public properties cast enums to int when storing and back when
 * reading, and pass bools and ints straight through. Each numbered property reads and writes only
 * the wrapper with the same number.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class QuestData
{
	/// <summary>
	/// Read from the Symbol tag. QuestDatas uses this value as its dictionary key, so two rows with
	/// the same Symbol collide there.
	/// </summary>
	[XmlElement("Symbol")]
	public QuestID ID
	{
		get
		{
			return (QuestID)this.m_secureID.GetValue();
		}
		set
		{
			this.m_secureID.SetValue((int)value);
		}
	}

	/// <summary>
	/// The XML tag is MainYN while the property is MainYn. XmlSerializer matches tags
	/// case-sensitively, so the data must use the tag's exact spelling.
	/// </summary>
	[XmlElement("MainYN")]
	public bool MainYn
	{
		get
		{
			return this.m_secureMainYn.GetValue();
		}
		set
		{
			this.m_secureMainYn.SetValue(value);
		}
	}

	/// <summary>
	/// A plain int with no range check. Any integer in the XML, zero or negative included, is kept
	/// as is.
	/// </summary>
	[XmlElement("RequireLv")]
	public int RequireLv
	{
		get
		{
			return this.m_secureRequireLv.GetValue();
		}
		set
		{
			this.m_secureRequireLv.SetValue(value);
		}
	}

	/// <summary>
	/// Names another quest by QuestID, which can be looked up through QuestDatas.GetData. Nothing
	/// here checks that the quest exists, and GetData returns null when it does not.
	/// </summary>
	[XmlElement("RequireQuest")]
	public QuestID RequireQuest
	{
		get
		{
			return (QuestID)this.m_secureRequireQuest.GetValue();
		}
		set
		{
			this.m_secureRequireQuest.SetValue((int)value);
		}
	}

	/// <summary>
	/// Typed as DungeonID even though the tag is RequireClear. Like every enum property here, it is
	/// cast to int for storage and back on read.
	/// </summary>
	[XmlElement("RequireClear")]
	public DungeonID RequireClear
	{
		get
		{
			return (DungeonID)this.m_secureRequireClear.GetValue();
		}
		set
		{
			this.m_secureRequireClear.SetValue((int)value);
		}
	}

	/// <summary>
	/// The tag is spelled OderNPCName and must match exactly in the XML.
	/// </summary>
	[XmlElement("OderNPCName")]
	public StringID OderNpcname
	{
		get
		{
			return (StringID)this.m_secureOderNpcname.GetValue();
		}
		set
		{
			this.m_secureOderNpcname.SetValue((int)value);
		}
	}

	/// <summary>
	/// QuestTitle and the two dialog properties hold StringID values, not text, each in its own
	/// SecureStringID wrapper.
	/// </summary>
	[XmlElement("QuestTitle")]
	public StringID QuestTitle
	{
		get
		{
			return (StringID)this.m_secureQuestTitle.GetValue();
		}
		set
		{
			this.m_secureQuestTitle.SetValue((int)value);
		}
	}

	[XmlElement("QuestStartDialogID")]
	public StringID QuestStartDialogID
	{
		get
		{
			return (StringID)this.m_secureQuestStartDialogID.GetValue();
		}
		set
		{
			this.m_secureQuestStartDialogID.SetValue((int)value);
		}
	}

	[XmlElement("QuestClearDialogID")]
	public StringID QuestClearDialogID
	{
		get
		{
			return (StringID)this.m_secureQuestClearDialogID.GetValue();
		}
		set
		{
			this.m_secureQuestClearDialogID.SetValue((int)value);
		}
	}

	/// <summary>
	/// The code keeps no link between ConditionText01 and the ConditionId01 group below. Only the
	/// shared numeric suffix groups them.
	/// </summary>
	[XmlElement("ConditionText01")]
	public StringID ConditionText01
	{
		get
		{
			return (StringID)this.m_secureConditionText01.GetValue();
		}
		set
		{
			this.m_secureConditionText01.SetValue((int)value);
		}
	}

	[XmlElement("ConditionText02")]
	public StringID ConditionText02
	{
		get
		{
			return (StringID)this.m_secureConditionText02.GetValue();
		}
		set
		{
			this.m_secureConditionText02.SetValue((int)value);
		}
	}

	[XmlElement("ConditionText03")]
	public StringID ConditionText03
	{
		get
		{
			return (StringID)this.m_secureConditionText03.GetValue();
		}
		set
		{
			this.m_secureConditionText03.SetValue((int)value);
		}
	}

	/// <summary>
	/// This is the first of three condition groups. Each group has a MissionConditionID, Param and
	/// Value ints, a Guide int and a MissionMoveID. An absent tag leaves its wrapper holding
	/// whatever that wrapper's constructor set.
	/// </summary>
	[XmlElement("ConditionID01")]
	public MissionConditionID ConditionId01
	{
		get
		{
			return (MissionConditionID)this.m_secureConditionId01.GetValue();
		}
		set
		{
			this.m_secureConditionId01.SetValue((int)value);
		}
	}

	/// <summary>
	/// Param and Value are bare ints passed straight to and from their SecureInteger wrappers, with
	/// no check against ConditionId01.
	/// </summary>
	[XmlElement("ConditionParam01")]
	public int ConditionParam01
	{
		get
		{
			return this.m_secureConditionParam01.GetValue();
		}
		set
		{
			this.m_secureConditionParam01.SetValue(value);
		}
	}

	[XmlElement("ConditionValue01")]
	public int ConditionValue01
	{
		get
		{
			return this.m_secureConditionValue01.GetValue();
		}
		set
		{
			this.m_secureConditionValue01.SetValue(value);
		}
	}

	[XmlElement("ConditionGuide01")]
	public int ConditionGuide01
	{
		get
		{
			return this.m_secureConditionGuide01.GetValue();
		}
		set
		{
			this.m_secureConditionGuide01.SetValue(value);
		}
	}

	/// <summary>
	/// Each MissionMove property casts through its own SecureMissionMoveID, so MissionMove01 to 03
	/// never share storage.
	/// </summary>
	[XmlElement("MissionMove01")]
	public MissionMoveID MissionMove01
	{
		get
		{
			return (MissionMoveID)this.m_secureMissionMove01.GetValue();
		}
		set
		{
			this.m_secureMissionMove01.SetValue((int)value);
		}
	}

	/// <summary>
	/// The second condition group has the same shape as the first and is backed by the 02 wrappers.
	/// </summary>
	[XmlElement("ConditionID02")]
	public MissionConditionID ConditionId02
	{
		get
		{
			return (MissionConditionID)this.m_secureConditionId02.GetValue();
		}
		set
		{
			this.m_secureConditionId02.SetValue((int)value);
		}
	}

	[XmlElement("ConditionParam02")]
	public int ConditionParam02
	{
		get
		{
			return this.m_secureConditionParam02.GetValue();
		}
		set
		{
			this.m_secureConditionParam02.SetValue(value);
		}
	}

	[XmlElement("ConditionValue02")]
	public int ConditionValue02
	{
		get
		{
			return this.m_secureConditionValue02.GetValue();
		}
		set
		{
			this.m_secureConditionValue02.SetValue(value);
		}
	}

	[XmlElement("ConditionGuide02")]
	public int ConditionGuide02
	{
		get
		{
			return this.m_secureConditionGuide02.GetValue();
		}
		set
		{
			this.m_secureConditionGuide02.SetValue(value);
		}
	}

	[XmlElement("MissionMove02")]
	public MissionMoveID MissionMove02
	{
		get
		{
			return (MissionMoveID)this.m_secureMissionMove02.GetValue();
		}
		set
		{
			this.m_secureMissionMove02.SetValue((int)value);
		}
	}

	/// <summary>
	/// The third and last condition group is backed by the 03 wrappers. There is no fourth slot.
	/// </summary>
	[XmlElement("ConditionID03")]
	public MissionConditionID ConditionId03
	{
		get
		{
			return (MissionConditionID)this.m_secureConditionId03.GetValue();
		}
		set
		{
			this.m_secureConditionId03.SetValue((int)value);
		}
	}

	[XmlElement("ConditionParam03")]
	public int ConditionParam03
	{
		get
		{
			return this.m_secureConditionParam03.GetValue();
		}
		set
		{
			this.m_secureConditionParam03.SetValue(value);
		}
	}

	[XmlElement("ConditionValue03")]
	public int ConditionValue03
	{
		get
		{
			return this.m_secureConditionValue03.GetValue();
		}
		set
		{
			this.m_secureConditionValue03.SetValue(value);
		}
	}

	[XmlElement("ConditionGuide03")]
	public int ConditionGuide03
	{
		get
		{
			return this.m_secureConditionGuide03.GetValue();
		}
		set
		{
			this.m_secureConditionGuide03.SetValue(value);
		}
	}

	[XmlElement("MissionMove03")]
	public MissionMoveID MissionMove03
	{
		get
		{
			return (MissionMoveID)this.m_secureMissionMove03.GetValue();
		}
		set
		{
			this.m_secureMissionMove03.SetValue((int)value);
		}
	}

	/// <summary>
	/// This is the first of two reward groups, made of an ItemType, an int ID and an int count. No
	/// cast or check ties RewardId01 to RewardType01.
	/// </summary>
	[XmlElement("RewardType01")]
	public ItemType RewardType01
	{
		get
		{
			return (ItemType)this.m_secureRewardType01.GetValue();
		}
		set
		{
			this.m_secureRewardType01.SetValue((int)value);
		}
	}

	[XmlElement("RewardID01")]
	public int RewardId01
	{
		get
		{
			return this.m_secureRewardId01.GetValue();
		}
		set
		{
			this.m_secureRewardId01.SetValue(value);
		}
	}

	[XmlElement("RewardNum01")]
	public int RewardNum01
	{
		get
		{
			return this.m_secureRewardNum01.GetValue();
		}
		set
		{
			this.m_secureRewardNum01.SetValue(value);
		}
	}

	[XmlElement("RewardType02")]
	public ItemType RewardType02
	{
		get
		{
			return (ItemType)this.m_secureRewardType02.GetValue();
		}
		set
		{
			this.m_secureRewardType02.SetValue((int)value);
		}
	}

	[XmlElement("RewardID02")]
	public int RewardId02
	{
		get
		{
			return this.m_secureRewardId02.GetValue();
		}
		set
		{
			this.m_secureRewardId02.SetValue(value);
		}
	}

	[XmlElement("RewardNum02")]
	public int RewardNum02
	{
		get
		{
			return this.m_secureRewardNum02.GetValue();
		}
		set
		{
			this.m_secureRewardNum02.SetValue(value);
		}
	}

	/// <summary>
	/// QuestIcon and OderNpcfile are plain strings serialized directly, so they stay null if their
	/// tags are missing. The second tag is spelled OderNPCFile.
	/// </summary>
	[XmlElement("QuestIcon")]
	public string QuestIcon;

	[XmlElement("OderNPCFile")]
	public string OderNpcfile;

	/// <summary>
	/// XmlIgnore on every wrapper field keeps XmlSerializer from writing the wrapper objects, since
	/// the public properties already carry each value.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureQuestID m_secureID = new SecureQuestID();

	/// <summary>
	/// The bool and int wrappers are built with SecureID.GameData, while the enum wrappers use
	/// parameterless constructors.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureBool m_secureMainYn = new SecureBool(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureRequireLv = new SecureInteger(SecureID.GameData);

	/// <summary>
	/// This uses the same wrapper type as m_secureID but is a separate instance, so setting
	/// RequireQuest never changes ID.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureQuestID m_secureRequireQuest = new SecureQuestID();

	[XmlIgnore]
	[SerializeField]
	private SecureDungeonID m_secureRequireClear = new SecureDungeonID();

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureOderNpcname = new SecureStringID();

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureQuestTitle = new SecureStringID();

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureQuestStartDialogID = new SecureStringID();

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureQuestClearDialogID = new SecureStringID();

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureConditionText01 = new SecureStringID();

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureConditionText02 = new SecureStringID();

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureConditionText03 = new SecureStringID();

	/// <summary>
	/// The condition wrappers are separate fields rather than an array. Adding a slot therefore
	/// means a new set of properties and fields with matching numbers.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureMissionConditionID m_secureConditionId01 = new SecureMissionConditionID();

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureConditionParam01 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureConditionValue01 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureConditionGuide01 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureMissionMoveID m_secureMissionMove01 = new SecureMissionMoveID();

	[XmlIgnore]
	[SerializeField]
	private SecureMissionConditionID m_secureConditionId02 = new SecureMissionConditionID();

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureConditionParam02 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureConditionValue02 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureConditionGuide02 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureMissionMoveID m_secureMissionMove02 = new SecureMissionMoveID();

	[XmlIgnore]
	[SerializeField]
	private SecureMissionConditionID m_secureConditionId03 = new SecureMissionConditionID();

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureConditionParam03 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureConditionValue03 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureConditionGuide03 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureMissionMoveID m_secureMissionMove03 = new SecureMissionMoveID();

	[XmlIgnore]
	[SerializeField]
	private SecureItemType m_secureRewardType01 = new SecureItemType();

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureRewardId01 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureRewardNum01 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureItemType m_secureRewardType02 = new SecureItemType();

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureRewardId02 = new SecureInteger(SecureID.GameData);

	/// <summary>
	/// These field initializers run in the constructor before XmlSerializer calls any setter, so
	/// every property above has a wrapper to write into.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureRewardNum02 = new SecureInteger(SecureID.GameData);
}
