/*
 * Loads gacha definitions from XML and indexes them by ID. CheckValidityInTool logs duplicate IDs
 * against a temporary dictionary, CreateData fills Datas keeping the first entry per ID, and
 * GetData looks up Datas and returns null when the ID is absent. Each GachaData describes one
 * gacha by name and description text IDs, an icon string, an item requirement, a gold cost, an
 * essence count, two elemental types and a special gacha ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("GachaDatas")]
public class GachaDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<GachaDataID, GachaData> Datas;

    [XmlElement("GachaData")]
    public GachaData[] ArrayDatas;

    /// <summary>
    /// Validation only: the temporary dictionary is discarded, so a duplicate found here is
    /// reported but Datas is not touched.
    /// </summary>
    public override void CheckValidityInTool()
    {
        Dictionary<GachaDataID, GachaData> tempDic = new Dictionary<GachaDataID, GachaData>();

        foreach (GachaData data in ArrayDatas) {
            
            if(tempDic.ContainsKey(data.ID)){
                Debug.LogError(" is duplicated : " + data.ID);
                continue;
            }
            else{
                tempDic.Add(data.ID, data);
            }
        }
    }

    public override void CreateData() 
    {
        // Datas is replaced, not cleared, so calling CreateData again rebuilds the index from
        // ArrayDatas; a null ArrayDatas throws in the foreach.
        Datas = new Dictionary<GachaDataID, GachaData>(); 

        foreach (GachaData data in ArrayDatas) {
            // With IDs G1, G2, G1 the map ends with two entries, G1 being the one from the first
            // position, and one error is logged.
            if(Datas.ContainsKey(data.ID)){
                Debug.LogError(" is duplicated : " + data.ID);
                continue;
            }
            else{
                Datas.Add(data.ID, data);
            }
        }
    }

    /// <summary>
    /// Needs CreateData to have run first; before that Datas is null and TryGetValue throws a
    /// NullReferenceException.
    /// </summary>
    public GachaData GetData(GachaDataID id){
        GachaData data;
        return Datas.TryGetValue(id, out data) ? data : null;
    }

}

[System.Serializable]
public class GachaData
{
    /// <summary>
    /// GachaIcon is a plain public string with no wrapper field, so both Unity and XML serialize it
    /// directly and a missing element leaves it null.
    /// </summary>
    [XmlElement("GachaIcon")] public string GachaIcon;

    [XmlIgnore, SerializeField]
    private SecureGachaDataID m_secureID = new SecureGachaDataID();
    [XmlElement("Symbol")]
    public GachaDataID ID{
        get { return (GachaDataID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureStringID m_secureGachaName = new SecureStringID();
    [XmlElement("GachaName")]
    public StringID GachaName {
        get { return (StringID)m_secureGachaName.GetValue(); }
        set { m_secureGachaName.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureStringID m_secureGachaDesc = new SecureStringID();
    [XmlElement("GachaDesc")]
    public StringID GachaDesc {
        get { return (StringID)m_secureGachaDesc.GetValue(); }
        set { m_secureGachaDesc.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureItemType m_secureRequierItemType = new SecureItemType();
    /// <summary>
    /// The requirement spans RequierItemType, RequierItemID and RequierItemValue, and these element
    /// names must match the XML tags exactly.
    /// </summary>
    [XmlElement("RequierItemType")]
    public ItemType RequierItemType {
        get { return (ItemType)m_secureRequierItemType.GetValue(); }
        set { m_secureRequierItemType.SetValue((int)value); }
    }
    [XmlIgnore, SerializeField]
    private SecureInteger m_secureRequierItemID = new SecureInteger(SecureID.GameData);
    [XmlElement("RequierItemID")]
    public int RequierItemID {
        get { return m_secureRequierItemID.GetValue(); }
        set { m_secureRequierItemID.SetValue(value); }
    }

    [XmlIgnore, SerializeField]
    private SecureInteger m_secureRequierItemValue = new SecureInteger(SecureID.GameData);
    [XmlElement("RequierItemValue")]
    public int RequierItemValue {
        get { return m_secureRequierItemValue.GetValue(); }
        set { m_secureRequierItemValue.SetValue(value); }
    }

    [XmlIgnore, SerializeField]
    private SecureInteger m_secureGoldCost = new SecureInteger(SecureID.GameData);
    /// <summary>
    /// GoldCost is stored apart from the item requirement, so a record carries both and nothing
    /// here relates them.
    /// </summary>
    [XmlElement("GoldCost")]
    public int GoldCost{
        get { return m_secureGoldCost.GetValue(); }
        set { m_secureGoldCost.SetValue(value); }
    }

    [XmlIgnore, SerializeField]
    private SecureInteger m_secureEssenceNum = new SecureInteger(SecureID.GameData);
    [XmlElement("EssenceNum")]
    public int EssenceNum {
        get { return m_secureEssenceNum.GetValue(); }
        set { m_secureEssenceNum.SetValue(value); }
    }

    [XmlIgnore, SerializeField]
    private SecureElementalType m_secureElementalType1 = new SecureElementalType();
    /// <summary>
    /// The two elemental types are independent fields; nothing here requires them to differ or to
    /// be set.
    /// </summary>
    [XmlElement("ElementalType1")]
    public ElementalType ElementalType1 {
        get { return (ElementalType)m_secureElementalType1.GetValue(); }
        set { m_secureElementalType1.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureElementalType m_secureElementalType2 = new SecureElementalType();
    [XmlElement("ElementalType2")]
    public ElementalType ElementalType2 {
        get { return (ElementalType)m_secureElementalType2.GetValue(); }
        set { m_secureElementalType2.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureSpecialGachaID m_secureSpecialGacha = new SecureSpecialGachaID();
    /// <summary>
    /// SpecialGacha is cast to and from int like the other enum fields; a missing element leaves
    /// whatever value the wrapper starts with.
    /// </summary>
    [XmlElement("SpecialGacha")]
    public SpecialGachaID SpecialGacha {
        get { return (SpecialGachaID)m_secureSpecialGacha.GetValue(); }
        set { m_secureSpecialGacha.SetValue((int)value); }
    }

}
