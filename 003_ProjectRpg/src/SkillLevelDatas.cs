/*
 * Loads SkillLevelData rows from XML into ArrayDatas. CreateData then indexes them by SkillID,
 * keeping the first row per ID and logging later ones. GetData returns the stored row or null, and
 * throws if CreateData has not yet run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable]
[XmlRoot( "SkillLevelDatas" )]
public class SkillLevelDatas : GameDataBase
{
	[XmlIgnore] public Dictionary< SkillID, SkillLevelData > Datas;
	[XmlElement( "SkillLevelData" )] public SkillLevelData[] ArrayDatas;

	public override void CheckValidityInTool()
	{
		Dictionary< SkillID, SkillLevelData > datas = new Dictionary< SkillID, SkillLevelData >();

		foreach( SkillLevelData data in ArrayDatas )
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
		Datas = new Dictionary< SkillID, SkillLevelData >();

		foreach( SkillLevelData data in ArrayDatas )
		{
			if( Datas.ContainsKey( data.ID ) == true )
			{
				// The log text names only the ID, not this table, so the same message can come
				// from any of these loaders.
				UnityEngine.Debug.LogError( " is duplicated : " + data.ID );
				continue;
			}

			Datas.Add( data.ID, data );
		}
	}

	public SkillLevelData GetData( SkillID id )
	{
		SkillLevelData data;

		if( Datas.TryGetValue( id, out data ) == true )
			return data;

		return null;
	}
}
