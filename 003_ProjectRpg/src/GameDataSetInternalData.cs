/// <summary>
/// Loads XML game data tables and turns them into lookups keyed by ID. XmlSerializer fills each
/// container's ArrayDatas from repeated elements under the root named in XmlRoot.
/// CheckValidityInTool scans that array for duplicate IDs and only logs them. CreateData builds the
/// Datas dictionary, keeping the first row for each ID and logging any later one. GetData reads
/// from Datas, so CreateData must run first. Row classes keep most values in private wrapper
/// fields, hidden from XML but kept by Unity, and expose them through properties that XmlSerializer
/// reads and writes.
/// </summary>
[System.Serializable]
public class StringData
{
	/// <summary>
	/// One row of localized text, with one string and one font size per language suffix. The text
	/// fields are plain public strings, while the ID and every font size go through wrapper
	/// objects.
	/// </summary>
	[System.Xml.Serialization.XmlElement("StringKor"		)]		public string StringKor;
	[System.Xml.Serialization.XmlElement("StringEng"		)]		public string StringEng;
	[System.Xml.Serialization.XmlElement("StringJpn"		)]		public string StringJpn;
	[System.Xml.Serialization.XmlElement("StringChnTra"	)]		public string StringChnTra;
	[System.Xml.Serialization.XmlElement("StringChnSim"	)]		public string StringChnSim;
	[System.Xml.Serialization.XmlElement("StringEsp"		)]		public string StringEsp;
	[System.Xml.Serialization.XmlElement("StringFra"		)]		public string StringFra;
	[System.Xml.Serialization.XmlElement("StringDeu"		)]		public string StringDeu;
	[System.Xml.Serialization.XmlElement("StringTha"		)]		public string StringTha;
	[System.Xml.Serialization.XmlElement("StringVnm"		)]		public string StringVnm;
	/// <summary>
	/// XmlIgnore keeps the wrapper object itself out of the XML, and SerializeField lets Unity
	/// persist this private field. The XML value reaches it only through the ID property below.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureStringID m_secureID = new SecureStringID();
	/// <summary>
	/// The "Symbol" element maps to this property, so XmlSerializer calls the setter while reading.
	/// The setter stores the enum as int and the getter casts the stored int back to StringID.
	/// Other tables use this same StringID type to point at a text row.
	/// </summary>
	[System.Xml.Serialization.XmlElement("Symbol"					)]	public StringID ID { get { return (StringID)m_secureID.GetValue(); } set { m_secureID.SetValue((int)value); } }
	/// <summary>
	/// Each font size pairs a SecureInteger built with SecureID.GameData with an int property named
	/// after the same language suffix. The next nine pairs repeat this for the other suffixes.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureKorFontSize = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("KorFontSize"				)]	public int KorFontSize { get { return m_secureKorFontSize.GetValue(); } set { m_secureKorFontSize.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureEngFontSize = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("EngFontSize"				)]	public int EngFontSize { get { return m_secureEngFontSize.GetValue(); } set { m_secureEngFontSize.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureJpnFontSize = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("JpnFontSize"				)]	public int JpnFontSize { get { return m_secureJpnFontSize.GetValue(); } set { m_secureJpnFontSize.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureChnTraFontSize = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("ChnTraFontSize"			)]	public int ChnTraFontSize { get { return m_secureChnTraFontSize.GetValue(); } set { m_secureChnTraFontSize.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureChnSimFontSize = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("ChnSimFontSize"			)]	public int ChnSimFontSize { get { return m_secureChnSimFontSize.GetValue(); } set { m_secureChnSimFontSize.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureEspFontSize = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("EspFontSize"				)]	public int EspFontSize { get { return m_secureEspFontSize.GetValue(); } set { m_secureEspFontSize.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureFraFontSize = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("FraFontSize"				)]	public int FraFontSize { get { return m_secureFraFontSize.GetValue(); } set { m_secureFraFontSize.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureDeuFontSize = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("DeuFontSize"				)]	public int DeuFontSize { get { return m_secureDeuFontSize.GetValue(); } set { m_secureDeuFontSize.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureThaFontSize = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("ThaFontSize"				)]	public int ThaFontSize { get { return m_secureThaFontSize.GetValue(); } set { m_secureThaFontSize.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureVnmFontSize = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("VnmFontSize"				)]	public int VnmFontSize { get { return m_secureVnmFontSize.GetValue(); } set { m_secureVnmFontSize.SetValue(value); } }
}

