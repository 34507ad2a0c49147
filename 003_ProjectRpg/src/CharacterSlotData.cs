/*
 * Holds one slot-table row keyed by CharacterSlotID, with three SecureInteger-backed values,
 * SlotNum, ExtendGoldCost and ExtendCashCost, exposed as pass-through properties for
 * XmlSerializer.
 */
using UnityEngine;

[System.Serializable]
public class CharacterSlotData
{
	[System.Xml.Serialization.XmlElement("Symbol")]
	public CharacterSlotID ID
	{
		get { return (CharacterSlotID)m_secureID.GetValue(); }
		set { m_secureID.SetValue((int)value); }
	}
	[System.Xml.Serialization.XmlIgnore]
	[SerializeField]
	private SecureCharacterSlotID m_secureID = new SecureCharacterSlotID();
	
	[System.Xml.Serialization.XmlElement("SlotNum")]
	public int SlotNum
	{
		get { return m_secureSlotNum.GetValue(); }
		set { m_secureSlotNum.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureSlotNum = new SecureInteger(SecureID.GameData);
	
	/// <summary>
	/// The gold and cash costs are independent values; nothing here checks that either is positive
	/// or that SlotNum grows from row to row.
	/// </summary>
	[System.Xml.Serialization.XmlElement("ExtendGoldCost")]
	public int ExtendGoldCost
	{
		get { return m_secureExtendGoldCost.GetValue(); }
		set { m_secureExtendGoldCost.SetValue(value); }
	}
	[System.Xml.Serialization.XmlIgnore]	
	[SerializeField]
	private SecureInteger m_secureExtendGoldCost = new SecureInteger(SecureID.GameData);
	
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
