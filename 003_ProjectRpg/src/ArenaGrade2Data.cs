/*
 * Loads second-kind arena grade records from XML and indexes them by ArenaGrade2ID. XmlSerializer
 * fills ArrayDatas from ArenaGrade2Data elements. CreateData must then build Datas before GetData
 * can be used, and GetData returns null for any ID that is not present. Each grade carries a
 * localized name ID, score and rank thresholds, honor and cash values, and ten separate reward
 * character slots. Every number and enum goes through its own Secure* wrapper, while the two icon
 * names are plain strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot ("ArenaGrade2Datas")]
public class ArenaGrade2Datas : GameDataBase
{
	/// <summary>
	/// Not written to or read from XML. Stays null until CreateData assigns it.
	/// </summary>
	[XmlIgnore]
	public Dictionary <ArenaGrade2ID, ArenaGrade2Data> Datas;

	[XmlElement ("ArenaGrade2Data")]
	public ArenaGrade2Data[] ArrayDatas;

	 /// <summary>
	 /// Checks ArrayDatas for repeated IDs without touching Datas. Each repeat after the first is
	 /// logged, and the local dictionary is then discarded.
	 /// </summary>
	 public override void CheckValidityInTool()
	{
		Dictionary <ArenaGrade2ID, ArenaGrade2Data> newDatas = new Dictionary <ArenaGrade2ID, ArenaGrade2Data> ();
		foreach (ArenaGrade2Data tempData in ArrayDatas)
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
	 /// Rebuilds the index from scratch. For a repeated ID, the earlier array entry is kept and the
	 /// later one is logged and skipped, so the dictionary may hold fewer entries than ArrayDatas.
	 /// </summary>
	 public override void CreateData()
	{
		Datas = new Dictionary <ArenaGrade2ID, ArenaGrade2Data> ();

		foreach (ArenaGrade2Data data in ArrayDatas)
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
	/// Null means either that the ID never appeared or that CreateData dropped it as a duplicate.
	/// </summary>
	public ArenaGrade2Data GetData (ArenaGrade2ID id)
	{
		ArenaGrade2Data data;
		if (Datas.TryGetValue(id, out data))
			return data;
		return null;
	}

}

[System.Serializable]
public class ArenaGrade2Data {

	/// <summary>
	/// Serialized by Unity through SerializeField on the wrapper. XmlSerializer uses the public ID
	/// property instead, so XML values reach the wrapper through SetValue.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureArenaGrade2ID m_secureID = new SecureArenaGrade2ID();
	[XmlElement("Symbol")]
	public ArenaGrade2ID ID { 
		get{ return (ArenaGrade2ID)m_secureID.GetValue();}
		set{ m_secureID.SetValue((int)value);}
	}

	/// <summary>
	/// A plain string with no wrapper, stored exactly as read from the GradeIcon element.
	/// </summary>
	[XmlElement ("GradeIcon")]
	public string GradeIcon;

	/// <summary>
	/// Stores a StringID rather than text. The getter casts the stored value back to that enum.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureStringID m_secureGradeName = new SecureStringID();
	[XmlElement("GradeName")]
	public StringID GradeName { 
		get{ return (StringID)m_secureGradeName.GetValue();}
		set{ m_secureGradeName.SetValue((int)value);}
	}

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
	/// Ten fixed reward character slots, RewardChr01 to RewardChr10, follow. Each has its own
	/// SecureChrID wrapper and its own XML element, so a grade with fewer rewards simply leaves
	/// some elements out and those slots keep whatever value the new wrapper holds.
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
	/// The last of the ten slots. Adding an eleventh means adding another wrapper field, property
	/// and XML element by hand.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureChrID m_secureRewardChr10 = new SecureChrID();
	[XmlElement("RewardChr10")]
	public ChrID RewardChr10 { 
		get{ return (ChrID)m_secureRewardChr10.GetValue();}
		set{ m_secureRewardChr10.SetValue((int)value);}
	}
}
