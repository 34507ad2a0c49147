/*
 * Holds one rank's settings keyed by CharacterRankID: MaxLevel and SellingPrice as SecureInteger
 * values and two float rates as SecureFloat values, each behind a pass-through property that
 * XmlSerializer reads and writes.
 */
using UnityEngine;

[System.Serializable]
public class CharacterRankData
{
	[System.Xml.Serialization.XmlElement("Symbol")]
	public CharacterRankID ID
	{
		get { return (CharacterRankID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureCharacterRankID m_secureID = new SecureCharacterRankID();
	
	[System.Xml.Serialization.XmlElement("MaxLevel")]
	public int MaxLevel
	{
		get { return m_secureMaxLevel.GetValue(); }
		set { m_secureMaxLevel.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureMaxLevel = new SecureInteger(SecureID.GameData);
	
	/// <summary>
	/// The XML element names here use underscores (Learn_Big_Probability, Learn_Big_LearnRate)
	/// while the property names do not, so the data file must use the attribute's spelling.
	/// </summary>
	[System.Xml.Serialization.XmlElement("Learn_Big_Probability")]
	public float LearnBigProbability
	{
		get { return m_secureLearnBigProbability.GetValue(); }
		set { m_secureLearnBigProbability.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureFloat m_secureLearnBigProbability = new SecureFloat(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("Learn_Big_LearnRate")]
	public float LearnBigLearnRate
	{
		get { return m_secureLearnBigLearnRate.GetValue(); }
		set { m_secureLearnBigLearnRate.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureFloat m_secureLearnBigLearnRate = new SecureFloat(SecureID.GameData);
	
	/// <summary>
	/// No range check applies to any value here; a zero or negative MaxLevel or SellingPrice loads
	/// as written.
	/// </summary>
	[System.Xml.Serialization.XmlElement("SellingPrice")]
	public int SellingPrice
	{
		get { return m_secureSellingPrice.GetValue(); }
		set { m_secureSellingPrice.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureSellingPrice = new SecureInteger(SecureID.GameData);
}
