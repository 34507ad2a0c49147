/*
 * Holds a table of altar records read from XML and indexes them by ChrID for lookup. XmlSerializer
 * fills ArrayDatas from the repeated AltarData elements under an AltarDatas root. CreateData must
 * then run to build the Datas dictionary, which the serializer skips, before GetData is called.
 * Each AltarData property keeps its value in a private Secure* wrapper field and converts between
 * its enum or int type and int at the property boundary.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot ("AltarDatas")]
public class AltarDatas : GameDataBase
{
	/// <summary>
	/// Filled only by CreateData and null until then, so calling GetData first throws a
	/// NullReferenceException.
	/// </summary>
	[XmlIgnore]
	public Dictionary <ChrID, AltarData> Datas;

	[XmlElement ("AltarData")]
	public AltarData[] ArrayDatas;

	 /// <summary>
	 /// Runs the same duplicate check as CreateData, but into a local dictionary that is thrown
	 /// away, so it only logs repeated IDs and leaves Datas untouched. If ArrayDatas is null, the
	 /// foreach throws.
	 /// </summary>
	 public override void CheckValidityInTool()
	{
		Dictionary <ChrID, AltarData> newDatas = new Dictionary <ChrID, AltarData> ();
		foreach (AltarData tempData in ArrayDatas)
		{
			if (newDatas.ContainsKey (tempData.ID))
			{
				Debug.LogError (" is duplicated : " + tempData.ID);
				continue;
			}
			newDatas.Add (tempData.ID, tempData);
		}
	}

	 /// <summary>
	 /// Replaces Datas with a fresh dictionary on every call, discarding any earlier index. When
	 /// IDs repeat, the first record in array order wins: with matching IDs at positions 0 and 3,
	 /// position 0 is kept and position 3 is logged and skipped.
	 /// </summary>
	 public override void CreateData()
	{
		Datas = new Dictionary <ChrID, AltarData> ();

		foreach (AltarData data in ArrayDatas)
		{
			if (Datas.ContainsKey (data.ID))
			{
				Debug.LogError (" is duplicated : " + data.ID);
				continue;
			}
			Datas.Add (data.ID, data);

		}
		
	}

	/// <summary>
	/// Returns null rather than throwing when the ID is absent or was dropped as a duplicate, so
	/// callers must null-check the result.
	/// </summary>
	public AltarData GetData (ChrID id)
	{
		AltarData data;
		if (Datas.TryGetValue(id, out data))
			return data;
		return null;
	}

}

[System.Serializable]
public class AltarData {

	/// <summary>
	/// Unity serializes this private wrapper through SerializeField. XmlSerializer ignores it and
	/// goes through the public ID property, so an XML load stores the value via SetValue. The field
	/// initializer creates the wrapper before any setter can run.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureChrID m_secureID = new SecureChrID();
	/// <summary>
	/// Read from the Symbol element rather than an element named ID.
	/// </summary>
	[XmlElement("Symbol")]
	public ChrID ID { 
		get{ return (ChrID)m_secureID.GetValue();}
		set{ m_secureID.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureInteger m_secureNoID = new SecureInteger(SecureID.GameData);
	[XmlElement("NoID")]
	public int NoID { 
		get{ return (int)m_secureNoID.GetValue();}
		set{ m_secureNoID.SetValue((int)value);}
	}

	/// <summary>
	/// Four numbered character slots follow, and each RequireChrIdNN is paired with the
	/// ChrIdNNtakeText of the same number. The XML element names use "ID" where the property names
	/// use "Id", for example RequireChrID01 versus RequireChrId01.
	/// </summary>
	[XmlIgnore][SerializeField]
	SecureChrID m_secureRequireChrId01 = new SecureChrID();
	[XmlElement("RequireChrID01")]
	public ChrID RequireChrId01 { 
		get{ return (ChrID)m_secureRequireChrId01.GetValue();}
		set{ m_secureRequireChrId01.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureTakeHeroTextGroupID m_secureChrId01takeText = new SecureTakeHeroTextGroupID();
	[XmlElement("ChrID01TakeText")]
	public TakeHeroTextGroupID ChrId01takeText { 
		get{ return (TakeHeroTextGroupID)m_secureChrId01takeText.GetValue();}
		set{ m_secureChrId01takeText.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRequireChrId02 = new SecureChrID();
	[XmlElement("RequireChrID02")]
	public ChrID RequireChrId02 { 
		get{ return (ChrID)m_secureRequireChrId02.GetValue();}
		set{ m_secureRequireChrId02.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureTakeHeroTextGroupID m_secureChrId02takeText = new SecureTakeHeroTextGroupID();
	[XmlElement("ChrID02TakeText")]
	public TakeHeroTextGroupID ChrId02takeText { 
		get{ return (TakeHeroTextGroupID)m_secureChrId02takeText.GetValue();}
		set{ m_secureChrId02takeText.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRequireChrId03 = new SecureChrID();
	[XmlElement("RequireChrID03")]
	public ChrID RequireChrId03 { 
		get{ return (ChrID)m_secureRequireChrId03.GetValue();}
		set{ m_secureRequireChrId03.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureTakeHeroTextGroupID m_secureChrId03takeText = new SecureTakeHeroTextGroupID();
	[XmlElement("ChrID03TakeText")]
	public TakeHeroTextGroupID ChrId03takeText { 
		get{ return (TakeHeroTextGroupID)m_secureChrId03takeText.GetValue();}
		set{ m_secureChrId03takeText.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureChrID m_secureRequireChrId04 = new SecureChrID();
	[XmlElement("RequireChrID04")]
	public ChrID RequireChrId04 { 
		get{ return (ChrID)m_secureRequireChrId04.GetValue();}
		set{ m_secureRequireChrId04.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureTakeHeroTextGroupID m_secureChrId04takeText = new SecureTakeHeroTextGroupID();
	[XmlElement("ChrID04TakeText")]
	public TakeHeroTextGroupID ChrId04takeText { 
		get{ return (TakeHeroTextGroupID)m_secureChrId04takeText.GetValue();}
		set{ m_secureChrId04takeText.SetValue((int)value);}
	}

	[XmlIgnore][SerializeField]
	SecureInteger m_secureGoldCost = new SecureInteger(SecureID.GameData);
	[XmlElement("GoldCost")]
	public int GoldCost { 
		get{ return (int)m_secureGoldCost.GetValue();}
		set{ m_secureGoldCost.SetValue((int)value);}
	}
}
