/*
 * Describes one equipment-generation reward read from XML, whose Id attribute is a symbol name
 * resolved to a GenerateEquipmentID.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class DungeonRewardGenerateEquipment
{
    [XmlIgnore]
    public string IDName;
    [XmlIgnore]
    public GenerateEquipmentID ID;

    [XmlAttribute("Id")]
    public string SetID
    {
        get { return SymbolData.GetSymbolName("GenerateEquipmentID_DEFINE", (int)ID); }
        set
        {
            ID = (GenerateEquipmentID)SymbolData.GetSymbolID("GenerateEquipmentID_DEFINE", value);
            // IDName is taken from the enum's ToString before validation, so an undefined value
            // yields its numeric text.
            IDName = ID.ToString();
            if (System.Enum.IsDefined(ID.GetType(), ID) == false)
                Debug.LogError(String.Format("Symbol( {0}) is not a valid value for {1}", value, ID.GetType()));
        }
    }
}
