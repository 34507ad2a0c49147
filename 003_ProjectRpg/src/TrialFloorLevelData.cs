/*
 * Holds one trial floor's tuning row, loaded from XML: a Normal set and a Hard set of monster and
 * boss rank and level, combat stats and a reward ID. Each value lives in a private Secure* wrapper
 * that Unity serializes through SerializeField, while XmlSerializer skips those fields and reads
 * and writes the public properties under their XmlElement names instead. Each getter returns the
 * wrapper's GetValue and each setter passes the value to SetValue, so a value read from XML goes
 * through the setter into its wrapper. Enum-typed values are stored as Int32 and cast back when
 * read.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable()]
public class TrialFloorLevelData : object
{
	/// <summary>
	/// XmlIgnore keeps XmlSerializer off the wrapper itself, and SerializeField lets Unity
	/// serialize it even though it is private. The initializer creates the wrapper before
	/// XmlSerializer calls any setter, so the ID setter never meets an unset field during loading.
	/// </summary>
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureTrialFloorLevelID m_secureID = new SecureTrialFloorLevelID();
	/// <summary>
	/// Every SecureInteger here is built with SecureID.GameData. A new stat needs this field
	/// pattern, both attributes and a matching property, or one of the two serializers will not see
	/// it.
	/// </summary>
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalMonsterRank = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalMonsterLevel = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalBossRank = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalBossLevel = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalAtk = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalHp = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalDef = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalAtkSpd = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalCriticalChance = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalCriticalDamage = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalAccuracy = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureNormalResistence = new SecureInteger(SecureID.GameData);
	/// <summary>
	/// The Hard fields mirror the Normal block one for one, in the same order.
	/// </summary>
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardMonsterRank = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardMonsterLevel = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardBossRank = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardBossLevel = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardAtk = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardHp = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardDef = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardAtkSpd = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardCriticalChance = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardCriticalDamage = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardAccuracy = new SecureInteger(SecureID.GameData);
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureInteger m_secureHardResistence = new SecureInteger(SecureID.GameData);
	/// <summary>
	/// The reward IDs use their own wrapper type and are exposed as DungeonRewardDataID through
	/// casts in NormalRewardID and HardRewardID.
	/// </summary>
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureDungeonRewardDataID m_secureNormalRewardID = new SecureDungeonRewardDataID();
	[XmlIgnoreAttribute]
	[SerializeField]
	private SecureDungeonRewardDataID m_secureHardRewardID = new SecureDungeonRewardDataID();

	/// <summary>
	/// The XML element for the ID is named Symbol, not ID, so data files must carry a Symbol
	/// element for this value to load.
	/// </summary>
	[XmlElement("Symbol")]
	public TrialFloorLevelID ID
	{
		get
		{
			// Casting the stored Int32 to the enum does not check it against the enum's defined
			// members, so an unknown number comes back unchanged as an enum value.
			return (TrialFloorLevelID)m_secureID.GetValue();
		}

		set
		{
			// The enum is converted to Int32 because the wrapper's SetValue takes Int32 throughout
			// this code.
			m_secureID.SetValue((Int32)value);
		}
	}

	/// <summary>
	/// The rank and level properties are plain pass-throughs with no range check, so zero or
	/// negative numbers from XML are stored as given.
	/// </summary>
	[XmlElement("NormalMonsterRank")]
	public Int32 NormalMonsterRank
	{
		get
		{
			return m_secureNormalMonsterRank.GetValue();
		}

		set
		{
			m_secureNormalMonsterRank.SetValue(value);
		}
	}

	[XmlElement("NormalMonsterLevel")]
	public Int32 NormalMonsterLevel
	{
		get
		{
			return m_secureNormalMonsterLevel.GetValue();
		}

		set
		{
			m_secureNormalMonsterLevel.SetValue(value);
		}
	}

	[XmlElement("NormalBossRank")]
	public Int32 NormalBossRank
	{
		get
		{
			return m_secureNormalBossRank.GetValue();
		}

		set
		{
			m_secureNormalBossRank.SetValue(value);
		}
	}

	[XmlElement("NormalBossLevel")]
	public Int32 NormalBossLevel
	{
		get
		{
			return m_secureNormalBossLevel.GetValue();
		}

		set
		{
			m_secureNormalBossLevel.SetValue(value);
		}
	}

	/// <summary>
	/// Atk through Resistence are the Normal combat stats, kept as raw integers with no scaling or
	/// clamping in this class.
	/// </summary>
	[XmlElement("NormalAtk")]
	public Int32 NormalAtk
	{
		get
		{
			return m_secureNormalAtk.GetValue();
		}

		set
		{
			m_secureNormalAtk.SetValue(value);
		}
	}

	[XmlElement("NormalHp")]
	public Int32 NormalHp
	{
		get
		{
			return m_secureNormalHp.GetValue();
		}

		set
		{
			m_secureNormalHp.SetValue(value);
		}
	}

	[XmlElement("NormalDef")]
	public Int32 NormalDef
	{
		get
		{
			return m_secureNormalDef.GetValue();
		}

		set
		{
			m_secureNormalDef.SetValue(value);
		}
	}

	[XmlElement("NormalAtkSpd")]
	public Int32 NormalAtkSpd
	{
		get
		{
			return m_secureNormalAtkSpd.GetValue();
		}

		set
		{
			m_secureNormalAtkSpd.SetValue(value);
		}
	}

	[XmlElement("NormalCriticalChance")]
	public Int32 NormalCriticalChance
	{
		get
		{
			return m_secureNormalCriticalChance.GetValue();
		}

		set
		{
			m_secureNormalCriticalChance.SetValue(value);
		}
	}

	[XmlElement("NormalCriticalDamage")]
	public Int32 NormalCriticalDamage
	{
		get
		{
			return m_secureNormalCriticalDamage.GetValue();
		}

		set
		{
			m_secureNormalCriticalDamage.SetValue(value);
		}
	}

	[XmlElement("NormalAccuracy")]
	public Int32 NormalAccuracy
	{
		get
		{
			return m_secureNormalAccuracy.GetValue();
		}

		set
		{
			m_secureNormalAccuracy.SetValue(value);
		}
	}

	/// <summary>
	/// XmlSerializer matches element names exactly, so the tag must be spelled NormalResistence. A
	/// tag spelled any other way is ignored, and the wrapper keeps its initial value.
	/// </summary>
	[XmlElement("NormalResistence")]
	public Int32 NormalResistence
	{
		get
		{
			return m_secureNormalResistence.GetValue();
		}

		set
		{
			m_secureNormalResistence.SetValue(value);
		}
	}

	/// <summary>
	/// The Hard properties mirror the Normal ones name for name and read from the matching Hard
	/// wrappers. A stat added to one difficulty needs its field and property in the other to keep
	/// the two blocks parallel.
	/// </summary>
	[XmlElement("HardMonsterRank")]
	public Int32 HardMonsterRank
	{
		get
		{
			return m_secureHardMonsterRank.GetValue();
		}

		set
		{
			m_secureHardMonsterRank.SetValue(value);
		}
	}

	[XmlElement("HardMonsterLevel")]
	public Int32 HardMonsterLevel
	{
		get
		{
			return m_secureHardMonsterLevel.GetValue();
		}

		set
		{
			m_secureHardMonsterLevel.SetValue(value);
		}
	}

	[XmlElement("HardBossRank")]
	public Int32 HardBossRank
	{
		get
		{
			return m_secureHardBossRank.GetValue();
		}

		set
		{
			m_secureHardBossRank.SetValue(value);
		}
	}

	[XmlElement("HardBossLevel")]
	public Int32 HardBossLevel
	{
		get
		{
			return m_secureHardBossLevel.GetValue();
		}

		set
		{
			m_secureHardBossLevel.SetValue(value);
		}
	}

	[XmlElement("HardAtk")]
	public Int32 HardAtk
	{
		get
		{
			return m_secureHardAtk.GetValue();
		}

		set
		{
			m_secureHardAtk.SetValue(value);
		}
	}

	[XmlElement("HardHp")]
	public Int32 HardHp
	{
		get
		{
			return m_secureHardHp.GetValue();
		}

		set
		{
			m_secureHardHp.SetValue(value);
		}
	}

	[XmlElement("HardDef")]
	public Int32 HardDef
	{
		get
		{
			return m_secureHardDef.GetValue();
		}

		set
		{
			m_secureHardDef.SetValue(value);
		}
	}

	[XmlElement("HardAtkSpd")]
	public Int32 HardAtkSpd
	{
		get
		{
			return m_secureHardAtkSpd.GetValue();
		}

		set
		{
			m_secureHardAtkSpd.SetValue(value);
		}
	}

	[XmlElement("HardCriticalChance")]
	public Int32 HardCriticalChance
	{
		get
		{
			return m_secureHardCriticalChance.GetValue();
		}

		set
		{
			m_secureHardCriticalChance.SetValue(value);
		}
	}

	[XmlElement("HardCriticalDamage")]
	public Int32 HardCriticalDamage
	{
		get
		{
			return m_secureHardCriticalDamage.GetValue();
		}

		set
		{
			m_secureHardCriticalDamage.SetValue(value);
		}
	}

	[XmlElement("HardAccuracy")]
	public Int32 HardAccuracy
	{
		get
		{
			return m_secureHardAccuracy.GetValue();
		}

		set
		{
			m_secureHardAccuracy.SetValue(value);
		}
	}

	/// <summary>
	/// Like its Normal counterpart, this value is read only from an element spelled HardResistence.
	/// </summary>
	[XmlElement("HardResistence")]
	public Int32 HardResistence
	{
		get
		{
			return m_secureHardResistence.GetValue();
		}

		set
		{
			m_secureHardResistence.SetValue(value);
		}
	}

	/// <summary>
	/// NormalRewardID and HardRewardID pick the reward entry for each difficulty. Like ID, the cast
	/// back to DungeonRewardDataID is unchecked.
	/// </summary>
	[XmlElement("NormalRewardID")]
	public DungeonRewardDataID NormalRewardID
	{
		get
		{
			return (DungeonRewardDataID)m_secureNormalRewardID.GetValue();
		}

		set
		{
			m_secureNormalRewardID.SetValue((Int32)value);
		}
	}

	[XmlElement("HardRewardID")]
	public DungeonRewardDataID HardRewardID
	{
		get
		{
			return (DungeonRewardDataID)m_secureHardRewardID.GetValue();
		}

		set
		{
			m_secureHardRewardID.SetValue((Int32)value);
		}
	}

};
