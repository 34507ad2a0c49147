/*==========================================================================
 * [ Generated File ( Do Not Edit It. Edit xls ) ]
 * 
 * File 	: SpecialGachaData.cs
 * Desc 	: SpecialGacha Data
 *===========================================================================*/

using System;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[Serializable]
public class SpecialGachaData
{ 
	[XmlIgnore]
	[SerializeField]
	private SecureSpecialGachaID m_secureID = new SecureSpecialGachaID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter01 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter02 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter03 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter04 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter05 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter06 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter07 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter08 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter09 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter10 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter11 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter12 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter13 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter14 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter15 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter16 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter17 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter18 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter19 = new SecureChrID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureChrID m_secureCharacter20 = new SecureChrID();

    [XmlElement("Symbol")]
    public SpecialGachaID ID
    {
        get
        {
			return (SpecialGachaID) m_secureID.GetValue();
        }
        set
        {
			m_secureID.SetValue( (int) value);
        }
    }

    [XmlElement("Character01")]
    public ChrID Character01
    {
        get
        {
			return (ChrID) m_secureCharacter01.GetValue();
        }
        set
        {
			m_secureCharacter01.SetValue( (int) value);
        }
    }

    [XmlElement("Character02")]
    public ChrID Character02
    {
        get
        {
			return (ChrID) m_secureCharacter02.GetValue();
        }
        set
        {
			m_secureCharacter02.SetValue( (int) value);
        }
    }

    [XmlElement("Character03")]
    public ChrID Character03
    {
        get
        {
			return (ChrID) m_secureCharacter03.GetValue();
        }
        set
        {
			m_secureCharacter03.SetValue( (int) value);
        }
    }

    [XmlElement("Character04")]
    public ChrID Character04
    {
        get
        {
			return (ChrID) m_secureCharacter04.GetValue();
        }
        set
        {
			m_secureCharacter04.SetValue( (int) value);
        }
    }

    [XmlElement("Character05")]
    public ChrID Character05
    {
        get
        {
			return (ChrID) m_secureCharacter05.GetValue();
        }
        set
        {
			m_secureCharacter05.SetValue( (int) value);
        }
    }

    [XmlElement("Character06")]
    public ChrID Character06
    {
        get
        {
			return (ChrID) m_secureCharacter06.GetValue();
        }
        set
        {
			m_secureCharacter06.SetValue( (int) value);
        }
    }

    [XmlElement("Character07")]
    public ChrID Character07
    {
        get
        {
			return (ChrID) m_secureCharacter07.GetValue();
        }
        set
        {
			m_secureCharacter07.SetValue( (int) value);
        }
    }

    [XmlElement("Character08")]
    public ChrID Character08
    {
        get
        {
			return (ChrID) m_secureCharacter08.GetValue();
        }
        set
        {
			m_secureCharacter08.SetValue( (int) value);
        }
    }

    [XmlElement("Character09")]
    public ChrID Character09
    {
        get
        {
			return (ChrID) m_secureCharacter09.GetValue();
        }
        set
        {
			m_secureCharacter09.SetValue( (int) value);
        }
    }

    [XmlElement("Character10")]
    public ChrID Character10
    {
        get
        {
			return (ChrID) m_secureCharacter10.GetValue();
        }
        set
        {
			m_secureCharacter10.SetValue( (int) value);
        }
    }

    [XmlElement("Character11")]
    public ChrID Character11
    {
        get
        {
			return (ChrID) m_secureCharacter11.GetValue();
        }
        set
        {
			m_secureCharacter11.SetValue( (int) value);
        }
    }

    [XmlElement("Character12")]
    public ChrID Character12
    {
        get
        {
			return (ChrID) m_secureCharacter12.GetValue();
        }
        set
        {
			m_secureCharacter12.SetValue( (int) value);
        }
    }

    [XmlElement("Character13")]
    public ChrID Character13
    {
        get
        {
			return (ChrID) m_secureCharacter13.GetValue();
        }
        set
        {
			m_secureCharacter13.SetValue( (int) value);
        }
    }

    [XmlElement("Character14")]
    public ChrID Character14
    {
        get
        {
			return (ChrID) m_secureCharacter14.GetValue();
        }
        set
        {
			m_secureCharacter14.SetValue( (int) value);
        }
    }

    [XmlElement("Character15")]
    public ChrID Character15
    {
        get
        {
			return (ChrID) m_secureCharacter15.GetValue();
        }
        set
        {
			m_secureCharacter15.SetValue( (int) value);
        }
    }

    [XmlElement("Character16")]
    public ChrID Character16
    {
        get
        {
			return (ChrID) m_secureCharacter16.GetValue();
        }
        set
        {
			m_secureCharacter16.SetValue( (int) value);
        }
    }

    [XmlElement("Character17")]
    public ChrID Character17
    {
        get
        {
			return (ChrID) m_secureCharacter17.GetValue();
        }
        set
        {
			m_secureCharacter17.SetValue( (int) value);
        }
    }

    [XmlElement("Character18")]
    public ChrID Character18
    {
        get
        {
			return (ChrID) m_secureCharacter18.GetValue();
        }
        set
        {
			m_secureCharacter18.SetValue( (int) value);
        }
    }

    [XmlElement("Character19")]
    public ChrID Character19
    {
        get
        {
			return (ChrID) m_secureCharacter19.GetValue();
        }
        set
        {
			m_secureCharacter19.SetValue( (int) value);
        }
    }

    [XmlElement("Character20")]
    public ChrID Character20
    {
        get
        {
			return (ChrID) m_secureCharacter20.GetValue();
        }
        set
        {
			m_secureCharacter20.SetValue( (int) value);
        }
    }
	
}
