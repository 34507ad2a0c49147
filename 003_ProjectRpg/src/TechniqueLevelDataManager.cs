/*
 * Provides the per-level table for techniques, keyed by TechniqueLevelID. Once XML deserialization
 * fills ArrayDatas, CreateData copies the entries into Datas, skipping and logging any repeated
 * ID, and GetData serves lookups from that map. Each TechniqueLevelData links back to a
 * TechniqueID. It carries its level number, a cost item type, a cost amount and an applied value,
 * all held in Secure wrappers.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
//------------------------------------------------------------------
//(주의) xml 컨버팅시 자동으로 만들어지는 코드입니다.수정하지 마세요.
//------------------------------------------------------------------
[System.SerializableAttribute()]
[XmlRootAttribute("TechniqueLevelDatas")]
public class TechniqueLevelDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<TechniqueLevelID, TechniqueLevelData> Datas;
    [XmlElement("TechniqueLevelData")]
    public TechniqueLevelData[] ArrayDatas;
    public TechniqueLevelDatas() { }
    /// <summary>
    /// Walks ArrayDatas exactly as CreateData does but keeps the result local. It reports
    /// duplicates without preparing Datas for GetData.
    /// </summary>
    public override void CheckValidityInTool()
    {
    Dictionary<TechniqueLevelID, TechniqueLevelData> datasArray = new Dictionary<TechniqueLevelID, TechniqueLevelData>();
    foreach (TechniqueLevelData data in ArrayDatas)
    {
    if (datasArray.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    datasArray.Add(data.ID,data);
    }
    }
    public override void CreateData()
    {
    Datas = new Dictionary<TechniqueLevelID, TechniqueLevelData>();
    foreach (TechniqueLevelData data in ArrayDatas)
    {
    // ContainsKey is checked first because Dictionary.Add throws on an existing key. This turns a
    // duplicate into a logged skip instead of aborting the load.
    if (Datas.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    Datas.Add(data.ID,data);
    }
    }
    public TechniqueLevelData GetData(TechniqueLevelID id)
    {
    TechniqueLevelData result;
    // Lookup is only by the row's own ID. No index on Technique or TechniqueLevel is built here,
    // so finding the row for a given technique and level needs a scan of the entries.
    return Datas.TryGetValue(id, out result) == true ? result : null;
    }
}
[System.SerializableAttribute()]
public class TechniqueLevelData
{
    [XmlIgnore]
    [SerializeField]
    private SecureTechniqueLevelID m_secureID = new SecureTechniqueLevelID();
    [XmlIgnore]
    [SerializeField]
    private SecureTechniqueID m_secureTechnique = new SecureTechniqueID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureTechniqueLevel = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureItemType m_secureLevelUpCostType = new SecureItemType();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureLevelToBecomeCost = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureInLevelApplyTechniqueValue = new SecureInteger(SecureID.GameData);
    public TechniqueLevelData() { }
    [XmlElementAttribute("Symbol")]
    public TechniqueLevelID ID
    {
     get { return (TechniqueLevelID) m_secureID.GetValue(); }
     set { m_secureID.SetValue((int) value); }
    }
    [XmlElementAttribute("Technique")]
    public TechniqueID Technique
    {
     get { return (TechniqueID) m_secureTechnique.GetValue(); }
     set { m_secureTechnique.SetValue((int) value); }
    }
    [XmlElementAttribute("TechniqueLevel")]
    public int TechniqueLevel
    {
     get { return m_secureTechniqueLevel.GetValue(); }
     set { m_secureTechniqueLevel.SetValue(value); }
    }
    [XmlElementAttribute("LevelUpCostType")]
    public ItemType LevelUpCostType
    {
     get { return (ItemType) m_secureLevelUpCostType.GetValue(); }
     set { m_secureLevelUpCostType.SetValue((int) value); }
    }
    [XmlElementAttribute("LevelToBecomeCost")]
    public int LevelToBecomeCost
    {
     get { return m_secureLevelToBecomeCost.GetValue(); }
     set { m_secureLevelToBecomeCost.SetValue(value); }
    }
    [XmlElementAttribute("InLevelApplyTechniqueValue")]
    public int InLevelApplyTechniqueValue
    {
     get { return m_secureInLevelApplyTechniqueValue.GetValue(); }
     set { m_secureInLevelApplyTechniqueValue.SetValue(value); }
    }
}
