/*
 * Loads the TakeHeroText table from XML and turns it into a lookup by group ID. XmlSerializer
 * fills ArrayDatas from repeated TakeHeroTextData elements, then CreateData must run to build
 * Datas, since GetData reads only Datas. Each entry keeps its ID and three text StringIDs in
 * private Secure wrapper fields. Properties expose those fields, casting the enums to int on the
 * way in and back on the way out.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
//------------------------------------------------------------------
//(주의) xml 컨버팅시 자동으로 만들어지는 코드입니다.수정하지 마세요.
//------------------------------------------------------------------
[System.SerializableAttribute()]
[XmlRootAttribute("TakeHeroTextDatas")]
public class TakeHeroTextDatas : GameDataBase
{
    /// <summary>
    /// Built by CreateData. XmlIgnore keeps it out of serialization, so it stays null until
    /// CreateData runs.
    /// </summary>
    [XmlIgnore]
    public Dictionary<TakeHeroTextGroupID, TakeHeroTextData> Datas;
    [XmlElement("TakeHeroTextData")]
    public TakeHeroTextData[] ArrayDatas;
    public TakeHeroTextDatas() { }
    /// <summary>
    /// Runs the same duplicate check as CreateData, but into a local dictionary that is then
    /// discarded. Its only effect is the logged errors, and Datas is untouched.
    /// </summary>
    public override void CheckValidityInTool()
    {
    Dictionary<TakeHeroTextGroupID, TakeHeroTextData> datasArray = new Dictionary<TakeHeroTextGroupID, TakeHeroTextData>();
    foreach (TakeHeroTextData data in ArrayDatas)
    {
    if (datasArray.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    datasArray.Add(data.ID,data);
    }
    }
    public override void CreateData()
    {
    Datas = new Dictionary<TakeHeroTextGroupID, TakeHeroTextData>();
    foreach (TakeHeroTextData data in ArrayDatas)
    {
    // Duplicates keep the first entry. For IDs A, B, A the map ends with the first A and B, and
    // one error is logged.
    if (Datas.ContainsKey(data.ID) == true) { Debug.LogError("" + " is duplicated : " + data.ID); continue; }
    Datas.Add(data.ID,data);
    }
    }
    /// <summary>
    /// Returns null for an ID missing from Datas instead of throwing. Calling it before CreateData
    /// throws, because Datas is still null.
    /// </summary>
    public TakeHeroTextData GetData(TakeHeroTextGroupID id)
    {
    TakeHeroTextData result;
    return Datas.TryGetValue(id, out result) == true ? result : null;
    }
}
[System.SerializableAttribute()]
public class TakeHeroTextData
{
    /// <summary>
    /// The private fields are both XmlIgnore'd and SerializeField'd. XML reaches them only through
    /// the public properties below, while Unity serializes the fields directly.
    /// </summary>
    [XmlIgnore]
    [SerializeField]
    private SecureTakeHeroTextGroupID m_secureID = new SecureTakeHeroTextGroupID();
    [XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureTakeHeroText01 = new SecureStringID();
    [XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureTakeHeroText02 = new SecureStringID();
    [XmlIgnore]
    [SerializeField]
    private SecureStringID m_secureTakeHeroText03 = new SecureStringID();
    public TakeHeroTextData() { }
    [XmlElementAttribute("Symbol")]
    public TakeHeroTextGroupID ID
    {
     get { return (TakeHeroTextGroupID) m_secureID.GetValue(); }
     set { m_secureID.SetValue((int) value); }
    }
    [XmlElementAttribute("TakeHeroText01")]
    public StringID TakeHeroText01
    {
     get { return (StringID) m_secureTakeHeroText01.GetValue(); }
     set { m_secureTakeHeroText01.SetValue((int) value); }
    }
    [XmlElementAttribute("TakeHeroText02")]
    public StringID TakeHeroText02
    {
     get { return (StringID) m_secureTakeHeroText02.GetValue(); }
     set { m_secureTakeHeroText02.SetValue((int) value); }
    }
    [XmlElementAttribute("TakeHeroText03")]
    public StringID TakeHeroText03
    {
     get { return (StringID) m_secureTakeHeroText03.GetValue(); }
     set { m_secureTakeHeroText03.SetValue((int) value); }
    }
}
