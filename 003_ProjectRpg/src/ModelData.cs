/*
 * Holds one model's row of game data read from XML: an ID, a link to a ModelResourceData entry, a
 * family, a character type, an element, five skill slots, an awaken flag and a hidden skill, plus
 * three plain strings. Each non-string value lives in a private wrapper field. XmlSerializer
 * ignores those fields, and Unity's serializer is pointed at them through SerializeField. The
 * public properties cast enums to int when storing and back when reading. XmlSerializer runs the
 * field initializers through the parameterless constructor before it calls any setter, so every
 * wrapper exists before a value reaches it.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class ModelData
{
	/// <summary>
	/// The XML tag is Symbol, not ID, so data files must use that name. The getter casts the stored
	/// int back to the enum, so an int with no named member comes back as a bare number.
	/// </summary>
	[XmlElement("Symbol")]
	public ModelDataID ID
	{
		get
		{
			return (ModelDataID)this.m_secureID.GetValue();
		}
		set
		{
			this.m_secureID.SetValue((int)value);
		}
	}

	/// <summary>
	/// Plain strings skip the wrappers and are serialized directly, so they stay null when their
	/// tag is missing.
	/// </summary>
	[XmlElement("ResourceName")]
	public string ResourceName;

	/// <summary>
	/// This key is the one ModelResourceDatas.GetData looks up. Nothing here checks that a matching
	/// entry exists, and that GetData returns null when none does.
	/// </summary>
	[XmlElement("ModelResourceDataID")]
	public ModelResourceDataID ModelResourceDataID
	{
		get
		{
			return (ModelResourceDataID)this.m_secureModelResourceDataID.GetValue();
		}
		set
		{
			this.m_secureModelResourceDataID.SetValue((int)value);
		}
	}

	[XmlElement("FamilyID")]
	public FamilyID FamilyID
	{
		get
		{
			return (FamilyID)this.m_secureFamilyID.GetValue();
		}
		set
		{
			this.m_secureFamilyID.SetValue((int)value);
		}
	}

	[XmlElement("CharacterType")]
	public CharacterType CharacterType
	{
		get
		{
			return (CharacterType)this.m_secureCharacterType.GetValue();
		}
		set
		{
			this.m_secureCharacterType.SetValue((int)value);
		}
	}

	[XmlElement("Elemental")]
	public ElementalType Elemental
	{
		get
		{
			return (ElementalType)this.m_secureElemental.GetValue();
		}
		set
		{
			this.m_secureElemental.SetValue((int)value);
		}
	}

	[XmlElement("Skill1")]
	public SkillID Skill1
	{
		get
		{
			return (SkillID)this.m_secureSkill1.GetValue();
		}
		set
		{
			this.m_secureSkill1.SetValue((int)value);
		}
	}

	[XmlElement("Skill2")]
	public SkillID Skill2
	{
		get
		{
			return (SkillID)this.m_secureSkill2.GetValue();
		}
		set
		{
			this.m_secureSkill2.SetValue((int)value);
		}
	}

	[XmlElement("Skill3")]
	public SkillID Skill3
	{
		get
		{
			return (SkillID)this.m_secureSkill3.GetValue();
		}
		set
		{
			this.m_secureSkill3.SetValue((int)value);
		}
	}

	[XmlElement("Skill4")]
	public SkillID Skill4
	{
		get
		{
			return (SkillID)this.m_secureSkill4.GetValue();
		}
		set
		{
			this.m_secureSkill4.SetValue((int)value);
		}
	}

	[XmlElement("Skill5")]
	public SkillID Skill5
	{
		get
		{
			return (SkillID)this.m_secureSkill5.GetValue();
		}
		set
		{
			this.m_secureSkill5.SetValue((int)value);
		}
	}

	[XmlElement("IsAwaken")]
	public bool IsAwaken
	{
		get
		{
			return this.m_secureIsAwaken.GetValue();
		}
		set
		{
			this.m_secureIsAwaken.SetValue(value);
		}
	}

	[XmlElement("HiddenSkill")]
	public SkillID HiddenSkill
	{
		get
		{
			return (SkillID)this.m_secureHiddenSkill.GetValue();
		}
		set
		{
			this.m_secureHiddenSkill.SetValue((int)value);
		}
	}

	[XmlElement("Icon")]
	public string Icon;

	[XmlElement("AutoTargetSfx")]
	public string AutoTargetSfx;

	[XmlIgnore]
	[SerializeField]
	private SecureModelDataID m_secureID = new SecureModelDataID();

	[XmlIgnore]
	[SerializeField]
	private SecureModelResourceDataID m_secureModelResourceDataID = new SecureModelResourceDataID();

	[XmlIgnore]
	[SerializeField]
	private SecureFamilyID m_secureFamilyID = new SecureFamilyID();

	[XmlIgnore]
	[SerializeField]
	private SecureCharacterType m_secureCharacterType = new SecureCharacterType();

	[XmlIgnore]
	[SerializeField]
	private SecureElementalType m_secureElemental = new SecureElementalType();

	[XmlIgnore]
	[SerializeField]
	private SecureSkillID m_secureSkill1 = new SecureSkillID();

	[XmlIgnore]
	[SerializeField]
	private SecureSkillID m_secureSkill2 = new SecureSkillID();

	[XmlIgnore]
	[SerializeField]
	private SecureSkillID m_secureSkill3 = new SecureSkillID();

	[XmlIgnore]
	[SerializeField]
	private SecureSkillID m_secureSkill4 = new SecureSkillID();

	[XmlIgnore]
	[SerializeField]
	private SecureSkillID m_secureSkill5 = new SecureSkillID();

	/// <summary>
	/// The enum wrappers above use parameterless constructors, but the bool wrapper is built with
	/// SecureID.GameData.
	/// </summary>
	[XmlIgnore]
	[SerializeField]
	private SecureBool m_secureIsAwaken = new SecureBool(SecureID.GameData);

	[XmlIgnore]
	[SerializeField]
	private SecureSkillID m_secureHiddenSkill = new SecureSkillID();
}
