/*
 * Describes one moon stone reward read from XML: the Id attribute is a symbol name resolved to a
 * MoonStoneID, alongside an integer Amount.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class DungeonRewardMoonStone
{
    [XmlIgnore]
    public string IDName;
    [XmlIgnore]
    public MoonStoneID ID;
    [XmlAttribute("Amount")]
    public int Amount;

    [XmlAttribute("Id")]
    public string SetID
    {
        get { return SymbolData.GetSymbolName("MoonStoneID_DEFINE", (int)ID); }
        set
        {
            ID = (MoonStoneID)SymbolData.GetSymbolID("MoonStoneID_DEFINE", value);
            // IDName is taken from the enum's ToString before validation, so an undefined value
            // yields its numeric text.
            IDName = ID.ToString();
            if (System.Enum.IsDefined(ID.GetType(), ID) == false)
                Debug.LogError(String.Format("Symbol( {0}) is not a valid value for {1}", value, ID.GetType()));
        }
    }
}
