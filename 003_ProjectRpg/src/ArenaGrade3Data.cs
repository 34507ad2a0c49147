/*
 * Loads third-kind arena grade records from XML and indexes them by ArenaGrade3ID. Its fields and
 * element names match the ArenaGrade2 table, but the two tables use separate ID types and separate
 * dictionaries. Lookups therefore go to the table whose ID type matches. CreateData has to run
 * after deserialization for GetData to work, and unknown IDs return null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot ("ArenaGrade3Datas")]
public class ArenaGrade3Datas : GameDataBase
{
	/// <summary>
	/// Ignored by XmlSerializer. Built by CreateData, and null before that call.
	/// </summary>
	[XmlIgnore]
	public Dictionary <ArenaGrade3ID, ArenaGrade3Data> Datas;

	[XmlElement ("ArenaGrade3Data")]
	public ArenaGrade3Data[] ArrayDatas;

	 /// <summary>
	 /// Validation pass: detects repeated IDs using a dictionary local to this method, logs them,
	 /// and leaves Datas unbuilt.
	 /// </summary>
	 public override void CheckValidityInTool()
	{
		Dictionary <ArenaGrade3ID, ArenaGrade3Data> newDatas = new Dictionary <ArenaGrade3ID, ArenaGrade3Data> ();
		foreach (ArenaGrade3Data tempData in ArrayDatas)
		{
			if (newDatas.ContainsKey (tempData.ID))
			{
				Debug.LogError (" is duplicated : " + tempData.ID);
				continue;
			}
			newDatas.Add (tempData.ID, tempData);
		}
	}

	 /// <summary>
	 /// Each call allocates a new dictionary. When IDs collide, the first occurrence stays and
	 /// later ones only produce an error log, for example three records sharing one ID give one
	 /// entry and two log lines.
	 /// </summary>
	 public override void CreateData()
	{
		Datas = new Dictionary <ArenaGrade3ID, ArenaGrade3Data> ();

		foreach (ArenaGrade3Data data in ArrayDatas)
		{
			if (Datas.ContainsKey (data.ID))
			{
				Debug.LogError (" is duplicated : " + data.ID);
				continue;
			}
			Datas.Add (data.ID, data);

		}
		
	}

	/// <summary>
	/// Uses TryGetValue, so a missing ID yields null instead of a KeyNotFoundException.
	/// </summary>
	public ArenaGrade3Data GetData (ArenaGrade3ID id)
	{
		ArenaGrade3Data data;
		if (Datas.TryGetValue(id, out data))
			return data;
		return null;
	}

}

[System.Serializable]
public class ArenaGrade3Data {

	/// <summary>
	/// Unity stores this wrapper directly. XmlSerializer reads and writes the value through the ID
	/// property below, where the getter casts back to ArenaGrade3ID and the setter casts to int.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureArenaGrade3ID m_secureID = new SecureArenaGrade3ID();
	[XmlElement("Symbol")]
	public ArenaGrade3ID ID { 
		get{ return (ArenaGrade3ID)m_secureID.GetValue();}
		set{ m_secureID.SetValue((int)value);}
	}

	/// <summary>
	/// GradeIcon and RewardGradeIcon are unwrapped strings that are serialized as-is.
	/// </summary>
	[XmlElement ("GradeIcon")]
	public string GradeIcon;

	/// <summary>
	/// Holds a StringID, not display text.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureStringID m_secureGradeName = new SecureStringID();
	[XmlElement("GradeName")]
	public StringID GradeName { 
		get{ return (StringID)m_secureGradeName.GetValue();}
		set{ m_secureGradeName.SetValue((int)value);}
	}

	/// <summary>
	/// Score, rank, honor and cash are each kept in a separate SecureInteger built with
	/// SecureID.GameData.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureInteger m_secureRequireScore = new SecureInteger(SecureID.GameData);
	[XmlElement("RequireScore")]
	public int RequireScore { 
		get{ return (int)m_secureRequireScore.GetValue();}
		set{ m_secureRequireScore.SetValue((int)value);}
	}

	[XmlElement ("RewardGradeIcon")]
	public string RewardGradeIcon;

	[XmlIgnore][SerializeField]
	SecureInteger m_secureRequireRank = new SecureInteger(SecureID.GameData);
	[XmlElement("RequireRank")]
	public int RequireRank { 
		get{ return (int)m_secureRequireRank.GetValue();}
		set{ m_secureRequireRank.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureInteger m_secureVictoryHonor = new SecureInteger(SecureID.GameData);
	[XmlElement("VictoryHonor")]
	public int VictoryHonor { 
		get{ return (int)m_secureVictoryHonor.GetValue();}
		set{ m_secureVictoryHonor.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureInteger m_secureRewardCash = new SecureInteger(SecureID.GameData);
	[XmlElement("RewardCash")]
	public int RewardCash { 
		get{ return (int)m_secureRewardCash.GetValue();}
		set{ m_secureRewardCash.SetValue((int)value);}
	}

	/// <summary>
	/// RewardChr01 through RewardChr10 are independent wrapped ChrID slots. An element missing from
	/// the XML leaves its slot with the wrapper's initial value.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr01 = new SecureChrID();
	[XmlElement("RewardChr01")]
	public ChrID RewardChr01 { 
		get{ return (ChrID)m_secureRewardChr01.GetValue();}
		set{ m_secureRewardChr01.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr02 = new SecureChrID();
	[XmlElement("RewardChr02")]
	public ChrID RewardChr02 { 
		get{ return (ChrID)m_secureRewardChr02.GetValue();}
		set{ m_secureRewardChr02.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr03 = new SecureChrID();
	[XmlElement("RewardChr03")]
	public ChrID RewardChr03 { 
		get{ return (ChrID)m_secureRewardChr03.GetValue();}
		set{ m_secureRewardChr03.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr04 = new SecureChrID();
	[XmlElement("RewardChr04")]
	public ChrID RewardChr04 { 
		get{ return (ChrID)m_secureRewardChr04.GetValue();}
		set{ m_secureRewardChr04.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr05 = new SecureChrID();
	[XmlElement("RewardChr05")]
	public ChrID RewardChr05 { 
		get{ return (ChrID)m_secureRewardChr05.GetValue();}
		set{ m_secureRewardChr05.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr06 = new SecureChrID();
	[XmlElement("RewardChr06")]
	public ChrID RewardChr06 { 
		get{ return (ChrID)m_secureRewardChr06.GetValue();}
		set{ m_secureRewardChr06.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr07 = new SecureChrID();
	[XmlElement("RewardChr07")]
	public ChrID RewardChr07 { 
		get{ return (ChrID)m_secureRewardChr07.GetValue();}
		set{ m_secureRewardChr07.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr08 = new SecureChrID();
	[XmlElement("RewardChr08")]
	public ChrID RewardChr08 { 
		get{ return (ChrID)m_secureRewardChr08.GetValue();}
		set{ m_secureRewardChr08.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr09 = new SecureChrID();
	[XmlElement("RewardChr09")]
	public ChrID RewardChr09 { 
		get{ return (ChrID)m_secureRewardChr09.GetValue();}
		set{ m_secureRewardChr09.SetValue((int)value);}
	}

	/// <summary>
	/// The tenth and last reward slot. The count is fixed by these declarations, not by the data.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr10 = new SecureChrID();
	[XmlElement("RewardChr10")]
	public ChrID RewardChr10 { 
		get{ return (ChrID)m_secureRewardChr10.GetValue();}
		set{ m_secureRewardChr10.SetValue((int)value);}
	}
}
