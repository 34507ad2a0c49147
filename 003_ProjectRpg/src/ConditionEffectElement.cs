/*
 * Holds one XML-loaded rule that pairs a list of conditions with effects and passive effects, plus
 * a flag for whether it applies before damage. Each Condition element reads its enum-valued
 * attributes as symbol names through string properties. Those properties turn the names into enum
 * fields via SymbolData lookups, each in its own define table. The serializer skips the enum
 * fields themselves, and the numeric parameters are read directly as float attributes.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class ConditionEffectElement
{
    [Serializable]
    public class ConditionElement
    {
        [XmlAttribute("Type")]
        public string SetType
        {
            get { return SymbolData.GetSymbolName("ConditionEffectType_DEFINE", (int)Type); }
            set
            {
                // Stores the looked-up ID even when it is not a declared ConditionEffectType
                // member; the check below only logs the mismatch, so callers may still meet an
                // undefined value.
                Type = (ConditionEffectType)SymbolData.GetSymbolID("ConditionEffectType_DEFINE", value);

                if (System.Enum.IsDefined(Type.GetType(), Type) == false)
                    DalnoTix.LogError("ID( " + value + " ) is not a valid value for " + Type.GetType());
            }
        }

        [XmlAttribute("ElementalType")]
        public string SetElementalType
        {
            get { return SymbolData.GetSymbolName("ElementalType_DEFINE", (int)ElementalType); }
            set
            {
                ElementalType = (ElementalType)SymbolData.GetSymbolID("ElementalType_DEFINE", value);
                if (System.Enum.IsDefined(ElementalType.GetType(), ElementalType) == false)
                    DalnoTix.LogError(String.Format("ElementalType( {0}) is not a valid value for {1}", value, ElementalType.GetType()));
            }
        }

        [XmlAttribute("BuffId1")]
        public string SetBuffID1
        {
            get { return SymbolData.GetSymbolName("BuffID_DEFINE", (int)BuffID1); }
            set
            {
                // BuffId1 and BuffId2 both resolve through the same BuffID_DEFINE table, so either
                // may name any buff symbol.
                BuffID1 = (BuffID)SymbolData.GetSymbolID("BuffID_DEFINE", value);

                if (System.Enum.IsDefined(BuffID1.GetType(), BuffID1) == false)
                    DalnoTix.LogError(String.Format("Symbol( {0}) is not a valid value for {1}", value, BuffID1.GetType()));
            }
        }        

        [XmlAttribute("BuffId2")]
        public string SetBuffID2
        {
            get { return SymbolData.GetSymbolName("BuffID_DEFINE", (int)BuffID2); }
            set
            {
                BuffID2 = (BuffID)SymbolData.GetSymbolID("BuffID_DEFINE", value);
                if (System.Enum.IsDefined(BuffID2.GetType(), BuffID2) == false)
                    DalnoTix.LogError(String.Format("Symbol( {0}) is not a valid value for {1}", value, BuffID2.GetType()));
            }
        }

        /// <summary>
        /// Ignored by the serializer and filled only through SetType, so the XML attribute named
        /// Type maps to the string property, not to this field.
        /// </summary>
        [XmlIgnore]
        public ConditionEffectType Type;
        [XmlIgnore]
        public ElementalType ElementalType;
        [XmlIgnore]
        public BuffID BuffID1;
        [XmlIgnore]
        public BuffID BuffID2;

        [XmlAttribute("Param1")]
        public float Param1;
        [XmlAttribute("Param2")]
        public float Param2;
        [XmlAttribute("Param3")]
        public float Param3;
    }

    [XmlAttribute("BeforeDamage")]
    public bool IsBeforeDamage;

    [XmlElement("Condition")]
    public ConditionElement[] ConditionElements;
    [XmlElement("Effect")]
    public EffectElementBase[] EffectElements;
    [XmlElement("PassiveEffect")]
    public PassiveEffectElement[] PassiveElements;
}
