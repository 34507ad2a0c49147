/*
 * Describes one awaken-material reward read from XML: the Id attribute is a symbol name resolved
 * to an AwakenMaterialID, alongside an integer Amount.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class DungeonRewardAwakenMaterial
{
    [XmlIgnore]
    public string IDName;
    [XmlIgnore]
    public AwakenMaterialID ID;
    [XmlAttribute("Amount")]
    public int Amount;

    [XmlAttribute("Id")]
    public string SetID
    {
        get { return SymbolData.GetSymbolName("AwakenMaterialID_DEFINE", (int)ID); }
        set
        {
            ID = (AwakenMaterialID)SymbolData.GetSymbolID("AwakenMaterialID_DEFINE", value);
            // IDName is taken from the enum's ToString before validation, so an undefined value
            // yields its numeric text.
            IDName = ID.ToString();
            if (System.Enum.IsDefined(ID.GetType(), ID) == false)
                Debug.LogError(String.Format("Symbol( {0}) is not a valid value for {1}", value, ID.GetType()));
        }
    }
}
