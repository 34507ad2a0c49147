/*
 * Holds one level-table row keyed by CharacterLevelID: twelve integers in two parallel sets,
 * NeedExpRank01 to 06 and LearnExpRank01 to 06, each kept in its own SecureInteger behind a
 * pass-through property. XmlSerializer maps each property to an element of the same name and maps
 * the ID to Symbol. The holders are skipped by XML and kept for Unity serialization.
 * CharacterLevelDatas turns an array of these rows into a lookup by ID.
 */
using UnityEngine;

[System.Serializable]
public class CharacterLevelData
{
	/// <summary>
	/// The ID is cast to int on set and back to CharacterLevelID on get; CharacterLevelDatas uses
	/// it as the dictionary key, so two rows with the same Symbol collide there.
	/// </summary>
	[System.Xml.Serialization.XmlElement("Symbol")]
	public CharacterLevelID ID
	{
		get { return (CharacterLevelID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureCharacterLevelID m_secureID = new SecureCharacterLevelID();
	
	/// <summary>
	/// The rank number is part of the property and element name rather than an index, so reading
	/// the value for a rank held in a variable needs a mapping outside this class. Adding a seventh
	/// rank means a new property, holder and XML element.
	/// </summary>
	[System.Xml.Serialization.XmlElement("NeedExpRank01")]
	public int NeedExpRank01
	{
		get { return m_secureNeedExpRank01.GetValue(); }
		set { m_secureNeedExpRank01.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureNeedExpRank01 = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("NeedExpRank02")]
	public int NeedExpRank02
	{
		get { return m_secureNeedExpRank02.GetValue(); }
		set { m_secureNeedExpRank02.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureNeedExpRank02 = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("NeedExpRank03")]
	public int NeedExpRank03
	{
		get { return m_secureNeedExpRank03.GetValue(); }
		set { m_secureNeedExpRank03.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureNeedExpRank03 = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("NeedExpRank04")]
	public int NeedExpRank04
	{
		get { return m_secureNeedExpRank04.GetValue(); }
		set { m_secureNeedExpRank04.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureNeedExpRank04 = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("NeedExpRank05")]
	public int NeedExpRank05
	{
		get { return m_secureNeedExpRank05.GetValue(); }
		set { m_secureNeedExpRank05.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureNeedExpRank05 = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("NeedExpRank06")]
	public int NeedExpRank06
	{
		get { return m_secureNeedExpRank06.GetValue(); }
		set { m_secureNeedExpRank06.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureNeedExpRank06 = new SecureInteger(SecureID.GameData);
	
	/// <summary>
	/// The LearnExpRank set mirrors NeedExpRank one for one, 01 to 06; this class does not check
	/// that the two sets agree.
	/// </summary>
	[System.Xml.Serialization.XmlElement("LearnExpRank01")]
	public int LearnExpRank01
	{
		get { return m_secureLearnExpRank01.GetValue(); }
		set { m_secureLearnExpRank01.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureLearnExpRank01 = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("LearnExpRank02")]
	public int LearnExpRank02
	{
		get { return m_secureLearnExpRank02.GetValue(); }
		set { m_secureLearnExpRank02.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureLearnExpRank02 = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("LearnExpRank03")]
	public int LearnExpRank03
	{
		get { return m_secureLearnExpRank03.GetValue(); }
		set { m_secureLearnExpRank03.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureLearnExpRank03 = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("LearnExpRank04")]
	public int LearnExpRank04
	{
		get { return m_secureLearnExpRank04.GetValue(); }
		set { m_secureLearnExpRank04.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureLearnExpRank04 = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("LearnExpRank05")]
	public int LearnExpRank05
	{
		get { return m_secureLearnExpRank05.GetValue(); }
		set { m_secureLearnExpRank05.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureLearnExpRank05 = new SecureInteger(SecureID.GameData);
	
	/// <summary>
	/// Last of the twelve values; none has a range check, so zero or negative entries load as
	/// written.
	/// </summary>
	[System.Xml.Serialization.XmlElement("LearnExpRank06")]
	public int LearnExpRank06
	{
		get { return m_secureLearnExpRank06.GetValue(); }
		set { m_secureLearnExpRank06.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureLearnExpRank06 = new SecureInteger(SecureID.GameData);
}
