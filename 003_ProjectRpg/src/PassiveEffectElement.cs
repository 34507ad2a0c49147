/*
 * Describes one passive effect read from XML: a PassiveEffectType resolved from a symbol name and
 * an optional Param child with five floats. DeepCopy returns a copy that shares no ParamData with
 * the source, so changing the copy's parameters leaves the loaded data untouched.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class PassiveEffectElement
{
    /// <summary>
    /// XmlType gives this nested class an XML type name distinct from EffectElementBase.ParamData,
    /// since the serializer needs unique type names.
    /// </summary>
    [Serializable, XmlType("PassiveEffectParamData")]
    public class ParamData
    {
        [XmlAttribute("Param1")]
        public float Param1;
        [XmlAttribute("Param2")]
        public float Param2;
        [XmlAttribute("Param3")]
        public float Param3;
        [XmlAttribute("Param4")]
        public float Param4;
        [XmlAttribute("Param5")]
        public float Param5;

        /// <summary>
        /// A memberwise clone is a full copy here because every field is a float.
        /// </summary>
        public ParamData DeepCopy()
        {
            return this.MemberwiseClone() as ParamData;
        }
    }

    [XmlIgnore]
    public PassiveEffectType Type;

    [XmlAttribute("Type")]
    public string SetType
    {
        get { return SymbolData.GetSymbolName("PassiveEffectType_DEFINE", (int)Type); }
        set
        {
            Type = (PassiveEffectType)SymbolData.GetSymbolID("PassiveEffectType_DEFINE", value);

            if (System.Enum.IsDefined(Type.GetType(), Type) == false)
                DalnoTix.LogError("ID( " + value + " ) is not a valid value for " + Type.GetType());
        }
    }

    [XmlElement("Param")]
    public ParamData Param;

    public PassiveEffectElement DeepCopy()
    {
        PassiveEffectElement target = this.MemberwiseClone() as PassiveEffectElement;
        // A missing Param element leaves this null, and the copy then keeps it null.
        target.Param = this.Param != null ? this.Param.DeepCopy() : null;

        return target;
    }
}
