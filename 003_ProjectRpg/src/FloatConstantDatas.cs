/*
 * Loads float constants from XML into an array, then indexes them by ID. CheckValidityInTool only
 * logs duplicate IDs into a throwaway dictionary, CreateData builds Datas the same way and keeps
 * it, and GetData reads Datas, so CreateData must run before any lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("FloatConstantDatas")]
public class FloatConstantDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<FloatConstantID, FloatConstantData> Datas;
    [XmlElement("FloatConstantData")]
    public FloatConstantData[] ArrayDatas;

    public override void CheckValidityInTool()
    { 
        // For IDs A, B, A this logs one error for the second A and then drops the dictionary,
        // leaving the object unchanged.
        Dictionary<FloatConstantID, FloatConstantData> tempDic = new Dictionary<FloatConstantID, FloatConstantData>();

        foreach (FloatConstantData data in ArrayDatas) {
            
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
        Datas = new Dictionary<FloatConstantID, FloatConstantData>();

        // The first entry for an ID wins: entries A with 1.5 then A with 2.0 leave Datas[A].Value
        // at 1.5 and log one error.
        foreach (FloatConstantData data in ArrayDatas) {
            if(Datas.ContainsKey(data.ID)){
                Debug.LogError(" is duplicated : " + data.ID);
                continue;
            }
            else{
                Datas.Add(data.ID, data);
            }
        }
    }

    public FloatConstantData GetData(FloatConstantID id)
    {
        FloatConstantData data;
        // Returns null for an absent ID rather than throwing, so callers must check the result.
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[System.Serializable]
public class FloatConstantData
{
    [XmlIgnore, SerializeField]
    private SecureFloatConstantID m_secureID = new SecureFloatConstantID();
    [XmlElement("Symbol")]
    public FloatConstantID ID{
        get { return (FloatConstantID)m_secureID.GetValue(); }
        set { m_secureID.SetValue((int)value); }
    }

    [XmlIgnore, SerializeField]
    private SecureFloat m_secureValue = new SecureFloat(SecureID.GameData);
    [XmlElement("Value")]
    public float Value{
        get { return m_secureValue.GetValue(); }
        set { m_secureValue.SetValue(value); }
    }
}
