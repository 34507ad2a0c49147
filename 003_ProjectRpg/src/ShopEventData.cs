/*
 * Loads shop event rows from XML and indexes them by ShopEventDataID, the type that
 * ShopData.ShopEventID holds. CreateData must run before GetData; it keeps the first row per ID
 * and logs later ones, while CheckValidityInTool only logs. Each row points to text through
 * StringID values and to a product through a ShopProductID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRoot( "ShopEventDatas" )]
public class ShopEventDatas : GameDataBase
{
	[XmlIgnore] public Dictionary< ShopEventDataID, ShopEventData > Datas;
	[XmlElement( "ShopEventData" )] public ShopEventData[] ArrayDatas;

	public override void CheckValidityInTool()
	{
		// This dictionary is only for checking: it is built and then discarded, so it neither sets
		// nor clears Datas.
		Dictionary< ShopEventDataID, ShopEventData > datas = new Dictionary< ShopEventDataID, ShopEventData >();

		foreach( ShopEventData data in ArrayDatas )
		{
			if( datas.ContainsKey( data.ID ) == true )
			{
				UnityEngine.Debug.LogError( " is duplicated : " + data.ID );
				continue;
			}

			datas.Add( data.ID, data );
		}
	}

	public override void CreateData()
	{
		Datas = new Dictionary< ShopEventDataID, ShopEventData >();

		foreach( ShopEventData data in ArrayDatas )
		{
			if( Datas.ContainsKey( data.ID ) == true )
			{
				UnityEngine.Debug.LogError( " is duplicated : " + data.ID );
				continue;
			}

			Datas.Add( data.ID, data );
		}
	}

	public ShopEventData GetData( ShopEventDataID id )
	{
		ShopEventData data;

		// For a duplicated ID this returns the first row in ArrayDatas, and an unknown ID gives
		// null.
		if( Datas.TryGetValue( id, out data ) == true )
			return data;

		return null;
	}
}

[System.Serializable]
public class ShopEventData
{
	//심볼(ShopEventID)
	[XmlIgnore][SerializeField] private SecureShopEventDataID m_secureID       = new SecureShopEventDataID();
	[XmlElement( "Symbol" )]	public ShopEventDataID ID
	{
		get { return( ShopEventDataID )m_secureID.GetValue(); }
		set { m_secureID.SetValue( (int)value ); }
	}

	//이름(StringID)
	[XmlIgnore][SerializeField] private SecureStringID m_secureName       = new SecureStringID();
	/// <summary>
	/// Name and Desc store StringID keys as ints in their wrappers. Turning them into text is left
	/// to callers.
	/// </summary>
	[XmlElement( "Name" )]	public StringID Name
	{
		get { return( StringID )m_secureName.GetValue(); }
		set { m_secureName.SetValue( (int)value ); }
	}

	//Icon(이미지 이름)
	[XmlElement( "Icon" )]	public string Icon;

	//설명(StringID)
	[XmlIgnore][SerializeField] private SecureStringID m_secureDesc       = new SecureStringID();
	[XmlElement( "Desc" )]	public StringID Desc
	{
		get { return( StringID )m_secureDesc.GetValue(); }
		set { m_secureDesc.SetValue( (int)value ); }
	}

	//ShopProductID(ShopProductID)
	[XmlIgnore][SerializeField] private SecureShopProductID m_secureShopProductID = new SecureShopProductID();
	[XmlElement( "ShopProductID" )]	public ShopProductID ShopProductID
	{
		get { return( ShopProductID )m_secureShopProductID.GetValue(); }
		set { m_secureShopProductID.SetValue( (int)value ); }
	}

	//IsFixed(플래그)
	[XmlIgnore][SerializeField] private SecureBool m_secureIsFixed = new SecureBool( SecureID.GameData );
	/// <summary>
	/// Under XmlSerializer this element must hold an xsd:boolean value (true, false, 1 or 0), or
	/// deserialization fails.
	/// </summary>
	[XmlElement( "IsFixed"  )]	public bool IsFixed
	{
		get { return m_secureIsFixed.GetValue(); }
		set { m_secureIsFixed.SetValue( value ); }
	}

}
