/*
 * Loads shop entries from XML and indexes them by ShopDataID. XmlSerializer fills ArrayDatas from
 * ShopData elements under a ShopDatas root, CreateData copies them into Datas keeping the first
 * entry per ID and logging later ones, and GetData reads only from Datas. CheckValidityInTool runs
 * the same duplicate scan but keeps nothing. Each numeric or ID column of ShopData lives in a
 * private Secure wrapper reached through a casting property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRoot( "ShopDatas" )]
public class ShopDatas : GameDataBase
{
	/// <summary>
	/// Null until CreateData runs, so calling GetData first throws NullReferenceException instead
	/// of returning null.
	/// </summary>
	[XmlIgnore] public Dictionary< ShopDataID, ShopData > Datas;
	[XmlElement( "ShopData" )] public ShopData[] ArrayDatas;

	public override void CheckValidityInTool()
	{
		// This dictionary exists only to detect duplicates and is dropped on return, so the check
		// leaves Datas untouched.
		Dictionary< ShopDataID, ShopData > datas = new Dictionary< ShopDataID, ShopData >();

		foreach( ShopData data in ArrayDatas )
		{
			// For IDs A, B, A one error is logged for the second A and the loop goes on, so every
			// repeat is reported. A null ArrayDatas or a null element throws instead.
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
		// Replaces any earlier dictionary, so a second CreateData rebuilds from ArrayDatas rather
		// than adding to old entries.
		Datas = new Dictionary< ShopDataID, ShopData >();

		foreach( ShopData data in ArrayDatas )
		{
			// The first occurrence wins: for IDs A, B, A the dictionary ends with two entries.
			// Skipping the repeat also keeps Dictionary.Add from throwing ArgumentException.
			if( Datas.ContainsKey( data.ID ) == true )
			{
				UnityEngine.Debug.LogError( " is duplicated : " + data.ID );
				continue;
			}

			Datas.Add( data.ID, data );
		}
	}

	public ShopData GetData( ShopDataID id )
	{
		ShopData data;

		// A missing ID yields null, so callers must check the result.
		if( Datas.TryGetValue( id, out data ) == true )
			return data;

		return null;
	}
}

/// <summary>
/// Unity serializes the private SerializeField wrappers and the public string fields, while
/// XmlSerializer skips the XmlIgnore wrappers and reads and writes the public properties instead.
/// </summary>
[System.Serializable]
public class ShopData
{
	//심볼(ShopDataID)
	[XmlIgnore][SerializeField] private SecureShopDataID m_secureID       = new SecureShopDataID();
	/// <summary>
	/// The setter stores the enum as an int and the getter casts it back, so a number with no
	/// defined enum member still comes back as that number.
	/// </summary>
	[XmlElement( "Symbol" )]	public ShopDataID ID
	{
		get { return( ShopDataID )m_secureID.GetValue(); }
		set { m_secureID.SetValue( (int)value ); }
	}

	//구매진영(ShopType)
	[XmlIgnore][SerializeField] private SecureShopType m_secureSection    = new SecureShopType();
	[XmlElement( "Section" )]	public ShopType Section
	{
		get { return( ShopType )m_secureSection.GetValue(); }
		set { m_secureSection.SetValue( (int)value ); }
	}

	//구매상품(ShopProductID)
	[XmlIgnore][SerializeField] private SecureShopProductID m_secureProduct    = new SecureShopProductID();
	/// <summary>
	/// Holds a ShopProductID, the key type of ShopProductDatas.
	/// </summary>
	[XmlElement( "Product" )]	public ShopProductID Product
	{
		get { return( ShopProductID )m_secureProduct.GetValue(); }
		set { m_secureProduct.SetValue( (int)value ); }
	}

	//MarketID(스트링)
	[XmlElement( "MarketID" )]	public string MarketID;

	//결제방식(명예의 결정)(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_securePaymentTypeHonor = new SecureInteger( SecureID.GameData );
	[XmlElement( "PaymentTypeHonor" )]	public int PaymentTypeHonor
	{
		get { return m_securePaymentTypeHonor.GetValue(); }
		set { m_securePaymentTypeHonor.SetValue( value ); }
	}

	//결제방식(캐시)(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_securePaymentTypeCash = new SecureInteger( SecureID.GameData );
	[XmlElement( "PaymentTypeCash" )]	public int PaymentTypeCash
	{
		get { return m_securePaymentTypeCash.GetValue(); }
		set { m_securePaymentTypeCash.SetValue( value ); }
	}

	//결제방식(실제 통화 결정)(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_securePaymentTypeRealMoney = new SecureInteger( SecureID.GameData );
	[XmlElement( "PaymentTypeRealMoney" )]	public int PaymentTypeRealMoney
	{
		get { return m_securePaymentTypeRealMoney.GetValue(); }
		set { m_securePaymentTypeRealMoney.SetValue( value ); }
	}

	//Price_AppleStore(String)
	[XmlElement( "Price_AppleStore" )]	public string PriceAppleStore;

	//Price_PlayStore(String)
	[XmlElement( "Price_PlayStore" )]	public string PricePlayStore;

	//Price_MyCard(String)
	[XmlElement( "Price_MyCard" )]	public string PriceMyCard;

	//InappPurchaseProductID(코드)
	[XmlElement( "InappPurchaseProductID" )]	public string InappPurchaseProductID;

	//결제방식(우정 포인트)(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_securePaymentTypeFriendshipPoint = new SecureInteger( SecureID.GameData );
	[XmlElement( "PaymentTypeFriendshipPoint" )]	public int PaymentTypeFriendshipPoint
	{
		get { return m_securePaymentTypeFriendshipPoint.GetValue(); }
		set { m_securePaymentTypeFriendshipPoint.SetValue( value ); }
	}

	//결제방식(길드 상점 포인트)(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_securePaymentTypeGuildShopPoint = new SecureInteger( SecureID.GameData );
	[XmlElement( "PaymentTypeGuildShopPoint" )]	public int PaymentTypeGuildShopPoint
	{
		get { return m_securePaymentTypeGuildShopPoint.GetValue(); }
		set { m_securePaymentTypeGuildShopPoint.SetValue( value ); }
	}

	//리셋 주기(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureResetTerm = new SecureInteger( SecureID.GameData );
	[XmlElement( "ResetTerm" )]	public int ResetTerm
	{
		get { return m_secureResetTerm.GetValue(); }
		set { m_secureResetTerm.SetValue( value ); }
	}

	//구매 획득 가능수(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_securePossibleBuyCount = new SecureInteger( SecureID.GameData );
	[XmlElement( "PossibleBuyCount" )]	public int PossibleBuyCount
	{
		get { return m_securePossibleBuyCount.GetValue(); }
		set { m_securePossibleBuyCount.SetValue( value ); }
	}

	//공유할 구입 상품 ID(ShopDataID)
	[XmlIgnore][SerializeField] private SecureShopDataID m_secureShareShopDataID = new SecureShopDataID();
	/// <summary>
	/// Uses the same key type as ID, so it can be passed back to GetData, which returns null if no
	/// entry has that ID.
	/// </summary>
	[XmlElement( "ShareShopDataID" )]	public ShopDataID ShareShopDataID
	{
		get { return( ShopDataID )m_secureShareShopDataID.GetValue(); }
		set { m_secureShareShopDataID.SetValue( (int)value ); }
	}

	//ShopEventID(ShopEventID)
	[XmlIgnore][SerializeField] private SecureShopEventDataID m_secureShopEventID = new SecureShopEventDataID();
	[XmlElement( "ShopEventID" )]	public ShopEventDataID ShopEventID
	{
		get { return( ShopEventDataID )m_secureShopEventID.GetValue(); }
		set { m_secureShopEventID.SetValue( (int)value ); }
	}

}
