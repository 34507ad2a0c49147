/*
 * Holds the technique table. XmlSerializer fills ArrayDatas from TechniqueData elements, and
 * CreateData indexes them by TechniqueID into Datas for GetData. Each TechniqueData keeps an icon
 * string in plain form, and its ID, name, description, building and unlock level in Secure wrapper
 * fields behind properties mapped to XML elements. The wrappers hold enum values as int, so each
 * property casts on the way in and out.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
//------------------------------------------------------------------
//(주의) xml 컨버팅시 자동으로 만들어지는 코드입니다.수정하지 마세요.
//------------------------------------------------------------------
[System.SerializableAttribute()]
[XmlRootAttribute("TechniqueDatas")]
public class TechniqueDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<TechniqueID, TechniqueData> Datas;
    [XmlElement("TechniqueData")]
    public TechniqueData[] ArrayDatas;
    public TechniqueDatas() { }
    /// <summary>
    /// Reports duplicate IDs only. The dictionary it builds is local and dropped.
    /// </summary>
    public override void CheckValidityInTool()
    {
    Dictionary<TechniqueID, TechniqueData> datasArray = new Dictionary<TechniqueID, TechniqueData>();
    foreach (TechniqueData data in ArrayDatas)
    {
    if (datasArray.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    datasArray.Add(data.ID,data);
    }
    }
    public override void CreateData()
    {
    // Rebuilt from scratch on each call, so calling CreateData again after ArrayDatas changes
    // replaces the old lookup. A null ArrayDatas throws on the foreach.
    Datas = new Dictionary<TechniqueID, TechniqueData>();
    foreach (TechniqueData data in ArrayDatas)
    {
    if (Datas.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    Datas.Add(data.ID,data);
    }
    }
    public TechniqueData GetData(TechniqueID id)
    {
    TechniqueData result;
    return Datas.TryGetValue(id, out result) == true ? result : null;
    }
}
[System.SerializableAttribute()]
public class TechniqueData
{
    [XmlIgnore]
    [SerializeField]
    private SecureTechniqueID m_secureID = new SecureTechniqueID();
    /// <summary>
    /// Icon is the only plain public field in this class. XmlSerializer writes it directly, with no
    /// Secure wrapper.
    /// </summary>
    [XmlElementAttribute("Icon")]
    public string Icon;
    [XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureName = new SecureStringID();
    [XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureDesc = new SecureStringID();
    [XmlIgnore]
    [SerializeField]
    private SecureBuildingID m_secureUseBuilding = new SecureBuildingID();
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureOpenUseBuildingLevel = new SecureInteger(SecureID.GameData);
    public TechniqueData() { }
    [XmlElementAttribute("Symbol")]
    public TechniqueID ID
    {
     get { return (TechniqueID) m_secureID.GetValue(); }
     set { m_secureID.SetValue((int) value); }
    }
    [XmlElementAttribute("Name")]
    public StringID Name
    {
     get { return (StringID) m_secureName.GetValue(); }
     set { m_secureName.SetValue((int) value); }
    }
    [XmlElementAttribute("Desc")]
    public StringID Desc
    {
     get { return (StringID) m_secureDesc.GetValue(); }
     set { m_secureDesc.SetValue((int) value); }
    }
    [XmlElementAttribute("UseBuilding")]
    public BuildingID UseBuilding
    {
     get { return (BuildingID) m_secureUseBuilding.GetValue(); }
     set { m_secureUseBuilding.SetValue((int) value); }
    }
    /// <summary>
    /// Stored through SecureInteger with no cast, unlike the enum-typed properties above, which
    /// pass through int.
    /// </summary>
    [XmlElementAttribute("OpenUseBuildingLevel")]
    public int OpenUseBuildingLevel
    {
     get { return m_secureOpenUseBuildingLevel.GetValue(); }
     set { m_secureOpenUseBuildingLevel.SetValue(value); }
    }
}
