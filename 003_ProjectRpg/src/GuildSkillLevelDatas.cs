/*
 * Indexes guild skill level rows by ID after XmlSerializer has filled ArrayDatas from
 * GuildSkillLevelData elements. CreateData must run before GetData, which returns null for an
 * unknown ID. CheckValidityInTool does the duplicate scan into a throwaway dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GuildSkillLevelDatas")]
[Serializable]
public class GuildSkillLevelDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary< GuildSkillLevelID, GuildSkillLevelData >		Datas;
	[XmlElement("GuildSkillLevelData")]
	public GuildSkillLevelData[]		ArrayDatas;

	public override void CheckValidityInTool()
	{
		Dictionary< GuildSkillLevelID, GuildSkillLevelData >	dicData = new Dictionary< GuildSkillLevelID, GuildSkillLevelData >();
		foreach ( GuildSkillLevelData guildskilllevel in ArrayDatas )
		{
			if ( dicData.ContainsKey(guildskilllevel.ID) == true )
				Debug.LogError( " is duplicated : " + guildskilllevel.ID );
			else
				dicData.Add( guildskilllevel.ID, guildskilllevel );
		}
	}
	public override void CreateData()
	{
		Datas = new Dictionary< GuildSkillLevelID, GuildSkillLevelData >();
		foreach ( GuildSkillLevelData guildskilllevel in ArrayDatas )
		{
			// On a duplicate ID the earlier row stays and the later one is only logged: IDs 1, 2,
			// 1 give two entries.
			if ( Datas.ContainsKey(guildskilllevel.ID) == true )
				Debug.LogError( " is duplicated : " + guildskilllevel.ID );
			else
				Datas.Add( guildskilllevel.ID, guildskilllevel );
		}
	}
	public GuildSkillLevelData	 GetData( GuildSkillLevelID id )
	{
		GuildSkillLevelData	guildskilllevel;
		if ( Datas.TryGetValue(id, out guildskilllevel) == true )
			return guildskilllevel;
		return null;
	}
}
