/*
 * Keeps the guild mission table: XmlSerializer fills ArrayDatas, CreateData builds Datas keyed by
 * ID, and GetData answers lookups from it, so CreateData must come first. CheckValidityInTool
 * repeats the duplicate scan on a local dictionary, only to log.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GuildMissionDatas")]
[Serializable]
public class GuildMissionDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary< GuildMissionID, GuildMissionData >		Datas;
	[XmlElement("GuildMissionData")]
	public GuildMissionData[]		ArrayDatas;

	public override void CheckValidityInTool()
	{
		Dictionary< GuildMissionID, GuildMissionData >	dicData = new Dictionary< GuildMissionID, GuildMissionData >();
		foreach ( GuildMissionData guildmissiondata in ArrayDatas )
		{
			if ( dicData.ContainsKey(guildmissiondata.ID) == true )
				Debug.LogError( " is duplicated : " + guildmissiondata.ID );
			else
				dicData.Add( guildmissiondata.ID, guildmissiondata );
		}
	}
	public override void CreateData()
	{
		Datas = new Dictionary< GuildMissionID, GuildMissionData >();
		foreach ( GuildMissionData guildmissiondata in ArrayDatas )
		{
			// A repeated ID keeps the earlier row; for example, IDs M1, M2, M1 leave two entries.
			if ( Datas.ContainsKey(guildmissiondata.ID) == true )
				Debug.LogError( " is duplicated : " + guildmissiondata.ID );
			else
				Datas.Add( guildmissiondata.ID, guildmissiondata );
		}
	}
	public GuildMissionData	 GetData( GuildMissionID id )
	{
		GuildMissionData	guildmissiondata;
		if ( Datas.TryGetValue(id, out guildmissiondata) == true )
			return guildmissiondata;
		// Returns null for an unknown ID.
		return null;
	}
}
