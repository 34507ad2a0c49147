/*
 * Holds the buff table read from XML. XmlSerializer fills ArrayDatas with every BuffData element,
 * CreateData copies them into the Datas dictionary keyed by BuffID, and GetData looks entries up
 * there. CheckValidityInTool runs the same duplicate scan against a local dictionary, so repeated
 * IDs are reported without touching Datas. Each BuffData turns its symbol-name attributes into
 * enum values through SymbolData when read, and back into names when written. GetData reads Datas,
 * so CreateData must run before any lookup.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot( "BuffDatas" )]
public class BuffDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<BuffID, BuffData> Datas;

    [XmlElement( "BuffData" )]
    public BuffData[] ArrayDatas;

    /// <summary>
    /// Walks ArrayDatas in order, keeping the first entry for each Id in a local dictionary and
    /// logging every later one. The dictionary is dropped on return, so this only reports.
    /// </summary>
    public override void CheckValidityInTool()
    {
        Dictionary<BuffID, BuffData> tempDatas = new Dictionary<BuffID, BuffData>();
        foreach( var buffData in ArrayDatas )
        {
            if( tempDatas.ContainsKey( buffData.Id ) == true )
            {
                DalnoTix.LogError( " is duplicated : " + buffData.Id, true );
                continue;
            }

            tempDatas.Add( buffData.Id, buffData );
        }
    }

    public override void CreateData()
    {
        // A new dictionary is built on every call, so it always reflects the current ArrayDatas.
        // For Ids A, B, A it ends with two entries, and the second A is logged and skipped.
        Datas = new Dictionary<BuffID, BuffData>();
        foreach( var buffData in ArrayDatas )
        {
            if( Datas.ContainsKey( buffData.Id ) == true )
            {
                DalnoTix.LogError( " is duplicated : " + buffData.Id, true );
                continue;
            }

            Datas.Add( buffData.Id, buffData );
        }
    }

    /// <summary>
    /// Returns null for an Id that is not in Datas, including an entry dropped as a duplicate.
    /// </summary>
    public BuffData GetData( BuffID id )
    {
        BuffData data = null;
        if( Datas.TryGetValue( id, out data ) == true )
            return data;

        return null;
    }
}

[System.Serializable]
public class BuffData
{
    [System.Serializable]
    public class TargetParam
    {
        /// <summary>
        /// XmlSerializer reads and writes this string property, while the ElementalType field it
        /// fills is XmlIgnore. The getter turns the enum back into its symbol name.
        /// </summary>
        [XmlAttribute( "ElementalType" )]
        public string SetElementalType
        {
            get { return SymbolData.GetSymbolName( "ElementalType_DEFINE", (int)ElementalType ); }
            set
            {
                ElementalType = (ElementalType)SymbolData.GetSymbolID( "ElementalType_DEFINE", value );
                // An unknown name only logs an error. The cast value stays in ElementalType.
                if( !System.Enum.IsDefined( ElementalType.GetType(), ElementalType ) )
                {
                    Debug.LogError( "ElementalType( " + value + ") is not a valid value for " + ElementalType.GetType() );
                }
            }
        }
        [XmlIgnore]
        public ElementalType ElementalType;

        [XmlAttribute( "Param1" )]
        public float Param1;

        [XmlAttribute( "Param2" )]
        public float Param2;

        [XmlAttribute( "Param3" )]
        public float Param3;
    }

    [XmlAttribute( "Id" )]
    public string SetID
    {
        get { return SymbolData.GetSymbolName( "BuffID_DEFINE", (int)Id ); }
        set
        {
            // The BuffID_DEFINE symbol table maps the attribute text to an integer, which is cast
            // to BuffID. A value outside the enum is logged but still kept in Id.
            Id = (BuffID)SymbolData.GetSymbolID( "BuffID_DEFINE", value );
            if( !System.Enum.IsDefined( Id.GetType(), Id ) )
            {
                DalnoTix.LogError( "Symbol( " + value + ") is not a valid value for " + Id.GetType(), true );
            }
        }
    }
    [XmlIgnore]
    public BuffID Id;

    [XmlAttribute( "TargetType" )]
    public string SetTargetType
    {
        get { return SymbolData.GetSymbolName( "BuffTargetType_DEFINE", (int)TargetType ); }
        set
        {
            // Works the same way as SetID, but uses the BuffTargetType_DEFINE table.
            TargetType = (BuffTargetType)SymbolData.GetSymbolID( "BuffTargetType_DEFINE", value );
            if( !System.Enum.IsDefined( TargetType.GetType(), TargetType ) )
            {
                DalnoTix.LogError( "Symbol( " + value + ") is not a valid value for " + TargetType.GetType(), true );
            }
        }
    }
    [XmlIgnore]
    public BuffTargetType TargetType;

    [XmlAttribute( "IsDuplicate" )]
    public bool IsDuplicate;

    [XmlAttribute( "IsDebuff" )]
    public bool IsDebuff;

    [XmlAttribute( "GroupId" )]
    public int GroupId;

    [XmlElement( "Effect" )]
    public EffectElement[] EffectElements;

    [XmlElement("PassiveEffect")]
    public PassiveEffectElement[] PassiveEffectElements;

    [XmlElement("ConditionEffect")]
    public ConditionEffectElement ConditionEffectElement;
}
