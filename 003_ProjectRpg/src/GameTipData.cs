/*
 * Loads the game-tip table. XML deserialization fills ArrayDatas from GameTipData elements,
 * CreateData indexes those rows by ID into Datas, and GetData reads from that index, so CreateData
 * has to run before any lookup. CheckValidityInTool repeats the same duplicate scan into a local
 * dictionary and keeps nothing. Each row stores its ID and message in wrapper fields, and the
 * public properties cast through int on every get and set.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[System.Xml.Serialization.XmlRootAttribute("GameTipDatas")]
public class GameTipDatas : GameDataBase
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    public Dictionary<GameTipID, GameTipData> Datas;

    [System.Xml.Serialization.XmlElementAttribute("GameTipData")]
    public GameTipData[] ArrayDatas;

    public override void CheckValidityInTool()
    {
        Dictionary<GameTipID, GameTipData> hashSet = new Dictionary<GameTipID, GameTipData>();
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
        // A fresh dictionary on each call discards earlier entries. For IDs [A, B, A] it ends with
        // A from index 0 and with B, and logs one error for index 2.
        Datas = new Dictionary<GameTipID, GameTipData>();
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

    public GameTipData GetData(GameTipID id)
    {
        GameTipData data;
        return Datas.TryGetValue(id, out data) ? data : null;
    }
}

[Serializable]
public class GameTipData
{
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureGameTipID m_secureID = new SecureGameTipID();
    
    [System.Xml.Serialization.XmlIgnoreAttribute]
    [SerializeField]
    private SecureStringID m_secureMessage = new SecureStringID();

    [System.Xml.Serialization.XmlElementAttribute("Symbol")]
    public GameTipID ID{ get{ return (GameTipID)m_secureID.GetValue();} set{ m_secureID.SetValue((int)value);} }
    [System.Xml.Serialization.XmlElementAttribute("Message")]
    public StringID Message{ get{ return (StringID)m_secureMessage.GetValue();} set{ m_secureMessage.SetValue((int)value);} }
}
