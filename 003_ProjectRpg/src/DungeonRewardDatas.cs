/*
 * Loads dungeon reward tables from XML and flattens them for use. XmlSerializer splits each
 * RewardData element into typed arrays, one per reward kind. CreateData indexes the entries by
 * DungeonRewardDataID and, for each entry it keeps, calls BuildItemList. BuildItemList turns every
 * array element into a DungeonRewardItem that carries only an item type, an ID and an amount.
 * Currency-style rewards use ID 0 and their own amount, while character and equipment rewards use
 * their enum ID with an amount of 1. GetData serves the indexed entry, whose flat list is filled
 * only once CreateData has run.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot( "DungeonRewardDatas" )]
public class DungeonRewardDatas : GameDataBase
{
    [XmlIgnore]
    public Dictionary<DungeonRewardDataID, DungeonRewardData> Datas;

    [XmlElement( "RewardData" )]
    public DungeonRewardData[] ArrayDatas;

    /// <summary>
    /// Reports repeated IDs only. The local dictionary is thrown away on return.
    /// </summary>
    public override void CheckValidityInTool()
    {
        Dictionary<DungeonRewardDataID, DungeonRewardData> tempDatas = new Dictionary<DungeonRewardDataID, DungeonRewardData>();
        foreach( var rewardData in ArrayDatas )
        {
            if( tempDatas.ContainsKey( rewardData.ID ) == true )
            {
                Debug.LogError( " is duplicated : " + rewardData.ID );
                continue;
            }

            tempDatas.Add( rewardData.ID, rewardData );
        }
    }

    public override void CreateData()
    {
        // A fresh dictionary is built on each call. GetData depends on it, so this must run first.
        Datas = new Dictionary<DungeonRewardDataID, DungeonRewardData>();
        foreach( var rewardData in ArrayDatas )
        {
            if( Datas.ContainsKey( rewardData.ID ) == true )
            {
                Debug.LogError( " is duplicated : " + rewardData.ID );
                continue;
            }

            // The list is built only for entries that pass the duplicate check, and before they
            // are inserted. Every entry reachable through Datas therefore already has its flat
            // list.
            rewardData.BuildItemList();
            Datas.Add( rewardData.ID, rewardData );
        }
    }

    /// <summary>
    /// Returns null when the ID was never indexed or was skipped as a duplicate.
    /// </summary>
    public DungeonRewardData GetData( DungeonRewardDataID id )
    {
        DungeonRewardData data = null;
        if( Datas.TryGetValue( id, out data ) == true )
            return data;

        return null;
    }
}

[System.Serializable]
public class DungeonRewardData
{
    public string IDName;

    [XmlAttribute( "Id" )]
    public string SetID
    {
        get { return SymbolData.GetSymbolName( "DungeonRewardDataID_DEFINE", (int)ID ); }
        set
        {
            // Maps the attribute through the DungeonRewardDataID_DEFINE table. The enum text
            // becomes IDName, and an undefined value is logged but kept.
            ID = (DungeonRewardDataID)SymbolData.GetSymbolID( "DungeonRewardDataID_DEFINE", value );
            IDName = ID.ToString();
            if( System.Enum.IsDefined( ID.GetType(), ID ) == false )
            {
                Debug.LogError( "Symbol( " + value + ") is not a valid value for " + ID.GetType() );
            }
        }
    }
    [XmlIgnore]
    public DungeonRewardDataID ID;

    /// <summary>
    /// Each XML element kind lands in its own array. BuildItemList skips any array that is null.
    /// </summary>
    [XmlElement( "Gold" )]
    public DungeonRewardGold[] Golds;

    [XmlElement( "ActionPoint" )]
    public DungeonRewardActionPoint[] ActionPoints;

    [XmlElement( "Cash" )]
    public DungeonRewardCash[] Cashs;

    [XmlElement( "Exp" )]
    public DungeonRewardExp[] Exps;

    [XmlElement( "FriendShipPoint" )]
    public DungeonRewardFriendShipPoint[] FriendShipPoints;

    [XmlElement( "HonorPoint" )]
    public DungeonRewardHonorPoint[] HonorPoints;

    [XmlElement( "Character" )]
    public DungeonRewardCharacter[] Characters;

    [XmlElement( "Equipment" )]
    public DungeonRewardEquipment[] Equipments;

    [XmlElement( "GenerateEquipment" )]
    public DungeonRewardGenerateEquipment[] GenerateEquipments;

    [XmlElement( "MoonStone" )]
    public DungeonRewardMoonStone[] MoonStones;

    [XmlElement( "AwakenMaterial" )]
    public DungeonRewardAwakenMaterial[] AwakenMaterials;

    /// <summary>
    /// Created by the field initializer, so it exists as soon as XmlSerializer constructs the
    /// object. Only BuildItemList fills it.
    /// </summary>
    [XmlIgnore]
    public List<DungeonRewardItem> DungeonRewardItemList = new List<DungeonRewardItem>();

    /// <summary>
    /// Clears the list first, so calling this again replaces the list instead of appending to it.
    /// Items are added in a fixed order: gold, action points, cash, exp, friendship, honor,
    /// characters, equipment, generated equipment, moon stones, then awaken materials. For example,
    /// two Gold elements and one Character element give three items: Gold, Gold, Character.
    /// </summary>
    public void BuildItemList()
    {
        DungeonRewardItemList.Clear();

        if( Golds != null )
        {
            foreach( var item in Golds )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }

        if( ActionPoints != null )
        {
            foreach( var item in ActionPoints )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }

        if( Cashs != null )
        {
            foreach( var item in Cashs )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }

        if( Exps != null )
        {
            foreach( var item in Exps )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }

        if( FriendShipPoints != null )
        {
            foreach( var item in FriendShipPoints )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }

        if( HonorPoints != null )
        {
            foreach( var item in HonorPoints )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }

        if( Characters != null )
        {
            foreach( var item in Characters )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }

        if( Equipments != null )
        {
            foreach( var item in Equipments )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }

        if( GenerateEquipments != null )
        {
            foreach( var item in GenerateEquipments )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }

        if( MoonStones != null )
        {
            foreach( var item in MoonStones )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }

        if( AwakenMaterials != null )
        {
            foreach( var item in AwakenMaterials )
                DungeonRewardItemList.Add( new DungeonRewardItem( item ) );
        }
    }
}

/// <summary>
/// A flat, type-tagged form of one reward element. One constructor per reward class picks the
/// ItemType and decides how ID and Amount are filled.
/// </summary>
public class DungeonRewardItem
{
    public ItemType ItemType;
    /// <summary>
    /// Holds the reward's enum value as an int for identified rewards, and 0 for currency-style
    /// ones.
    /// </summary>
    public int ID;
    public int Amount;

    /// <summary>
    /// Currency-style rewards have no identity, so ID is 0 and Amount is the XML amount. The next
    /// five constructors follow the same rule.
    /// </summary>
    public DungeonRewardItem( DungeonRewardGold item )
    {
        this.ItemType = ItemType.Gold;
        this.ID = 0;
        this.Amount = item.Amount;
    }

    public DungeonRewardItem( DungeonRewardActionPoint item )
    {
        this.ItemType = ItemType.ActionPoint;
        this.ID = 0;
        this.Amount = item.Amount;
    }

    public DungeonRewardItem( DungeonRewardCash item )
    {
        this.ItemType = ItemType.Cash;
        this.ID = 0;
        this.Amount = item.Amount;
    }

    public DungeonRewardItem( DungeonRewardExp item )
    {
        this.ItemType = ItemType.Exp;
        this.ID = 0;
        this.Amount = item.Amount;
    }

    public DungeonRewardItem( DungeonRewardFriendShipPoint item )
    {
        this.ItemType = ItemType.FriendshipPoint;
        this.ID = 0;
        this.Amount = item.Amount;
    }

    public DungeonRewardItem( DungeonRewardHonorPoint item )
    {
        this.ItemType = ItemType.HonorPoint;
        this.ID = 0;
        this.Amount = item.Amount;
    }

    /// <summary>
    /// A character reward always counts as one unit, with its ChrID as the ID. Its Rank attribute
    /// is not carried into this item.
    /// </summary>
    public DungeonRewardItem( DungeonRewardCharacter item )
    {
        this.ItemType = ItemType.Character;
        this.ID = (int)item.ID;
        this.Amount = 1;
    }

    /// <summary>
    /// Equipment and generated-equipment rewards also count as one unit each, with their enum value
    /// as the ID.
    /// </summary>
    public DungeonRewardItem( DungeonRewardEquipment item )
    {
        this.ItemType = ItemType.Equipment;
        this.ID = (int)item.ID;
        this.Amount = 1;
    }

    public DungeonRewardItem( DungeonRewardGenerateEquipment item )
    {
        this.ItemType = ItemType.GenerateEquipment;
        this.ID = (int)item.ID;
        this.Amount = 1;
    }

    /// <summary>
    /// Moon stones and awaken materials keep both their ID and their XML amount.
    /// </summary>
    public DungeonRewardItem( DungeonRewardMoonStone item )
    {
        this.ItemType = ItemType.MoonStone;
        this.ID = (int)item.ID;
        this.Amount = item.Amount;
    }

    public DungeonRewardItem( DungeonRewardAwakenMaterial item )
    {
        this.ItemType = ItemType.AwakenMaterial;
        this.ID = (int)item.ID;
        this.Amount = item.Amount;
    }
}

[System.Serializable]
public class DungeonRewardGold
{
    /// <summary>
    /// A fixed label taken from the enum name. XmlIgnore keeps it out of the XML.
    /// </summary>
    [XmlIgnore]
    public string IDName = ItemType.Gold.ToString();

    [XmlAttribute( "Amount" )]
    public int Amount;
}

[System.Serializable]
public class DungeonRewardActionPoint
{
    [XmlIgnore]
    public string IDName = ItemType.ActionPoint.ToString();

    [XmlAttribute( "Amount" )]
    public int Amount;
}

[System.Serializable]
public class DungeonRewardCash
{
    [XmlIgnore]
    public string IDName = ItemType.Cash.ToString();

    [XmlAttribute( "Amount" )]
    public int Amount;
}

[System.Serializable]
public class DungeonRewardExp
{
    [XmlIgnore]
    public string IDName = ItemType.Exp.ToString();

    [XmlAttribute( "Amount" )]
    public int Amount;
}

[System.Serializable]
public class DungeonRewardFriendShipPoint
{
    /// <summary>
    /// Uses a literal label instead of an enum name.
    /// </summary>
    [XmlIgnore]
    public string IDName = "FriendShipPoint";

    [XmlAttribute( "Amount" )]
    public int Amount;
}

[System.Serializable]
public class DungeonRewardHonorPoint
{
    [XmlIgnore]
    public string IDName = ItemType.HonorPoint.ToString();

    [XmlAttribute( "Amount" )]
    public int Amount;
}

[System.Serializable]
public class DungeonRewardCharacter
{
    /// <summary>
    /// Set only by the Id setter, so it stays null when an element has no Id attribute.
    /// </summary>
    [XmlIgnore]
    public string IDName;

    [XmlAttribute( "Id" )]
    public string SetID
    {
        get { return SymbolData.GetSymbolName( "ChrID_DEFINE", (int)ID ); }
        set 
        { 
            // Maps the Id attribute through the ChrID_DEFINE table. Undefined values are logged
            // but kept.
            ID = (ChrID)SymbolData.GetSymbolID( "ChrID_DEFINE", value );
            IDName = ID.ToString();
            if( System.Enum.IsDefined( ID.GetType(), ID ) == false )
            {
                Debug.LogError( "Symbol( " + value + ") is not a valid value for " + ID.GetType() );
            }
        }
    }
    [XmlIgnore]
    public ChrID ID;

    /// <summary>
    /// The attribute name is lowercase "rank", so the XML must use that exact case or Rank stays 0.
    /// </summary>
    [XmlAttribute( "rank" )]
    public int Rank;
}

[System.Serializable]
public class DungeonRewardEquipment
{
    [XmlIgnore]
    public string IDName;

    [XmlAttribute( "Id" )]
    public string SetID
    {
        get { return SymbolData.GetSymbolName( "EquipmentID_DEFINE", (int)ID ); }
        set 
        {
            // Maps the Id attribute through the EquipmentID_DEFINE table. IDName gets the enum
            // text, and undefined values are logged.
            ID = (EquipmentID)SymbolData.GetSymbolID( "EquipmentID_DEFINE", value );
            IDName = ID.ToString();
            if( System.Enum.IsDefined( ID.GetType(), ID ) == false )
            {
                Debug.LogError( "Symbol( " + value + ") is not a valid value for " + ID.GetType() );
            }
        }
    }
    [XmlIgnore]
    public EquipmentID ID;
}
