/*
 * Indexes the guild emblem pattern table by ID after XmlSerializer has filled ArrayDatas.
 * CreateData builds Datas and must precede any GetData call, which returns null for an ID that is
 * not present. CheckValidityInTool does the same duplicate check against a local dictionary that
 * is then discarded.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GuildEmblemPatterns")]
[Serializable]
public class GuildEmblemPatterns : GameDataBase
{
	[XmlIgnore]
	public Dictionary< GuildEmblemPatternID, GuildEmblemPattern >		Datas;
	[XmlElement("GuildEmblemPattern")]
	public GuildEmblemPattern[]		ArrayDatas;

	public override void CheckValidityInTool()
	{
		Dictionary< GuildEmblemPatternID, GuildEmblemPattern >	dicData = new Dictionary< GuildEmblemPatternID, GuildEmblemPattern >();
		foreach ( GuildEmblemPattern guildemblempattern in ArrayDatas )
		{
			if ( dicData.ContainsKey(guildemblempattern.ID) == true )
				Debug.LogError( " is duplicated : " + guildemblempattern.ID );
			else
				dicData.Add( guildemblempattern.ID, guildemblempattern );
		}
	}
	public override void CreateData()
	{
		Datas = new Dictionary< GuildEmblemPatternID, GuildEmblemPattern >();
		foreach ( GuildEmblemPattern guildemblempattern in ArrayDatas )
		{
			// Duplicates are reported through the Unity log rather than thrown, so loading
			// continues; with IDs X, Y, X, Datas ends with two entries.
			if ( Datas.ContainsKey(guildemblempattern.ID) == true )
				Debug.LogError( " is duplicated : " + guildemblempattern.ID );
			else
				Datas.Add( guildemblempattern.ID, guildemblempattern );
		}
	}
	public GuildEmblemPattern	 GetData( GuildEmblemPatternID id )
	{
		GuildEmblemPattern	guildemblempattern;
		if ( Datas.TryGetValue(id, out guildemblempattern) == true )
			return guildemblempattern;
		return null;
	}
}