/// <summary>
/// Container for StripCostData rows. The three members below follow the same validate, build and
/// look-up pattern as every other container in this file.
/// </summary>
[System.Serializable][System.Xml.Serialization.XmlRoot("StripCostDatas")]
public class StripCostDatas : GameDataBase
{
	/// <summary>
	/// XmlIgnore keeps the lookup out of the XML. It stays null until CreateData assigns it, and
	/// GetData depends on it.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]								public	System.Collections.Generic.Dictionary<StripCostID, StripCostData> Datas;
	/// <summary>
	/// Filled with one entry per StripCostData element, in document order. Duplicate IDs are
	/// allowed here and are only resolved later.
	/// </summary>
	[System.Xml.Serialization.XmlElement("StripCostData")]	public	StripCostData[]			ArrayDatas;

	/// <summary>
	/// Validates without side effects on Datas: the dictionary is local and thrown away, so it can
	/// run at any time. For IDs A, B, A it logs once, for the second A. If ArrayDatas is null, the
	/// foreach throws NullReferenceException.
	/// </summary>
	public override void CheckValidityInTool()
	{
		var dictionaryCheck = new System.Collections.Generic.Dictionary<StripCostID, StripCostData>();
		foreach( StripCostData value in ArrayDatas )
		{
			// The ContainsKey check comes before Add because Dictionary.Add throws
			// ArgumentException on a repeated key. The message text is the enum's ToString: its
			// name if defined, otherwise its number.
			if( dictionaryCheck.ContainsKey( value.ID ) )									UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			dictionaryCheck.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Each call replaces Datas with a new dictionary, so calling it again rebuilds from the
	/// current ArrayDatas. Rows edited in ArrayDatas afterwards are the same objects the dictionary
	/// holds.
	/// </summary>
	public override void CreateData()
	{
		Datas = new System.Collections.Generic.Dictionary<StripCostID, StripCostData>();
		foreach( StripCostData value in ArrayDatas )
		{
			// The first row with a given ID wins, and later duplicates are logged and skipped, so
			// loading continues instead of throwing. With A(cost 5), A(cost 9), GetData(A) returns
			// the row with cost 5.
			if( Datas.ContainsKey( value.ID ) )												UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			Datas.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Returns null for an ID with no row, so callers must null-check. Throws
	/// NullReferenceException if CreateData has not run, because Datas is still null.
	/// </summary>
	public StripCostData GetData( StripCostID id )
	{
		StripCostData value;
		return Datas.TryGetValue( id, out value ) ? value : null;
	}
}

[System.Serializable]
public class StripCostData
{
	/// <summary>
	/// The ID is held as int in a SecureStripCostID wrapper and cast back to StripCostID in the
	/// getter.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureStripCostID m_secureID = new SecureStripCostID();
	[System.Xml.Serialization.XmlElement("Symbol"			)]	public StripCostID ID { get { return (StripCostID)m_secureID.GetValue(); } set { m_secureID.SetValue((int)value); } }
	/// <summary>
	/// The cost is stored through a SecureInteger and read back as a plain int through the Cost
	/// property.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureCost = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Cost"				)]	public int Cost { get { return m_secureCost.GetValue(); } set { m_secureCost.SetValue(value); } }
}

[System.Serializable][System.Xml.Serialization.XmlRoot("SummonedCreatureDatas")]
public class SummonedCreatureDatas : GameDataBase
{
	/// <summary>
	/// Same lookup pattern as StripCostDatas, keyed by SummonedCreatureID. Null until CreateData
	/// runs.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]								public	System.Collections.Generic.Dictionary<SummonedCreatureID, SummonedCreatureData> Datas;
	[System.Xml.Serialization.XmlElement("SummonedCreatureData")]	public	SummonedCreatureData[]			ArrayDatas;

	/// <summary>
	/// Logs every repeated SummonedCreatureID without changing Datas.
	/// </summary>
	public override void CheckValidityInTool()
	{
		var dictionaryCheck = new System.Collections.Generic.Dictionary<SummonedCreatureID, SummonedCreatureData>();
		foreach( SummonedCreatureData value in ArrayDatas )
		{
			if( dictionaryCheck.ContainsKey( value.ID ) )									UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			dictionaryCheck.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Builds Datas with the first row per ID winning. Any earlier dictionary is discarded.
	/// </summary>
	public override void CreateData()
	{
		Datas = new System.Collections.Generic.Dictionary<SummonedCreatureID, SummonedCreatureData>();
		foreach( SummonedCreatureData value in ArrayDatas )
		{
			if( Datas.ContainsKey( value.ID ) )												UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			Datas.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Returns null when the creature ID has no row.
	/// </summary>
	public SummonedCreatureData GetData( SummonedCreatureID id )
	{
		SummonedCreatureData value;
		return Datas.TryGetValue( id, out value ) ? value : null;
	}
}

[System.Serializable]
public class SummonedCreatureData
{
	/// <summary>
	/// The two icon fields are plain strings, stored without wrappers, unlike every other member of
	/// this row.
	/// </summary>
	[System.Xml.Serialization.XmlElement("BattleIcon"				)]		public string BattleIcon;
	[System.Xml.Serialization.XmlElement("VillageIcon"			)]		public string VillageIcon;
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureSummonedCreatureID m_secureID = new SecureSummonedCreatureID();
	[System.Xml.Serialization.XmlElement("Symbol"					)]	public SummonedCreatureID ID { get { return (SummonedCreatureID)m_secureID.GetValue(); } set { m_secureID.SetValue((int)value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureStringID m_secureName = new SecureStringID();
	/// <summary>
	/// Name holds a StringID, the same key type as StringData.ID, rather than the text itself.
	/// </summary>
	[System.Xml.Serialization.XmlElement("Name"					)]	public StringID Name { get { return (StringID)m_secureName.GetValue(); } set { m_secureName.SetValue((int)value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureModelDataID m_secureModelDataID = new SecureModelDataID();
	/// <summary>
	/// The enum is stored as int inside the wrapper and cast back to ModelDataID on each read.
	/// </summary>
	[System.Xml.Serialization.XmlElement("ModelDataID"			)]	public ModelDataID ModelDataID { get { return (ModelDataID)m_secureModelDataID.GetValue(); } set { m_secureModelDataID.SetValue((int)value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureBool m_secureIgnoreEffectEvent = new SecureBool(SecureID.GameData);
	/// <summary>
	/// Bool values use a SecureBool built with SecureID.GameData. ArenaUse below uses the same
	/// wrapper.
	/// </summary>
	[System.Xml.Serialization.XmlElement("IgnoreEffectEvent"	)]	public bool IgnoreEffectEvent { get { return m_secureIgnoreEffectEvent.GetValue(); } set { m_secureIgnoreEffectEvent.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureAtk = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Atk"					)]	public int Atk { get { return m_secureAtk.GetValue(); } set { m_secureAtk.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureAtkSpd = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("AtkSpd"					)]	public int AtkSpd { get { return m_secureAtkSpd.GetValue(); } set { m_secureAtkSpd.SetValue(value); } }
	/// <summary>
	/// Float values use a SecureFloat built with SecureID.GameData, read and written through the
	/// property.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureAdditionalAtkSpdFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("AdditionalAtkSpdFactor")]	public float AdditionalAtkSpdFactor { get { return m_secureAdditionalAtkSpdFactor.GetValue(); } set { m_secureAdditionalAtkSpdFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureElementalType m_secureElemental = new SecureElementalType();
	/// <summary>
	/// The elemental enum is kept as int in its wrapper and cast to ElementalType on read.
	/// </summary>
	[System.Xml.Serialization.XmlElement("Elemental"				)]	public ElementalType Elemental { get { return (ElementalType)m_secureElemental.GetValue(); } set { m_secureElemental.SetValue((int)value); } }
	/// <summary>
	/// The three numbered skill descriptions, the common one and the acquisition text are all
	/// StringID keys, each in its own wrapper.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureStringID m_secureDescSkillId01 = new SecureStringID();
	[System.Xml.Serialization.XmlElement("DescSkillID01"		)]	public StringID DescSkillId01 { get { return (StringID)m_secureDescSkillId01.GetValue(); } set { m_secureDescSkillId01.SetValue((int)value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureStringID m_secureDescSkillId02 = new SecureStringID();
	[System.Xml.Serialization.XmlElement("DescSkillID02"		)]	public StringID DescSkillId02 { get { return (StringID)m_secureDescSkillId02.GetValue(); } set { m_secureDescSkillId02.SetValue((int)value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureStringID m_secureDescSkillId03 = new SecureStringID();
	[System.Xml.Serialization.XmlElement("DescSkillID03"		)]	public StringID DescSkillId03 { get { return (StringID)m_secureDescSkillId03.GetValue(); } set { m_secureDescSkillId03.SetValue((int)value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureStringID m_secureDescSkillCommon = new SecureStringID();
	[System.Xml.Serialization.XmlElement("DescSkillCommon"		)]	public StringID DescSkillCommon { get { return (StringID)m_secureDescSkillCommon.GetValue(); } set { m_secureDescSkillCommon.SetValue((int)value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureStringID m_secureDescGetSummonedCreature = new SecureStringID();
	[System.Xml.Serialization.XmlElement("DescGetSummonedCreature")]	public StringID DescGetSummonedCreature { get { return (StringID)m_secureDescGetSummonedCreature.GetValue(); } set { m_secureDescGetSummonedCreature.SetValue((int)value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureBool m_secureArenaUse = new SecureBool(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("ArenaUse"				)]	public bool ArenaUse { get { return m_secureArenaUse.GetValue(); } set { m_secureArenaUse.SetValue(value); } }
	/// <summary>
	/// Eleven separate float fields cover levels 0 through 10, each mapped to an element
	/// "Lv{n}SkillFactor". There is no array, so a level outside 0–10 has no field. An element
	/// missing from the XML leaves the wrapper's default value.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv0skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv0SkillFactor"		)]	public float Lv0skillFactor { get { return m_secureLv0skillFactor.GetValue(); } set { m_secureLv0skillFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv1skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv1SkillFactor"		)]	public float Lv1skillFactor { get { return m_secureLv1skillFactor.GetValue(); } set { m_secureLv1skillFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv2skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv2SkillFactor"		)]	public float Lv2skillFactor { get { return m_secureLv2skillFactor.GetValue(); } set { m_secureLv2skillFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv3skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv3SkillFactor"		)]	public float Lv3skillFactor { get { return m_secureLv3skillFactor.GetValue(); } set { m_secureLv3skillFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv4skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv4SkillFactor"		)]	public float Lv4skillFactor { get { return m_secureLv4skillFactor.GetValue(); } set { m_secureLv4skillFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv5skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv5SkillFactor"		)]	public float Lv5skillFactor { get { return m_secureLv5skillFactor.GetValue(); } set { m_secureLv5skillFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv6skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv6SkillFactor"		)]	public float Lv6skillFactor { get { return m_secureLv6skillFactor.GetValue(); } set { m_secureLv6skillFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv7skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv7SkillFactor"		)]	public float Lv7skillFactor { get { return m_secureLv7skillFactor.GetValue(); } set { m_secureLv7skillFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv8skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv8SkillFactor"		)]	public float Lv8skillFactor { get { return m_secureLv8skillFactor.GetValue(); } set { m_secureLv8skillFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv9skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv9SkillFactor"		)]	public float Lv9skillFactor { get { return m_secureLv9skillFactor.GetValue(); } set { m_secureLv9skillFactor.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureLv10skillFactor = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("Lv10SkillFactor"	)]	public float Lv10skillFactor { get { return m_secureLv10skillFactor.GetValue(); } set { m_secureLv10skillFactor.SetValue(value); } }
}

[System.Serializable][System.Xml.Serialization.XmlRoot("SummonedCreatureEvolveDatas")]
public class SummonedCreatureEvolveDatas : GameDataBase
{
	/// <summary>
	/// Keyed by SummonedCreatureEvolveLevelID, with one row expected per evolve level.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]								public	System.Collections.Generic.Dictionary<SummonedCreatureEvolveLevelID, SummonedCreatureEvolveData> Datas;
	[System.Xml.Serialization.XmlElement("SummonedCreatureEvolveData")]	public	SummonedCreatureEvolveData[]			ArrayDatas;

	/// <summary>
	/// Logs any evolve level ID that appears more than once in ArrayDatas.
	/// </summary>
	public override void CheckValidityInTool()
	{
		var dictionaryCheck = new System.Collections.Generic.Dictionary<SummonedCreatureEvolveLevelID, SummonedCreatureEvolveData>();
		foreach( SummonedCreatureEvolveData value in ArrayDatas )
		{
			if( dictionaryCheck.ContainsKey( value.ID ) )									UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			dictionaryCheck.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Builds the per-level lookup. For a repeated level, only its first row is kept.
	/// </summary>
	public override void CreateData()
	{
		Datas = new System.Collections.Generic.Dictionary<SummonedCreatureEvolveLevelID, SummonedCreatureEvolveData>();
		foreach( SummonedCreatureEvolveData value in ArrayDatas )
		{
			if( Datas.ContainsKey( value.ID ) )												UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			Datas.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Returns null for a level with no row.
	/// </summary>
	public SummonedCreatureEvolveData GetData( SummonedCreatureEvolveLevelID id )
	{
		SummonedCreatureEvolveData value;
		return Datas.TryGetValue( id, out value ) ? value : null;
	}
}

[System.Serializable]
public class SummonedCreatureEvolveData
{
	/// <summary>
	/// The evolve level ID is kept as int in SecureSummonedCreatureEvolveLevelID.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureSummonedCreatureEvolveLevelID m_secureID = new SecureSummonedCreatureEvolveLevelID();
	[System.Xml.Serialization.XmlElement("Symbol"		)]	public SummonedCreatureEvolveLevelID ID { get { return (SummonedCreatureEvolveLevelID)m_secureID.GetValue(); } set { m_secureID.SetValue((int)value); } }
	/// <summary>
	/// NeedExpPhase is a SecureInteger-backed int, read from the "NeedExpPhase" element.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureNeedExpPhase = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("NeedExpPhase")]	public int NeedExpPhase { get { return m_secureNeedExpPhase.GetValue(); } set { m_secureNeedExpPhase.SetValue(value); } }
}

[System.Serializable][System.Xml.Serialization.XmlRoot("SummonedCreatureFeedDatas")]
public class SummonedCreatureFeedDatas : GameDataBase
{
	/// <summary>
	/// Keyed by SummonedCreatureFeedDataType, so there is at most one feed row per type after
	/// CreateData.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]								public	System.Collections.Generic.Dictionary<SummonedCreatureFeedDataType, SummonedCreatureFeedData> Datas;
	[System.Xml.Serialization.XmlElement("SummonedCreatureFeedData")]	public	SummonedCreatureFeedData[]			ArrayDatas;

	/// <summary>
	/// Reports repeated feed types only, leaving Datas untouched.
	/// </summary>
	public override void CheckValidityInTool()
	{
		var dictionaryCheck = new System.Collections.Generic.Dictionary<SummonedCreatureFeedDataType, SummonedCreatureFeedData>();
		foreach( SummonedCreatureFeedData value in ArrayDatas )
		{
			if( dictionaryCheck.ContainsKey( value.ID ) )									UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			dictionaryCheck.Add( value.ID, value );
		}
	}

	/// <summary>
	/// The first row for each feed type wins, and later ones are logged.
	/// </summary>
	public override void CreateData()
	{
		Datas = new System.Collections.Generic.Dictionary<SummonedCreatureFeedDataType, SummonedCreatureFeedData>();
		foreach( SummonedCreatureFeedData value in ArrayDatas )
		{
			if( Datas.ContainsKey( value.ID ) )												UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			Datas.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Returns null for a feed type with no row.
	/// </summary>
	public SummonedCreatureFeedData GetData( SummonedCreatureFeedDataType id )
	{
		SummonedCreatureFeedData value;
		return Datas.TryGetValue( id, out value ) ? value : null;
	}
}

[System.Serializable]
public class SummonedCreatureFeedData
{
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureSummonedCreatureFeedDataType m_secureID = new SecureSummonedCreatureFeedDataType();
	[System.Xml.Serialization.XmlElement("Symbol"		)]	public SummonedCreatureFeedDataType ID { get { return (SummonedCreatureFeedDataType)m_secureID.GetValue(); } set { m_secureID.SetValue((int)value); } }
	/// <summary>
	/// FeedName is a StringID key for text, not the display text itself.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureStringID m_secureFeedName = new SecureStringID();
	[System.Xml.Serialization.XmlElement("FeedName"	)]	public StringID FeedName { get { return (StringID)m_secureFeedName.GetValue(); } set { m_secureFeedName.SetValue((int)value); } }
	/// <summary>
	/// Experience and cost per feed are separate SecureInteger-backed ints.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureFeedExp = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("FeedExp"		)]	public int FeedExp { get { return m_secureFeedExp.GetValue(); } set { m_secureFeedExp.SetValue(value); } }
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureInteger m_secureFeedCost = new SecureInteger(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("FeedCost"	)]	public int FeedCost { get { return m_secureFeedCost.GetValue(); } set { m_secureFeedCost.SetValue(value); } }
}

[System.Serializable][System.Xml.Serialization.XmlRoot("SummonedCreatureSkillDatas")]
public class SummonedCreatureSkillDatas : GameDataBase
{
	/// <summary>
	/// Keyed by SummonedSkillID, taken from each row's plain ID field.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]								public	System.Collections.Generic.Dictionary<SummonedSkillID, SummonedCreatureSkillData> Datas;
	[System.Xml.Serialization.XmlElement("SummonedCreatureSkillData")]	public	SummonedCreatureSkillData[]			ArrayDatas;

	/// <summary>
	/// Logs repeated SummonedSkillID values. Rows whose symbol did not resolve to a defined value
	/// can still collide here.
	/// </summary>
	public override void CheckValidityInTool()
	{
		var dictionaryCheck = new System.Collections.Generic.Dictionary<SummonedSkillID, SummonedCreatureSkillData>();
		foreach( SummonedCreatureSkillData value in ArrayDatas )
		{
			if( dictionaryCheck.ContainsKey( value.ID ) )									UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			dictionaryCheck.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Builds the skill lookup, keeping the first row per SummonedSkillID.
	/// </summary>
	public override void CreateData()
	{
		Datas = new System.Collections.Generic.Dictionary<SummonedSkillID, SummonedCreatureSkillData>();
		foreach( SummonedCreatureSkillData value in ArrayDatas )
		{
			if( Datas.ContainsKey( value.ID ) )												UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			Datas.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Returns null when the skill ID has no row.
	/// </summary>
	public SummonedCreatureSkillData GetData( SummonedSkillID id )
	{
		SummonedCreatureSkillData value;
		return Datas.TryGetValue( id, out value ) ? value : null;
	}
}

[System.Serializable]
public class SummonedCreatureSkillData
{
	/// <summary>
	/// Unlike the other rows, the ID is a plain public field with no wrapper. XmlIgnore keeps it
	/// out of the XML, which reaches it only through SetID.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]				public	SummonedSkillID ID;
	/// <summary>
	/// The "Symbol" element carries a name, not an enum. The setter converts it to a number through
	/// SymbolData.GetSymbolID with the "SummonedSkillID_DEFINE" table, and the getter converts back
	/// with GetSymbolName. If the number is not a defined SummonedSkillID member, the setter logs
	/// an error, but ID keeps that number anyway.
	/// </summary>
	[System.Xml.Serialization.XmlElement("Symbol"		)]	public string								SetID	{ get { return SymbolData.GetSymbolName("SummonedSkillID_DEFINE",		(int)ID); } set { ID = (SummonedSkillID)SymbolData.GetSymbolID("SummonedSkillID_DEFINE",		value);			if( !System.Enum.IsDefined(ID.GetType(), ID) )	UnityEngine.Debug.LogError("Symbol( " + value + ") is not a valid value for "+ID.GetType()); } }
	/// <summary>
	/// SkillValue is a SecureFloat-backed float read from the "SkillValue" element.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore][UnityEngine.SerializeField] private SecureFloat m_secureSkillValue = new SecureFloat(SecureID.GameData);
	[System.Xml.Serialization.XmlElement("SkillValue"	)]										public float SkillValue { get { return m_secureSkillValue.GetValue(); } set { m_secureSkillValue.SetValue(value); } }
}

[System.Serializable][System.Xml.Serialization.XmlRoot("SystemStringDatas")]
public class SystemStringDatas : GameDataBase
{
	/// <summary>
	/// Keyed by SystemStringID and null until CreateData runs.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]								public	System.Collections.Generic.Dictionary<SystemStringID, SystemStringData> Datas;
	[System.Xml.Serialization.XmlElement("SystemStringData")]	public	SystemStringData[]			ArrayDatas;

	/// <summary>
	/// Only logs repeated SystemStringID values, using a throwaway dictionary.
	/// </summary>
	public override void CheckValidityInTool()
	{
		var dictionaryCheck = new System.Collections.Generic.Dictionary<SystemStringID, SystemStringData>();
		foreach( SystemStringData value in ArrayDatas )
		{
			if( dictionaryCheck.ContainsKey( value.ID ) )									UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			dictionaryCheck.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Rebuilds Datas, keeping the first row per SystemStringID and logging any later one.
	/// </summary>
	public override void CreateData()
	{
		Datas = new System.Collections.Generic.Dictionary<SystemStringID, SystemStringData>();
		foreach( SystemStringData value in ArrayDatas )
		{
			if( Datas.ContainsKey( value.ID ) )												UnityEngine.Debug.LogError( " is duplicated : " + value.ID );
			else																			Datas.Add( value.ID, value );
		}
	}

	/// <summary>
	/// Returns null for an ID with no row. Throws NullReferenceException if called before
	/// CreateData.
	/// </summary>
	public SystemStringData GetData( SystemStringID id )
	{
		SystemStringData value;
		return Datas.TryGetValue( id, out value ) ? value : null;
	}
}
