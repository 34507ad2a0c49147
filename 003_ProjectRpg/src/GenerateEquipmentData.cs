/*
 * Loads the equipment-generation table, where each GenerateEquipmentData row carries an ID, three
 * integer ranks and six equipment IDs. XML deserialization fills ArrayDatas, CreateData turns it
 * into the Datas index keyed by ID, and GetData reads only that index, so lookups come after
 * CreateData. CheckValidityInTool makes the same duplicate-ID pass but throws its dictionary away,
 * serving only to log errors. Every value lives in a wrapper field and is reached through a
 * property that casts through int.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[System.Xml.Serialization.XmlRootAttribute("GenerateEquipmentDatas")]
public class GenerateEquipmentDatas : GameDataBase
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    public Dictionary<GenerateEquipmentID, GenerateEquipmentData> Datas;

    [System.Xml.Serialization.XmlElementAttribute("GenerateEquipmentData")]
    public GenerateEquipmentData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        // Reports every duplicate after the first occurrence, one log per extra row, and keeps
        // going. For IDs [X, X, X] it logs twice.
        Dictionary<GenerateEquipmentID, GenerateEquipmentData> hashSet = new Dictionary<GenerateEquipmentID, GenerateEquipmentData>();
        for (int i = 0; i < ArrayDatas.Length; ++i)
        {
            if (hashSet.ContainsKey(ArrayDatas[i].ID))
            {
                UnityEngine.Debug.LogError(" is duplicated : " + ArrayDatas[i].ID);
            }
            else
            {
                hashSet.Add(ArrayDatas[i].ID, ArrayDatas[i]);
            }
        }
    }

    public override void CreateData()
    {
        // Later rows with an ID already present are skipped, so the first row in file order wins;
        // any rows that were in Datas before this call are gone.
        Datas = new Dictionary<GenerateEquipmentID, GenerateEquipmentData>();
        for (int i = 0; i < ArrayDatas.Length; ++i)
        {
            if (Datas.ContainsKey(ArrayDatas[i].ID))
            {
                UnityEngine.Debug.LogError(" is duplicated : " + ArrayDatas[i].ID);
            }
            else
            {
                Datas.Add(ArrayDatas[i].ID, ArrayDatas[i]);
            }
        }
    }

    public GenerateEquipmentData GetData(GenerateEquipmentID id)
    {
        GenerateEquipmentData data;
        // TryGetValue keeps a missing ID from throwing; callers get null and must check it.
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[Serializable]
public class GenerateEquipmentData
{
    /// <summary>
    /// Every private field is XmlIgnore and SerializeField. Unity stores the wrappers, while
    /// XmlSerializer goes through the public properties below, whose setters write into these same
    /// fields.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureGenerateEquipmentID m_secureID = new SecureGenerateEquipmentID();
    
    /// <summary>
    /// RankA, RankB and RankC are separate integer wrappers built with SecureID.GameData; nothing
    /// here checks their range or their relation to each other.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureRankA = new SecureInteger(SecureID.GameData);
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureRankB = new SecureInteger(SecureID.GameData);
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureInteger m_secureRankC = new SecureInteger(SecureID.GameData);
    
    /// <summary>
    /// The six equipment slots each get their own wrapper instance, one per XML element
    /// EquipmentID01 to EquipmentID06.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureEquipmentID m_secureEquipmentId01 = new SecureEquipmentID();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureEquipmentID m_secureEquipmentId02 = new SecureEquipmentID();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureEquipmentID m_secureEquipmentId03 = new SecureEquipmentID();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureEquipmentID m_secureEquipmentId04 = new SecureEquipmentID();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureEquipmentID m_secureEquipmentId05 = new SecureEquipmentID();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureEquipmentID m_secureEquipmentId06 = new SecureEquipmentID();


    /// <summary>
    /// The serializer sees this as the Symbol element; the getter rebuilds the enum from the
    /// wrapper's value on every read.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("Symbol")]
    public GenerateEquipmentID ID{ get{ return (GenerateEquipmentID)m_secureID.GetValue();} set{ m_secureID.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("RankA")]
    public int RankA{ get{ return m_secureRankA.GetValue();} set{ m_secureRankA.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("RankB")]
    public int RankB{ get{ return m_secureRankB.GetValue();} set{ m_secureRankB.SetValue(value);} }
    [System.Xml.Serialization.XmlElementAttribute("RankC")]
    public int RankC{ get{ return m_secureRankC.GetValue();} set{ m_secureRankC.SetValue(value);} }
    /// <summary>
    /// An EquipmentIDnn element absent from the XML leaves its setter uncalled, so the property
    /// returns whatever the freshly constructed wrapper holds.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("EquipmentID01")]
    public EquipmentID EquipmentId01{ get{ return (EquipmentID)m_secureEquipmentId01.GetValue();} set{ m_secureEquipmentId01.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("EquipmentID02")]
    public EquipmentID EquipmentId02{ get{ return (EquipmentID)m_secureEquipmentId02.GetValue();} set{ m_secureEquipmentId02.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("EquipmentID03")]
    public EquipmentID EquipmentId03{ get{ return (EquipmentID)m_secureEquipmentId03.GetValue();} set{ m_secureEquipmentId03.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("EquipmentID04")]
    public EquipmentID EquipmentId04{ get{ return (EquipmentID)m_secureEquipmentId04.GetValue();} set{ m_secureEquipmentId04.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("EquipmentID05")]
    public EquipmentID EquipmentId05{ get{ return (EquipmentID)m_secureEquipmentId05.GetValue();} set{ m_secureEquipmentId05.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("EquipmentID06")]
    public EquipmentID EquipmentId06{ get{ return (EquipmentID)m_secureEquipmentId06.GetValue();} set{ m_secureEquipmentId06.SetValue((int)value);} }
}
