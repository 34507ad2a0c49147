/*
 * Describes one effect read from XML: a type and a target type, an IsWaitStep flag, and optional
 * TargetParam and Param child elements. The type and target type come from symbol-name attributes
 * that SymbolData resolves into enum fields. ParamData resolves a buff ID and a buff group ID the
 * same way and carries four float parameters, while TargetParamData carries three. Each setter
 * stores whatever ID the lookup returns and only logs when that value is not a declared enum
 * member.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class EffectElementBase
{
    /// <summary>
    /// Plain float holder for the TargetParam element, with no lookups or validation.
    /// </summary>
    [Serializable]
    public class TargetParamData
    {
        [XmlAttribute("Param1")]
        public float Param1;
        [XmlAttribute("Param2")]
        public float Param2;
        [XmlAttribute("Param3")]
        public float Param3;
    }

    /// <summary>
    /// Holds the Param element; its buff ID and buff group ID are looked up in separate define
    /// tables, BuffID_DEFINE and BuffGroupID_DEFINE.
    /// </summary>
    [Serializable]
    public class ParamData
    {
        [XmlAttribute("BuffId")]
        public string SetID
        {
            get { return SymbolData.GetSymbolName("BuffID_DEFINE", (int)BuffID); }
            set
            {
                BuffID = (BuffID)SymbolData.GetSymbolID("BuffID_DEFINE", value);

                if (System.Enum.IsDefined(BuffID.GetType(), BuffID) == false)
                    DalnoTix.LogError(String.Format("Symbol( {0}) is not a valid value for {1}", value, BuffID.GetType()));
            }
        }

        [XmlAttribute("BuffGroupId")]
        public string SetBuffGroupId
        {
            get { return SymbolData.GetSymbolName("BuffGroupID_DEFINE", (int)BuffGroupId); }
            set
            {
                BuffGroupId = (BuffGroupID)SymbolData.GetSymbolID("BuffGroupID_DEFINE", value);
                if (System.Enum.IsDefined(BuffGroupId.GetType(), BuffGroupId) == false)
                    DalnoTix.LogError(String.Format("Symbol( {0}) is not a valid value for {1}", value, BuffGroupId.GetType()));
            }
        }

        [XmlIgnore]
        public BuffID BuffID;
        [XmlIgnore]
        public BuffGroupID BuffGroupId;

        [XmlAttribute("Param1")]
        public float Param1;
        [XmlAttribute("Param2")]
        public float Param2;
        [XmlAttribute("Param3")]
        public float Param3;
        [XmlAttribute("Param4")]
        public float Param4;
    }


    /// <summary>
    /// Set only through SetTargetType and SetType below; when the XML omits those attributes, these
    /// fields keep the enum default of zero.
    /// </summary>
    [XmlIgnore]
    public EffectTargetType TargetType;
    [XmlIgnore]
    public EffectType Type;
    [XmlAttribute("IsWaitStep")]
    public bool IsWaitStep;

    [XmlAttribute("TargetType")]
    public string SetTargetType
    {
        get { return SymbolData.GetSymbolName("EffectTargetType_DEFINE", (int)TargetType); }
        set
        {
            TargetType = (EffectTargetType)SymbolData.GetSymbolID("EffectTargetType_DEFINE", value);

            if (System.Enum.IsDefined(TargetType.GetType(), TargetType) == false)
                DalnoTix.LogError("ID( " + value + " ) is not a valid value for " + TargetType.GetType());
        }
    }

    [XmlAttribute("Type")]
    public string SetType
    {
        get { return SymbolData.GetSymbolName("EffectType_DEFINE", (int)Type); }
        set
        {
            Type = (EffectType)SymbolData.GetSymbolID("EffectType_DEFINE", value);

            if (System.Enum.IsDefined(Type.GetType(), Type) == false)
                DalnoTix.LogError("ID( " + value + " ) is not a valid value for " + Type.GetType());
        }
    }

    [XmlElement("TargetParam")]
    public TargetParamData TargetParam;
    [XmlElement("Param")]
    public ParamData Param;
}
