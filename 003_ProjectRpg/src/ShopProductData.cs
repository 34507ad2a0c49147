/*
 * Loads shop product definitions from XML and indexes them by ShopProductID, the type carried by
 * ShopData.Product and ShopEventData.ShopProductID. ShopProductDatas follows the same load order
 * as the other tables: XmlSerializer fills ArrayDatas, CreateData builds Datas where the first row
 * per ID wins, and GetData looks up that dictionary. Each ShopProductData row gives display text
 * by StringID, seven numbered reward sets and one first-purchase group, each made of an ItemType,
 * an int ID and an int count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRoot( "ShopProductDatas" )]
public class ShopProductDatas : GameDataBase
{
	/// <summary>
	/// Stays null until CreateData runs, so lookups before that throw NullReferenceException rather
	/// than returning null.
	/// </summary>
	[XmlIgnore] public Dictionary< ShopProductID, ShopProductData > Datas;
	/// <summary>
	/// XmlElement on an array puts each ShopProductData element directly under the ShopProductDatas
	/// root, with no wrapping list element.
	/// </summary>
	[XmlElement( "ShopProductData" )] public ShopProductData[] ArrayDatas;

	public override void CheckValidityInTool()
	{
		// Only scans for duplicate IDs: each repeat is logged and no dictionary is kept.
		Dictionary< ShopProductID, ShopProductData > datas = new Dictionary< ShopProductID, ShopProductData >();

		foreach( ShopProductData data in ArrayDatas )
		{
			// Rows with IDs P, Q, P, P log two errors, one for each extra P.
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
		// A new dictionary on each call, so entries removed from ArrayDatas do not linger from an
		// earlier run.
		Datas = new Dictionary< ShopProductID, ShopProductData >();

		foreach( ShopProductData data in ArrayDatas )
		{
			// Skipping repeats keeps Add from throwing. For IDs P, Q, P the stored P is the first
			// row, and the later row's rewards are never used.
			if( Datas.ContainsKey( data.ID ) == true )
			{
				UnityEngine.Debug.LogError( " is duplicated : " + data.ID );
				continue;
			}

			Datas.Add( data.ID, data );
		}
	}

	public ShopProductData GetData( ShopProductID id )
	{
		ShopProductData data;

		// Returns null on a miss, so callers resolving a ShopData.Product must handle that case.
		if( Datas.TryGetValue( id, out data ) == true )
			return data;

		return null;
	}
}

/// <summary>
/// Unity serializes the private wrappers, while XmlSerializer ignores them and goes through the
/// public properties. Each XML element therefore reaches its wrapper through a property setter, and
/// an absent element leaves that wrapper as its field initializer made it.
/// </summary>
[System.Serializable]
public class ShopProductData
{
	//심볼(ShopProductID)
	[XmlIgnore][SerializeField] private SecureShopProductID m_secureID       = new SecureShopProductID();
	/// <summary>
	/// The getter casts the stored int back to the enum without checking that it names a defined
	/// member.
	/// </summary>
	[XmlElement( "Symbol" )]	public ShopProductID ID
	{
		get { return( ShopProductID )m_secureID.GetValue(); }
		set { m_secureID.SetValue( (int)value ); }
	}

	//제품 아이콘(스트링)
	[XmlElement( "ProductIcon" )]	public string ProductIcon;

	//제품 이름(StringID)
	[XmlIgnore][SerializeField] private SecureStringID m_secureProductName = new SecureStringID();
	/// <summary>
	/// ProductName, ProductDesc and ProductGiveNum are StringID keys, not text. ProductGiveNum is
	/// its own key and is not computed from the item counts below.
	/// </summary>
	[XmlElement( "ProductName" )]	public StringID ProductName
	{
		get { return( StringID )m_secureProductName.GetValue(); }
		set { m_secureProductName.SetValue( (int)value ); }
	}

	//제품 상세(StringID)
	[XmlIgnore][SerializeField] private SecureStringID m_secureProductDesc = new SecureStringID();
	[XmlElement( "ProductDesc" )]	public StringID ProductDesc
	{
		get { return( StringID )m_secureProductDesc.GetValue(); }
		set { m_secureProductDesc.SetValue( (int)value ); }
	}

	//지급 수량 텍스트(StringID)
	[XmlIgnore][SerializeField] private SecureStringID m_secureProductGiveNum = new SecureStringID();
	[XmlElement( "ProductGiveNum" )]	public StringID ProductGiveNum
	{
		get { return( StringID )m_secureProductGiveNum.GetValue(); }
		set { m_secureProductGiveNum.SetValue( (int)value ); }
	}

	//상품 설정세트 1 획득재화 종류(ItemType)
	[XmlIgnore][SerializeField] private SecureItemType m_secureProductSet01itemType = new SecureItemType();
	/// <summary>
	/// The XML names use "ItemType", "ItemID" and "ItemNum" while the properties spell "itemType"
	/// and so on. XmlElement fixes the element name, so renaming a property does not change the XML
	/// it reads.
	/// </summary>
	[XmlElement( "ProductSet01ItemType" )]	public ItemType ProductSet01itemType
	{
		get { return( ItemType )m_secureProductSet01itemType.GetValue(); }
		set { m_secureProductSet01itemType.SetValue( (int)value ); }
	}

	//상품 설정세트 1 획득재화 아이템ID(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet01itemID = new SecureInteger( SecureID.GameData );
	/// <summary>
	/// A plain int rather than a typed key, so no enum cast applies and nothing here checks it
	/// against any table.
	/// </summary>
	[XmlElement( "ProductSet01ItemID" )]	public int ProductSet01itemID
	{
		get { return m_secureProductSet01itemID.GetValue(); }
		set { m_secureProductSet01itemID.SetValue( value ); }
	}

	//상품 설정세트 1 획득재화 아이템수(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet01itemNum = new SecureInteger( SecureID.GameData );
	/// <summary>
	/// Counts are stored as given. Neither the setter nor the loader rejects zero or negative
	/// values.
	/// </summary>
	[XmlElement( "ProductSet01ItemNum" )]	public int ProductSet01itemNum
	{
		get { return m_secureProductSet01itemNum.GetValue(); }
		set { m_secureProductSet01itemNum.SetValue( value ); }
	}

	//상품 설정세트 2 획득재화 종류(ItemType)
	[XmlIgnore][SerializeField] private SecureItemType m_secureProductSet02itemType = new SecureItemType();
	/// <summary>
	/// Sets 2 to 7 repeat set 1's three-property pattern. Each property has its own wrapper, so the
	/// sets are independent, and a set whose elements are missing from the XML is never written by
	/// XmlSerializer.
	/// </summary>
	[XmlElement( "ProductSet02ItemType" )]	public ItemType ProductSet02itemType
	{
		get { return( ItemType )m_secureProductSet02itemType.GetValue(); }
		set { m_secureProductSet02itemType.SetValue( (int)value ); }
	}

	//상품 설정세트 2 획득재화 아이템ID(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet02itemID = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet02ItemID" )]	public int ProductSet02itemID
	{
		get { return m_secureProductSet02itemID.GetValue(); }
		set { m_secureProductSet02itemID.SetValue( value ); }
	}

	//상품 설정세트 2 획득재화 아이템수(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet02itemNum = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet02ItemNum" )]	public int ProductSet02itemNum
	{
		get { return m_secureProductSet02itemNum.GetValue(); }
		set { m_secureProductSet02itemNum.SetValue( value ); }
	}

	//상품 설정세트 3 획득재화 종류(ItemType)
	[XmlIgnore][SerializeField] private SecureItemType m_secureProductSet03itemType = new SecureItemType();
	[XmlElement( "ProductSet03ItemType" )]	public ItemType ProductSet03itemType
	{
		get { return( ItemType )m_secureProductSet03itemType.GetValue(); }
		set { m_secureProductSet03itemType.SetValue( (int)value ); }
	}

	//상품 설정세트 3 획득재화 아이템ID(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet03itemID = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet03ItemID" )]	public int ProductSet03itemID
	{
		get { return m_secureProductSet03itemID.GetValue(); }
		set { m_secureProductSet03itemID.SetValue( value ); }
	}

	//상품 설정세트 3 획득재화 아이템수(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet03itemNum = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet03ItemNum" )]	public int ProductSet03itemNum
	{
		get { return m_secureProductSet03itemNum.GetValue(); }
		set { m_secureProductSet03itemNum.SetValue( value ); }
	}

	//상품 설정세트 4 획득재화 종류(ItemType)
	[XmlIgnore][SerializeField] private SecureItemType m_secureProductSet04itemType = new SecureItemType();
	[XmlElement( "ProductSet04ItemType" )]	public ItemType ProductSet04itemType
	{
		get { return( ItemType )m_secureProductSet04itemType.GetValue(); }
		set { m_secureProductSet04itemType.SetValue( (int)value ); }
	}

	//상품 설정세트 4 획득재화 아이템ID(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet04itemID = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet04ItemID" )]	public int ProductSet04itemID
	{
		get { return m_secureProductSet04itemID.GetValue(); }
		set { m_secureProductSet04itemID.SetValue( value ); }
	}

	//상품 설정세트 4 획득재화 아이템수(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet04itemNum = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet04ItemNum" )]	public int ProductSet04itemNum
	{
		get { return m_secureProductSet04itemNum.GetValue(); }
		set { m_secureProductSet04itemNum.SetValue( value ); }
	}

	//상품 설정세트 5 획득재화 종류(ItemType)
	[XmlIgnore][SerializeField] private SecureItemType m_secureProductSet05itemType = new SecureItemType();
	[XmlElement( "ProductSet05ItemType" )]	public ItemType ProductSet05itemType
	{
		get { return( ItemType )m_secureProductSet05itemType.GetValue(); }
		set { m_secureProductSet05itemType.SetValue( (int)value ); }
	}

	//상품 설정세트 5 획득재화 아이템ID(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet05itemID = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet05ItemID" )]	public int ProductSet05itemID
	{
		get { return m_secureProductSet05itemID.GetValue(); }
		set { m_secureProductSet05itemID.SetValue( value ); }
	}

	//상품 설정세트 5 획득재화 아이템수(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet05itemNum = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet05ItemNum" )]	public int ProductSet05itemNum
	{
		get { return m_secureProductSet05itemNum.GetValue(); }
		set { m_secureProductSet05itemNum.SetValue( value ); }
	}

	//상품 설정세트 6 획득재화 종류(ItemType)
	[XmlIgnore][SerializeField] private SecureItemType m_secureProductSet06itemType = new SecureItemType();
	[XmlElement( "ProductSet06ItemType" )]	public ItemType ProductSet06itemType
	{
		get { return( ItemType )m_secureProductSet06itemType.GetValue(); }
		set { m_secureProductSet06itemType.SetValue( (int)value ); }
	}

	//상품 설정세트 6 획득재화 아이템ID(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet06itemID = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet06ItemID" )]	public int ProductSet06itemID
	{
		get { return m_secureProductSet06itemID.GetValue(); }
		set { m_secureProductSet06itemID.SetValue( value ); }
	}

	//상품 설정세트 6 획득재화 아이템수(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet06itemNum = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet06ItemNum" )]	public int ProductSet06itemNum
	{
		get { return m_secureProductSet06itemNum.GetValue(); }
		set { m_secureProductSet06itemNum.SetValue( value ); }
	}

	//상품 설정세트 7 획득재화 종류(ItemType)
	[XmlIgnore][SerializeField] private SecureItemType m_secureProductSet07itemType = new SecureItemType();
	/// <summary>
	/// Set 7 is the last one. Adding an eighth set means adding a new wrapper field, property and
	/// XmlElement name together.
	/// </summary>
	[XmlElement( "ProductSet07ItemType" )]	public ItemType ProductSet07itemType
	{
		get { return( ItemType )m_secureProductSet07itemType.GetValue(); }
		set { m_secureProductSet07itemType.SetValue( (int)value ); }
	}

	//상품 설정세트 7 획득재화 아이템ID(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet07itemID = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet07ItemID" )]	public int ProductSet07itemID
	{
		get { return m_secureProductSet07itemID.GetValue(); }
		set { m_secureProductSet07itemID.SetValue( value ); }
	}

	//상품 설정세트 7 획득재화 아이템수(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureProductSet07itemNum = new SecureInteger( SecureID.GameData );
	[XmlElement( "ProductSet07ItemNum" )]	public int ProductSet07itemNum
	{
		get { return m_secureProductSet07itemNum.GetValue(); }
		set { m_secureProductSet07itemNum.SetValue( value ); }
	}

	//첫 구입 보수 재화 종류(ItemType)
	[XmlIgnore][SerializeField] private SecureItemType m_secureFirstPurchaseItemType = new SecureItemType();
	/// <summary>
	/// The first-purchase reward uses the same type, ID and count trio as the sets but is a
	/// separate group. This class does not decide when it is granted.
	/// </summary>
	[XmlElement( "FirstPurchaseItemType" )]	public ItemType FirstPurchaseItemType
	{
		get { return( ItemType )m_secureFirstPurchaseItemType.GetValue(); }
		set { m_secureFirstPurchaseItemType.SetValue( (int)value ); }
	}

	//첫 구입 보수 아이템ID(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureFirstPurchaseItemID = new SecureInteger( SecureID.GameData );
	[XmlElement( "FirstPurchaseItemID" )]	public int FirstPurchaseItemID
	{
		get { return m_secureFirstPurchaseItemID.GetValue(); }
		set { m_secureFirstPurchaseItemID.SetValue( value ); }
	}

	//첫 구입 보수 아이템수(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureFirstPurchaseItemNum = new SecureInteger( SecureID.GameData );
	/// <summary>
	/// Like the set counts, this value is stored unchecked.
	/// </summary>
	[XmlElement( "FirstPurchaseItemNum" )]	public int FirstPurchaseItemNum
	{
		get { return m_secureFirstPurchaseItemNum.GetValue(); }
		set { m_secureFirstPurchaseItemNum.SetValue( value ); }
	}

}
