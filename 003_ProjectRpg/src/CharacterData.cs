/*
 * Defines one character's XML-loaded master record, where each public property is a thin
 * pass-through to a private Secure* holder, so the value itself lives only inside that holder.
 * XmlSerializer reads and writes the public properties under the element names given in their
 * attributes. The holders are hidden from XML but marked for Unity's own serialization. Enum-typed
 * values are stored as int and cast back on every get. Plain int, bool and float values go through
 * SecureInteger, SecureBool and SecureFloat, each built with SecureID.GameData.
 */
using UnityEngine;

[System.Serializable]
public class CharacterData
{
	/// <summary>
	/// OriginChr is a plain public field with no secure holder and is excluded from XML, so it is
	/// never filled from the data file; anything that needs it must set it after loading.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
	public ChrID OriginChr;

	/// <summary>
	/// The character's own ID is written to XML as the element Symbol, not ID, which is the same
	/// element name that keys the other record types in these files.
	/// </summary>
	[System.Xml.Serialization.XmlElement("Symbol")]
	public ChrID ID
	{
		get { return (ChrID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureID = new SecureChrID();
	
	[System.Xml.Serialization.XmlElement("Name")]
	public StringID Name
	{
		// Name is a StringID enum, not text; the setter stores (int)value and the getter casts
		// back, so the value round-trips unchanged, including a numeric value that is not a named
		// member.
		get { return (StringID)m_secureName.GetValue(); }
		set { m_secureName.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureName = new SecureStringID();
	
	/// <summary>
	/// Three independent flags follow; nothing here links GachaObtainable, IsCollectible and
	/// IsPlayable, so any combination can be loaded.
	/// </summary>
	[System.Xml.Serialization.XmlElement("GachaObtainable")]
	public bool GachaObtainable
	{
		get { return m_secureGachaObtainable.GetValue(); }
		set { m_secureGachaObtainable.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]	
	private SecureBool m_secureGachaObtainable = new SecureBool(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("IsCollectible")]
	public bool IsCollectible
	{
		get { return m_secureIsCollectible.GetValue(); }
		set { m_secureIsCollectible.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]	
	private SecureBool m_secureIsCollectible = new SecureBool(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("IsPlayable")]
	public bool IsPlayable
	{
		get { return m_secureIsPlayable.GetValue(); }
		set { m_secureIsPlayable.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]	
	private SecureBool m_secureIsPlayable = new SecureBool(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("ModelDataID")]
	public ModelDataID ModelDataID
	{
		get { return (ModelDataID)m_secureModelDataID.GetValue(); }
		set { m_secureModelDataID.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureModelDataID m_secureModelDataID = new SecureModelDataID();
	
	[System.Xml.Serialization.XmlElement("AttrType")]
	public AttrType AttrType
	{
		get { return (AttrType)m_secureAttrType.GetValue(); }
		set { m_secureAttrType.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureAttrType m_secureAttrType = new SecureAttrType();
	
	[System.Xml.Serialization.XmlElement("BirthRank")]
	public int BirthRank
	{
		get { return m_secureBirthRank.GetValue(); }
		set { m_secureBirthRank.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]	
	private SecureInteger m_secureBirthRank = new SecureInteger(SecureID.GameData);
	
	/// <summary>
	/// Hp, Atk, Def and AtkSpd, and the HpM, AtkM and DefM that follow, are plain ints with no
	/// range check here; zero or negative values are stored as given.
	/// </summary>
	[System.Xml.Serialization.XmlElement("Hp")]
	public int Hp
	{
		get { return m_secureHp.GetValue(); }
		set { m_secureHp.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureHp = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("Atk")]
	public int Atk
	{
		get { return m_secureAtk.GetValue(); }
		set { m_secureAtk.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureAtk = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("Def")]
	public int Def
	{
		get { return m_secureDef.GetValue(); }
		set { m_secureDef.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureDef = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("AtkSpd")]
	public int AtkSpd
	{
		get { return m_secureAtkSpd.GetValue(); }
		set { m_secureAtkSpd.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureAtkSpd = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("HpM")]
	public int HpM
	{
		get { return m_secureHpM.GetValue(); }
		set { m_secureHpM.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureHpM = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("AtkM")]
	public int AtkM
	{
		get { return m_secureAtkM.GetValue(); }
		set { m_secureAtkM.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureAtkM = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("DefM")]
	public int DefM
	{
		get { return m_secureDefM.GetValue(); }
		set { m_secureDefM.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureDefM = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("CriticalProbability")]
	public int CriticalProbability
	{
		get { return m_secureCriticalProbability.GetValue(); }
		set { m_secureCriticalProbability.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureCriticalProbability = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("CriticalDamage")]
	public int CriticalDamage
	{
		get { return m_secureCriticalDamage.GetValue(); }
		set { m_secureCriticalDamage.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureCriticalDamage = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("Resistance")]
	public int Resistance
	{
		get { return m_secureResistance.GetValue(); }
		set { m_secureResistance.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureResistance = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("Accuracy")]
	public int Accuracy
	{
		get { return m_secureAccuracy.GetValue(); }
		set { m_secureAccuracy.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureAccuracy = new SecureInteger(SecureID.GameData);
	
	/// <summary>
	/// AwakenChr refers to another ChrID using the same holder type as ID, and AwakenMaterial to an
	/// AwakenID; this class does not check that either target exists.
	/// </summary>
	[System.Xml.Serialization.XmlElement("AwakenChr")]
	public ChrID AwakenChr
	{
		get { return (ChrID)m_secureAwakenChr.GetValue(); }
		set { m_secureAwakenChr.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureAwakenChr = new SecureChrID();
	
	[System.Xml.Serialization.XmlElement("AwakenMaterial")]
	public AwakenID AwakenMaterial
	{
		get { return (AwakenID)m_secureAwakenMaterial.GetValue(); }
		set { m_secureAwakenMaterial.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureAwakenID m_secureAwakenMaterial = new SecureAwakenID();
	
	[System.Xml.Serialization.XmlElement("Scale")]
	public float Scale
	{
		get { return m_secureScale.GetValue(); }
		set { m_secureScale.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureFloat m_secureScale = new SecureFloat(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("MaterialCharacterEffectType")]
	public MaterialCharacterEffectType MaterialCharacterEffectType
	{
		get { return (MaterialCharacterEffectType)m_secureMaterialCharacterEffectType.GetValue(); }
		set { m_secureMaterialCharacterEffectType.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureMaterialCharacterEffectType m_secureMaterialCharacterEffectType = new SecureMaterialCharacterEffectType();
	
	[System.Xml.Serialization.XmlElement("MaterialCharacterEffectValue")]
	public int MaterialCharacterEffectValue
	{
		get { return m_secureMaterialCharacterEffectValue.GetValue(); }
		set { m_secureMaterialCharacterEffectValue.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureMaterialCharacterEffectValue = new SecureInteger(SecureID.GameData);
	
	/// <summary>
	/// GiveLevel is the last stored value; a new value needs both an XmlElement-named property and
	/// an XmlIgnore/SerializeField holder with an initializer, in the same pattern.
	/// </summary>
	[System.Xml.Serialization.XmlElement("GiveLevel")]
	public int GiveLevel
	{
		get { return m_secureGiveLevel.GetValue(); }
		set { m_secureGiveLevel.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureGiveLevel = new SecureInteger(SecureID.GameData);
}
