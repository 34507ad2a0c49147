/*
 * Adds a nested ConditionEffect rule and a PassiveEffect list to a base effect read from XML.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class EffectElement : EffectElementBase
{
    [XmlElement("ConditionEffect")]
    public ConditionEffectElement ConditionEffectElement;
    [XmlElement("PassiveEffect")]
    public PassiveEffectElement[] PassiveEffectElements;
}
