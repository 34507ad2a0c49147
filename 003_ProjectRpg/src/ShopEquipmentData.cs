/*
 * Loads equipment shop rows from XML and indexes them by SetItemID in the same way as the other
 * shop tables. XmlSerializer fills ArrayDatas, CreateData builds Datas keeping the first row per
 * ID and logging repeats, and GetData returns null for a missing ID or throws if CreateData has
 * not run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRoot( "ShopEquipmentDatas" )]
public class ShopEquipmentDatas : GameDataBase
{
	[XmlIgnore] public Dictionary< SetItemID, ShopEquipmentData > Datas;
	[XmlElement( "ShopEquipmentData" )] public ShopEquipmentData[] ArrayDatas;

	public override void CheckValidityInTool()
	{
		Dictionary< SetItemID, ShopEquipmentData > datas = new Dictionary< SetItemID, ShopEquipmentData >();

		foreach( ShopEquipmentData data in ArrayDatas )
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
		Datas = new Dictionary< SetItemID, ShopEquipmentData >();

		foreach( ShopEquipmentData data in ArrayDatas )
		{
			// Because rows are keyed by SetItemID, two rows for one set item keep only the first.
			if( Datas.ContainsKey( data.ID ) == true )
			{
				UnityEngine.Debug.LogError( " is duplicated : " + data.ID );
				continue;
			}

			Datas.Add( data.ID, data );
		}
	}

	public ShopEquipmentData GetData( SetItemID id )
	{
		ShopEquipmentData data;

		if( Datas.TryGetValue( id, out data ) == true )
			return data;

		return null;
	}
}

[System.Serializable]
public class ShopEquipmentData
{
	//심볼(SetItemID)
	[XmlIgnore][SerializeField] private SecureSetItemID m_secureID       = new SecureSetItemID();
	[XmlElement( "Symbol" )]	public SetItemID ID
	{
		get { return( SetItemID )m_secureID.GetValue(); }
		set { m_secureID.SetValue( (int)value ); }
	}

	//No(수치)
	[XmlIgnore][SerializeField] private SecureInteger m_secureNoID = new SecureInteger( SecureID.GameData );
	/// <summary>
	/// NoID is wrapped like the other numbers but is not used as a key, so rows may repeat its
	/// value.
	/// </summary>
	[XmlElement( "NoID" )]	public int NoID
	{
		get { return m_secureNoID.GetValue(); }
		set { m_secureNoID.SetValue( value ); }
	}

}
