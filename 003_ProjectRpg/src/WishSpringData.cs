using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// One row of the summoning offer table. XmlSerializer fills it through the public properties, and
/// each value is stored in its Secure wrapper rather than as a plain field.
/// </summary>
[System.Serializable]
public class WishSpringData
{
	// Secure 처리할 Field Member
	[XmlIgnore][SerializeField] private SecureWishSpringID m_secureID = new SecureWishSpringID();
	/// <summary>
	/// XmlIgnore keeps the wrappers out of the XML while SerializeField keeps them in Unity
	/// serialization. The public properties are the only XML surface.
	/// </summary>
	[XmlIgnore][SerializeField] private SecureItemType m_secureWishPriceType = new SecureItemType();
	[XmlIgnore][SerializeField] private SecureInteger m_secureWishPriceValue = new SecureInteger(SecureID.GameData);
	[XmlIgnore][SerializeField] private SecureInteger m_secureWishNumber = new SecureInteger(SecureID.GameData);
	[XmlIgnore][SerializeField] private SecureInteger m_secureWishRenewTime = new SecureInteger(SecureID.GameData);
	[XmlIgnore][SerializeField] private SecureInteger m_secureGold1value = new SecureInteger(SecureID.GameData);
	[XmlIgnore][SerializeField] private SecureInteger m_secureGold2value = new SecureInteger(SecureID.GameData);
	[XmlIgnore][SerializeField] private SecureInteger m_secureCash1value = new SecureInteger(SecureID.GameData);
	[XmlIgnore][SerializeField] private SecureInteger m_secureCash2value = new SecureInteger(SecureID.GameData);
	[XmlIgnore][SerializeField] private SecureInteger m_secureArenaValue = new SecureInteger(SecureID.GameData);


	// Wish Spring 아이디
	[XmlElement("Symbol")]
	public WishSpringID ID
	{
		// The wrapper holds the enum as an int, so the cast never checks membership. An id missing
		// from WishSpringID still comes back as that raw number.
		get { return (WishSpringID) m_secureID.GetValue(); }
		set { m_secureID.SetValue((int) value); }
	}
    
    /// <summary>
    /// 소환 가격이 되는 재화, 상품
    /// </summary>
	[XmlElement("WishPriceType")]
	public ItemType WishPriceType
	{
		get { return (ItemType) m_secureWishPriceType.GetValue(); }
		set { m_secureWishPriceType.SetValue((int) value); }
	}

    /// <summary>
    /// 소환 가격이 되는 재화, 상품의 수량
    /// </summary>
    [XmlElement("WishPriceValue")]
	public int WishPriceValue
	{
		// This is the amount of the currency named by WishPriceType, so the two values are read as
		// a pair.
		get { return m_secureWishPriceValue.GetValue(); }
		set { m_secureWishPriceValue.SetValue(value); }
	}

    /// <summary>
    /// 1회 소환 시 소환되는 갯수
    /// </summary>
    [XmlElement("WishNumber")]
    public int WishNumber
	{
		// This is the number of results a single pull gives. For example, 10 means one purchase
		// yields ten items.
		get { return m_secureWishNumber.GetValue(); }
		set { m_secureWishNumber.SetValue(value); }
	}

    /// <summary>
    /// 추가된 가챠/소환 상품의 출하 시간(출하한 지 m_WishRenewTime만큼 시간이 지나면 홈 화면에서 비활성화됨), -1이면 시간제한이 없음
    /// </summary>
    [XmlElement("WishRenewTime")]
	public int WishRenewTime
	{
		// -1 means the offer has no time limit. Any other value is the time after release when the
		// home screen stops showing the offer, so do not treat -1 as an elapsed time.
		get { return m_secureWishRenewTime.GetValue(); }
		set { m_secureWishRenewTime.SetValue(value); }
	}


    /// <summary>
    /// 골드 3 소모 수량1
    /// </summary>
    [XmlElement("Gold1Value")]
	public int Gold1value
	{
		get { return m_secureGold1value.GetValue(); }
		set { m_secureGold1value.SetValue(value); }
	}

    /// <summary>
    /// 골드 3 소모 수량2
    /// </summary>
    [XmlElement("Gold2Value")]
	public int Gold2value
	{
		get { return m_secureGold2value.GetValue(); }
		set { m_secureGold2value.SetValue(value); }
	}

    /// <summary>
    /// 캐쉬 3 소모 수량1
    /// </summary>
    [XmlElement("Cash1Value")]
	public int Cash1value
	{
		get { return m_secureCash1value.GetValue(); }
		set { m_secureCash1value.SetValue(value); }
	}

    /// <summary>
    /// 캐쉬 3 소모 수량2
    /// </summary>
    [XmlElement("Cash2Value")]
	public int Cash2value
	{
		get { return m_secureCash2value.GetValue(); }
		set { m_secureCash2value.SetValue(value); }
	}

    /// <summary>
    /// 아레나 3 소모 수량(EventMission 보상수량과 연결 되는 개념)
    /// </summary>
    [XmlElement("ArenaValue")]
	public int ArenaValue
	{
		// This amount is tied to EventMission reward counts, so changing it changes what those
		// rewards are worth.
		get { return m_secureArenaValue.GetValue(); }
		set { m_secureArenaValue.SetValue(value); }
	}
}
