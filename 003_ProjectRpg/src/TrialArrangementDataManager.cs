/*
 * Holds the trial arrangement table, keyed by TrialArrangementID, with the same flow as the other
 * tables: XmlSerializer fills ArrayDatas, CreateData indexes it into Datas, and GetData reads from
 * Datas. Each TrialArrangementData names a trial level and ten floors. Each floor is a WorldID in
 * its own Secure wrapper, with its own property and XML element, TrialFloor1 through TrialFloor10.
 * TrialWorldIDList sits beside them but is not read from XML.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
//------------------------------------------------------------------
//(주의) xml 컨버팅시 자동으로 만들어지는 코드입니다.수정하지 마세요.
//------------------------------------------------------------------
[System.SerializableAttribute()]
[XmlRootAttribute("TrialArrangementDatas")]
public class TrialArrangementDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<TrialArrangementID, TrialArrangementData> Datas;
    [XmlElement("TrialArrangementData")]
    public TrialArrangementData[] ArrayDatas;
    public TrialArrangementDatas() { }
    /// <summary>
    /// Checks ArrayDatas for repeated IDs and logs each repeat. The local dictionary is discarded,
    /// so Datas stays as it was.
    /// </summary>
    public override void CheckValidityInTool()
    {
    Dictionary<TrialArrangementID, TrialArrangementData> datasArray = new Dictionary<TrialArrangementID, TrialArrangementData>();
    foreach (TrialArrangementData data in ArrayDatas)
    {
    if (datasArray.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    datasArray.Add(data.ID,data);
    }
    }
    public override void CreateData()
    {
    Datas = new Dictionary<TrialArrangementID, TrialArrangementData>();
    foreach (TrialArrangementData data in ArrayDatas)
    {
    // For IDs X, Y, X the map keeps the first X and Y. The second X is logged and dropped, so its
    // floors can never be reached through GetData.
    if (Datas.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    Datas.Add(data.ID,data);
    }
    }
    public TrialArrangementData GetData(TrialArrangementID id)
    {
    TrialArrangementData result;
    // TryGetValue avoids a KeyNotFoundException on a missing ID. If Datas is still null because
    // CreateData has not run, the call throws instead.
    return Datas.TryGetValue(id, out result) == true ? result : null;
    }
}
[System.SerializableAttribute()]
public class TrialArrangementData
{
    /// <summary>
    /// XmlIgnore and the lack of an initializer leave this list null after construction and
    /// deserialization. The ten floor properties are separate from it, so setting a floor does not
    /// change the list.
    /// </summary>
    [XmlIgnore]
    public List<WorldID> TrialWorldIDList;
    [XmlIgnore]
    [SerializeField]
    private SecureTrialArrangementID m_secureID = new SecureTrialArrangementID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureTrialLevel = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// The floors are ten fixed fields rather than an array. Adding an eleventh floor needs a new
    /// field, property and XML element, and code that walks the floors must name each one.
    /// </summary>
    [XmlIgnore]
    [SerializeField]
    private SecureWorldID m_secureTrialFloor1 = new SecureWorldID();
    [XmlIgnore]
    [SerializeField]
    private SecureWorldID m_secureTrialFloor2 = new SecureWorldID();
    [XmlIgnore]
    [SerializeField]
    private SecureWorldID m_secureTrialFloor3 = new SecureWorldID();
    [XmlIgnore]
    [SerializeField]
    private SecureWorldID m_secureTrialFloor4 = new SecureWorldID();
    [XmlIgnore]
    [SerializeField]
    private SecureWorldID m_secureTrialFloor5 = new SecureWorldID();
    [XmlIgnore]
    [SerializeField]
    private SecureWorldID m_secureTrialFloor6 = new SecureWorldID();
    [XmlIgnore]
    [SerializeField]
    private SecureWorldID m_secureTrialFloor7 = new SecureWorldID();
    [XmlIgnore]
    [SerializeField]
    private SecureWorldID m_secureTrialFloor8 = new SecureWorldID();
    [XmlIgnore]
    [SerializeField]
    private SecureWorldID m_secureTrialFloor9 = new SecureWorldID();
    [XmlIgnore]
    [SerializeField]
    private SecureWorldID m_secureTrialFloor10 = new SecureWorldID();
    public TrialArrangementData() { }
    [XmlElementAttribute("Symbol")]
    public TrialArrangementID ID
    {
     get { return (TrialArrangementID) m_secureID.GetValue(); }
     set { m_secureID.SetValue((int) value); }
    }
    [XmlElementAttribute("TrialLevel")]
    public int TrialLevel
    {
     get { return m_secureTrialLevel.GetValue(); }
     set { m_secureTrialLevel.SetValue(value); }
    }
    /// <summary>
    /// Each floor property casts the stored int back to WorldID. C# enum casts are unchecked, so an
    /// int with no matching enum member still converts without error.
    /// </summary>
    [XmlElementAttribute("TrialFloor1")]
    public WorldID TrialFloor1
    {
     get { return (WorldID) m_secureTrialFloor1.GetValue(); }
     set { m_secureTrialFloor1.SetValue((int) value); }
    }
    [XmlElementAttribute("TrialFloor2")]
    public WorldID TrialFloor2
    {
     get { return (WorldID) m_secureTrialFloor2.GetValue(); }
     set { m_secureTrialFloor2.SetValue((int) value); }
    }
    [XmlElementAttribute("TrialFloor3")]
    public WorldID TrialFloor3
    {
     get { return (WorldID) m_secureTrialFloor3.GetValue(); }
     set { m_secureTrialFloor3.SetValue((int) value); }
    }
    [XmlElementAttribute("TrialFloor4")]
    public WorldID TrialFloor4
    {
     get { return (WorldID) m_secureTrialFloor4.GetValue(); }
     set { m_secureTrialFloor4.SetValue((int) value); }
    }
    [XmlElementAttribute("TrialFloor5")]
    public WorldID TrialFloor5
    {
     get { return (WorldID) m_secureTrialFloor5.GetValue(); }
     set { m_secureTrialFloor5.SetValue((int) value); }
    }
    [XmlElementAttribute("TrialFloor6")]
    public WorldID TrialFloor6
    {
     get { return (WorldID) m_secureTrialFloor6.GetValue(); }
     set { m_secureTrialFloor6.SetValue((int) value); }
    }
    [XmlElementAttribute("TrialFloor7")]
    public WorldID TrialFloor7
    {
     get { return (WorldID) m_secureTrialFloor7.GetValue(); }
     set { m_secureTrialFloor7.SetValue((int) value); }
    }
    [XmlElementAttribute("TrialFloor8")]
    public WorldID TrialFloor8
    {
     get { return (WorldID) m_secureTrialFloor8.GetValue(); }
     set { m_secureTrialFloor8.SetValue((int) value); }
    }
    [XmlElementAttribute("TrialFloor9")]
    public WorldID TrialFloor9
    {
     get { return (WorldID) m_secureTrialFloor9.GetValue(); }
     set { m_secureTrialFloor9.SetValue((int) value); }
    }
    [XmlElementAttribute("TrialFloor10")]
    public WorldID TrialFloor10
    {
     get { return (WorldID) m_secureTrialFloor10.GetValue(); }
     set { m_secureTrialFloor10.SetValue((int) value); }
    }
}
