/*
 * Keeps the guild dungeon grade table: XmlSerializer fills ArrayDatas from GuildDungeonGradeData
 * elements, CreateData indexes it into Datas by ID, and GetData looks rows up there.
 * CheckValidityInTool repeats the duplicate scan on a throwaway dictionary, so it reports problems
 * without changing state.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GuildDungeonGradeDatas")]
[Serializable]
public class GuildDungeonGradeDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary< GuildDungeonGradeID, GuildDungeonGradeData >		Datas;
	[XmlElement("GuildDungeonGradeData")]
	public GuildDungeonGradeData[]		ArrayDatas;

	public override void CheckValidityInTool()
	{
		Dictionary< GuildDungeonGradeID, GuildDungeonGradeData >	dicData = new Dictionary< GuildDungeonGradeID, GuildDungeonGradeData >();
		foreach ( GuildDungeonGradeData guilddungeongradedata in ArrayDatas )
		{
			if ( dicData.ContainsKey(guilddungeongradedata.ID) == true )
				Debug.LogError( " is duplicated : " + guilddungeongradedata.ID );
			else
				dicData.Add( guilddungeongradedata.ID, guilddungeongradedata );
		}
	}
	public override void CreateData()
	{
		Datas = new Dictionary< GuildDungeonGradeID, GuildDungeonGradeData >();
		foreach ( GuildDungeonGradeData guilddungeongradedata in ArrayDatas )
		{
			// A duplicate ID is logged and skipped, so the first row in array order wins.
			if ( Datas.ContainsKey(guilddungeongradedata.ID) == true )
				Debug.LogError( " is duplicated : " + guilddungeongradedata.ID );
			else
				Datas.Add( guilddungeongradedata.ID, guilddungeongradedata );
		}
	}
	public GuildDungeonGradeData	 GetData( GuildDungeonGradeID id )
	{
		GuildDungeonGradeData	guilddungeongradedata;
		// Reads Datas, which has no initializer and is filled by CreateData, so that call must
		// come first.
		if ( Datas.TryGetValue(id, out guilddungeongradedata) == true )
			return guilddungeongradedata;
		return null;
	}
}
