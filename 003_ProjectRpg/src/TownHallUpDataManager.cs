/*
 * Holds the town hall upgrade table, keyed by TownHallLevelID. Deserialization fills ArrayDatas,
 * then CreateData builds Datas, keeping the first entry for each ID, and GetData returns null for
 * unknown levels. Each TownHallUpData carries gold figures, a level condition and three building
 * conditions, each a BuildingID paired with an int value. Every value sits in a private Secure
 * wrapper and is reached through a property whose XML element name comes from its attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
//------------------------------------------------------------------
//(주의) xml 컨버팅시 자동으로 만들어지는 코드입니다.수정하지 마세요.
//------------------------------------------------------------------
[System.SerializableAttribute()]
[XmlRootAttribute("TownHallUpDatas")]
public class TownHallUpDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<TownHallLevelID, TownHallUpData> Datas;
    [XmlElement("TownHallUpData")]
    public TownHallUpData[] ArrayDatas;
    public TownHallUpDatas() { }
    /// <summary>
    /// Runs the same duplicate walk as CreateData on a throwaway dictionary. The tool reports
    /// repeats without touching the runtime lookup.
    /// </summary>
    public override void CheckValidityInTool()
    {
    Dictionary<TownHallLevelID, TownHallUpData> datasArray = new Dictionary<TownHallLevelID, TownHallUpData>();
    foreach (TownHallUpData data in ArrayDatas)
    {
    if (datasArray.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    datasArray.Add(data.ID,data);
    }
    }
    public override void CreateData()
    {
    // Datas is replaced, not cleared, so references to an earlier dictionary keep the old
    // contents.
    Datas = new Dictionary<TownHallLevelID, TownHallUpData>();
    foreach (TownHallUpData data in ArrayDatas)
    {
    if (Datas.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    Datas.Add(data.ID,data);
    }
    }
    /// <summary>
    /// A missing level yields null, so reading fields from the result without a check throws.
    /// </summary>
    public TownHallUpData GetData(TownHallLevelID id)
    {
    TownHallUpData result;
    return Datas.TryGetValue(id, out result) == true ? result : null;
    }
}
[System.SerializableAttribute()]
public class TownHallUpData
{
    [XmlIgnore]
    [SerializeField]
    private SecureTownHallLevelID m_secureID = new SecureTownHallLevelID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureGoldStorageMax = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureGoldCollection = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureConditionLevel = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// The three conditions are stored as pairs: Condition01 with Condition01value, and so on.
    /// Nothing here checks that a value has its building set.
    /// </summary>
    [XmlIgnore]
    [SerializeField]
    private SecureBuildingID m_secureCondition01 = new SecureBuildingID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureCondition01value = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureBuildingID m_secureCondition02 = new SecureBuildingID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureCondition02value = new SecureInteger(SecureID.GameData);
    [XmlIgnore]
    [SerializeField]
    private SecureBuildingID m_secureCondition03 = new SecureBuildingID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureCondition03value = new SecureInteger(SecureID.GameData);
    public TownHallUpData() { }
    [XmlElementAttribute("Symbol")]
    public TownHallLevelID ID
    {
     get { return (TownHallLevelID) m_secureID.GetValue(); }
     set { m_secureID.SetValue((int) value); }
    }
    /// <summary>
    /// GoldStorageMax and GoldCollection are plain ints read from XML with no range check here. A
    /// negative value passes through unchanged.
    /// </summary>
    [XmlElementAttribute("GoldStorageMax")]
    public int GoldStorageMax
    {
     get { return m_secureGoldStorageMax.GetValue(); }
     set { m_secureGoldStorageMax.SetValue(value); }
    }
    [XmlElementAttribute("GoldCollection")]
    public int GoldCollection
    {
     get { return m_secureGoldCollection.GetValue(); }
     set { m_secureGoldCollection.SetValue(value); }
    }
    [XmlElementAttribute("ConditionLevel")]
    public int ConditionLevel
    {
     get { return m_secureConditionLevel.GetValue(); }
     set { m_secureConditionLevel.SetValue(value); }
    }
    [XmlElementAttribute("Condition01")]
    public BuildingID Condition01
    {
     get { return (BuildingID) m_secureCondition01.GetValue(); }
     set { m_secureCondition01.SetValue((int) value); }
    }
    /// <summary>
    /// The XML element is Condition01Value with a capital V, while the property name ends in
    /// lowercase. XmlSerializer matches element names case-sensitively, so the data must use the
    /// attribute's spelling; the same holds for the other two condition values.
    /// </summary>
    [XmlElementAttribute("Condition01Value")]
    public int Condition01value
    {
     get { return m_secureCondition01value.GetValue(); }
     set { m_secureCondition01value.SetValue(value); }
    }
    [XmlElementAttribute("Condition02")]
    public BuildingID Condition02
    {
     get { return (BuildingID) m_secureCondition02.GetValue(); }
     set { m_secureCondition02.SetValue((int) value); }
    }
    [XmlElementAttribute("Condition02Value")]
    public int Condition02value
    {
     get { return m_secureCondition02value.GetValue(); }
     set { m_secureCondition02value.SetValue(value); }
    }
    [XmlElementAttribute("Condition03")]
    public BuildingID Condition03
    {
     get { return (BuildingID) m_secureCondition03.GetValue(); }
     set { m_secureCondition03.SetValue((int) value); }
    }
    [XmlElementAttribute("Condition03Value")]
    public int Condition03value
    {
     get { return m_secureCondition03value.GetValue(); }
     set { m_secureCondition03value.SetValue(value); }
    }
}
