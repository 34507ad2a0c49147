/*
 * Loads dungeon layouts from XML into a dictionary keyed by DungeonID. XmlSerializer fills
 * ArrayDatas, CreateData indexes it with the first entry per ID winning, and GetData returns null
 * for unknown IDs. Each DungeonLevelData holds its stages, and each stage lists the characters to
 * spawn with their level, rank and boss flags. Property setters turn symbol attributes into enum
 * values and build the IDName labels used to tell entries apart.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot( "DungeonLevelDatas" )]
public class DungeonLevelDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<DungeonID, DungeonLevelData> Datas;

    [XmlElement( "DungeonLevelData" )]
    public DungeonLevelData[] ArrayDatas;

    /// <summary>
    /// Duplicate check only. Every repeated ID is logged, and the local dictionary is discarded.
    /// </summary>
    public override void CheckValidityInTool()
    {
        Dictionary<DungeonID, DungeonLevelData> tempDatas = new Dictionary<DungeonID, DungeonLevelData>();
        foreach( var dungeonData in ArrayDatas )
        {
            if( tempDatas.ContainsKey( dungeonData.ID ) == true )
            {
                Debug.LogError( " is duplicated : " + dungeonData.ID );
                continue;
            }

            tempDatas.Add( dungeonData.ID, dungeonData );
        }
    }

    public override void CreateData()
    {
        // Datas is null until this runs, so calling GetData before CreateData throws. Each later
        // duplicate ID is logged and skipped.
        Datas = new Dictionary<DungeonID, DungeonLevelData>();
        foreach( var dungeonData in ArrayDatas )
        {
            if( Datas.ContainsKey( dungeonData.ID ) == true )
            {
                Debug.LogError( " is duplicated : " + dungeonData.ID );
                continue;
            }

            Datas.Add( dungeonData.ID, dungeonData );
        }
    }

    public DungeonLevelData GetData( DungeonID id )
    {
        DungeonLevelData data = null;
        if( Datas.TryGetValue( id, out data ) == true )
            return data;

        return null;
    }
}

[System.Serializable]
public class DungeonLevelData
{
    public string IDName;

    [XmlAttribute( "ID" )]
    public string SetID
    {
        get { return SymbolData.GetSymbolName( "DungeonID_DEFINE", (int)ID ); }
        set 
        {
            ID = (DungeonID)SymbolData.GetSymbolID( "DungeonID_DEFINE", value );
            // IDName comes from the enum, not the raw attribute, so a symbol that maps to an
            // undefined value shows up as its number.
            IDName = ID.ToString();
            if( !System.Enum.IsDefined( ID.GetType(), ID ) )
            {
                Debug.LogError( "Symbol( " + value + ") is not a valid value for " + ID.GetType() );
            }
        }
    }

    [XmlIgnore]
    public DungeonID ID;

    [XmlElement( "Stage" )]
    public StageData[] StageDatas;
}

[System.Serializable]
public class StageData
{
    [XmlElement( "Character" )]
    public RespawnData[] RespawnDatas;
}

[System.Serializable]
public class RespawnData
{
    public string IDName;

    [XmlAttribute( "ChrId" )]
    public string SetID
    {
        get { return SymbolData.GetSymbolName( "ChrID_DEFINE", (int)ChrId ); }
        set 
        { 
            // The ChrID_DEFINE table maps the attribute text to a ChrID. Undefined results are
            // logged and kept.
            ChrId = (ChrID)SymbolData.GetSymbolID( "ChrID_DEFINE", value );
            IDName = ChrId.ToString();
            if( !System.Enum.IsDefined( ChrId.GetType(), ChrId ) )
            {
                Debug.LogError( "Symbol( " + value + ") is not a valid value for " + ChrId.GetType() );
            }
        }
    }
    [XmlIgnore]
    public ChrID ChrId;

    [XmlAttribute( "Lv" )]
    public int SetLv
    {
        get { return Lv; }
        set 
        { 
            // Appends to whatever IDName holds at that moment, so the result depends on which
            // setter runs first. If SetID ran first and Lv is 5, IDName becomes the character's
            // enum name plus " Lv5". If SetLv runs first, the later SetID assignment overwrites
            // IDName and the suffix is lost.
            IDName = IDName + " Lv" + value.ToString();
            Lv = value;
        }
    }
    [XmlIgnore]
    public int Lv;

    [XmlAttribute( "IsBoss" )]
    public bool IsBoss;

    [XmlAttribute( "IsBossImmune" )]
    public bool IsBossImmune;

    [XmlAttribute( "IsContiDmgImmune" )]
    public bool IsContiDmgImmune;

    [XmlAttribute( "IsClearCondition" )]
    public bool IsClearCondition;

    [XmlAttribute( "Rank" )]
    public int Rank;

    [XmlAttribute( "Strengthen" )]
    public int Strengthen;
}
