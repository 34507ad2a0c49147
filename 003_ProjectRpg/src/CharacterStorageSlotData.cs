/*
 * Holds one storage-slot row keyed by CharacterStorageSlotID, with the same three
 * SecureInteger-backed values as CharacterSlotData (SlotNum, ExtendGoldCost and ExtendCashCost)
 * under the same XML element names.
 */
using UnityEngine;

[System.Serializable]
public class CharacterStorageSlotData
{
	/// <summary>
	/// Uses its own ID type, CharacterStorageSlotID, so these rows form a table separate from
	/// CharacterSlotData even where element names match.
	/// </summary>
	[System.Xml.Serialization.XmlElement("Symbol")]
	public CharacterStorageSlotID ID
	{
		get { return (CharacterStorageSlotID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureCharacterStorageSlotID m_secureID = new SecureCharacterStorageSlotID();
	
	[System.Xml.Serialization.XmlElement("SlotNum")]
	public int SlotNum
	{
		get { return m_secureSlotNum.GetValue(); }
		set { m_secureSlotNum.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureSlotNum = new SecureInteger(SecureID.GameData);
	
	[System.Xml.Serialization.XmlElement("ExtendGoldCost")]
	public int ExtendGoldCost
	{
		get { return m_secureExtendGoldCost.GetValue(); }
		set { m_secureExtendGoldCost.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureExtendGoldCost = new SecureInteger(SecureID.GameData);
	
	/// <summary>
	/// Like the other costs, ExtendCashCost is stored as given with no range check.
	/// </summary>
	[System.Xml.Serialization.XmlElement("ExtendCashCost")]
	public int ExtendCashCost
	{
		get { return m_secureExtendCashCost.GetValue(); }
		set { m_secureExtendCashCost.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureExtendCashCost = new SecureInteger(SecureID.GameData);
}
