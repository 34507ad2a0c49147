/*
 * Holds one row of model resource data from XML: an ID read from the Symbol tag and three int
 * values, SkillAnimation1 to 3. As in ModelData, each value sits in a wrapper field marked
 * XmlIgnore, and the public properties pass it through GetValue and SetValue.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class ModelResourceData
{
	[XmlElement("Symbol")]
	public ModelResourceDataID ID
	{
		get
		{
			return (ModelResourceDataID)this.m_secureID.GetValue();
		}
		set
		{
			this.m_secureID.SetValue((int)value);
		}
	}

	/// <summary>
	/// These int properties need no cast. Any integer in the XML, including zero or a negative, is
	/// stored as is, with no range check.
	/// </summary>
	[XmlElement("SkillAnimation1")]
	public int SkillAnimation1
	{
		get
		{
			return this.m_secureSkillAnimation1.GetValue();
		}
		set
		{
			this.m_secureSkillAnimation1.SetValue(value);
		}
	}

	[XmlElement("SkillAnimation2")]
	public int SkillAnimation2
	{
		get
		{
			return this.m_secureSkillAnimation2.GetValue();
		}
		set
		{
			this.m_secureSkillAnimation2.SetValue(value);
		}
	}

	[XmlElement("SkillAnimation3")]
	public int SkillAnimation3
	{
		get
		{
			return this.m_secureSkillAnimation3.GetValue();
		}
		set
		{
			this.m_secureSkillAnimation3.SetValue(value);
		}
	}

	[XmlIgnore]
	[SerializeField]
	private SecureModelResourceDataID m_secureID = new SecureModelResourceDataID();

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureSkillAnimation1 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureSkillAnimation2 = new SecureInteger(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureSkillAnimation3 = new SecureInteger(SecureID.GameData);
}
