/*==========================================================================
 * [ Generated File ( Do Not Edit It. Edit xls ) ]
 * 
 * File 	: SkillLevelData.cs
 * Desc 	: SkillLevel Data
 *===========================================================================*/

using System;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[Serializable]
public class SkillLevelData
{ 
	[XmlIgnore]
	[SerializeField]
	private SecureSkillID m_secureID = new SecureSkillID();
	
	[XmlIgnore]
	[SerializeField]
	private SecureInteger m_secureNoID = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureMaxLevel = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureAdditionalSkillEffectType m_secureEffect1 = new SecureAdditionalSkillEffectType();

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureParam1 = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureAdditionalSkillEffectType m_secureEffect2 = new SecureAdditionalSkillEffectType();

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureParam2 = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureAdditionalSkillEffectType m_secureEffect3 = new SecureAdditionalSkillEffectType();

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureParam3 = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureAdditionalSkillEffectType m_secureEffect4 = new SecureAdditionalSkillEffectType();

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureParam4 = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureAdditionalSkillEffectType m_secureEffect5 = new SecureAdditionalSkillEffectType();

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureParam5 = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureAdditionalSkillEffectType m_secureEffect6 = new SecureAdditionalSkillEffectType();

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureParam6 = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureAdditionalSkillEffectType m_secureEffect7 = new SecureAdditionalSkillEffectType();

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureParam7 = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureAdditionalSkillEffectType m_secureEffect8 = new SecureAdditionalSkillEffectType();

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureParam8 = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureAdditionalSkillEffectType m_secureEffect9 = new SecureAdditionalSkillEffectType();

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureParam9 = new SecureInteger(SecureID.GameData);

    [XmlIgnore]
    [SerializeField]
    private SecureAdditionalSkillEffectType m_secureEffect10 = new SecureAdditionalSkillEffectType();

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureParam10 = new SecureInteger(SecureID.GameData);

    [XmlElement("Symbol")]
    public SkillID ID
    {
        get
        {
			return (SkillID) m_secureID.GetValue();
        }
        set
        {
			m_secureID.SetValue( (int) value);
        }
    }

    [XmlElement("NoID")]
    public Int32 NoID
    {
        get
        {
			return m_secureNoID.GetValue();
        }
        set
        {
			m_secureNoID.SetValue(value);
        }
    }

    [XmlElement("MaxLevel")]
    public Int32 MaxLevel
    {
        get
        {
            return m_secureMaxLevel.GetValue();
        }
        set
        {
            m_secureMaxLevel.SetValue(value);
        }
    }

    [XmlElement("EFFECT1")]
    public AdditionalSkillEffectType Effect1
    {
        get
        {
            return (AdditionalSkillEffectType)m_secureEffect1.GetValue();
        }
        set
        {
            m_secureEffect1.SetValue((Int32)value);
        }
    }

    [XmlElement("PARAM1")]
    public Int32 Param1
    {
        get
        {
            return m_secureParam1.GetValue();
        }
        set
        {
            m_secureParam1.SetValue(value);
        }
    }

    [XmlElement("EFFECT2")]
    public AdditionalSkillEffectType Effect2
    {
        get
        {
            return (AdditionalSkillEffectType)m_secureEffect2.GetValue();
        }
        set
        {
            m_secureEffect2.SetValue((Int32)value);
        }
    }

    [XmlElement("PARAM2")]
    public Int32 Param2
    {
        get
        {
            return m_secureParam2.GetValue();
        }
        set
        {
            m_secureParam2.SetValue(value);
        }
    }

    [XmlElement("EFFECT3")]
    public AdditionalSkillEffectType Effect3
    {
        get
        {
            return (AdditionalSkillEffectType)m_secureEffect3.GetValue();
        }
        set
        {
            m_secureEffect3.SetValue((Int32)value);
        }
    }

    [XmlElement("PARAM3")]
    public Int32 Param3
    {
        get
        {
            return m_secureParam3.GetValue();
        }
        set
        {
            m_secureParam3.SetValue(value);
        }
    }

    [XmlElement("EFFECT4")]
    public AdditionalSkillEffectType Effect4
    {
        get
        {
            return (AdditionalSkillEffectType)m_secureEffect4.GetValue();
        }
        set
        {
            m_secureEffect4.SetValue((Int32)value);
        }
    }

    [XmlElement("PARAM4")]
    public Int32 Param4
    {
        get
        {
            return m_secureParam4.GetValue();
        }
        set
        {
            m_secureParam4.SetValue(value);
        }
    }

    [XmlElement("EFFECT5")]
    public AdditionalSkillEffectType Effect5
    {
        get
        {
            return (AdditionalSkillEffectType)m_secureEffect5.GetValue();
        }
        set
        {
            m_secureEffect5.SetValue((Int32)value);
        }
    }

    [XmlElement("PARAM5")]
    public Int32 Param5
    {
        get
        {
            return m_secureParam5.GetValue();
        }
        set
        {
            m_secureParam5.SetValue(value);
        }
    }

    [XmlElement("EFFECT6")]
    public AdditionalSkillEffectType Effect6
    {
        get
        {
            return (AdditionalSkillEffectType)m_secureEffect6.GetValue();
        }
        set
        {
            m_secureEffect6.SetValue((Int32)value);
        }
    }

    [XmlElement("PARAM6")]
    public Int32 Param6
    {
        get
        {
            return m_secureParam6.GetValue();
        }
        set
        {
            m_secureParam6.SetValue(value);
        }
    }

    [XmlElement("EFFECT7")]
    public AdditionalSkillEffectType Effect7
    {
        get
        {
            return (AdditionalSkillEffectType)m_secureEffect7.GetValue();
        }
        set
        {
            m_secureEffect7.SetValue((Int32)value);
        }
    }

    [XmlElement("PARAM7")]
    public Int32 Param7
    {
        get
        {
            return m_secureParam7.GetValue();
        }
        set
        {
            m_secureParam7.SetValue(value);
        }
    }

    [XmlElement("EFFECT8")]
    public AdditionalSkillEffectType Effect8
    {
        get
        {
            return (AdditionalSkillEffectType)m_secureEffect8.GetValue();
        }
        set
        {
            m_secureEffect8.SetValue((Int32)value);
        }
    }

    [XmlElement("PARAM8")]
    public Int32 Param8
    {
        get
        {
            return m_secureParam8.GetValue();
        }
        set
        {
            m_secureParam8.SetValue(value);
        }
    }

    [XmlElement("EFFECT9")]
    public AdditionalSkillEffectType Effect9
    {
        get
        {
            return (AdditionalSkillEffectType)m_secureEffect9.GetValue();
        }
        set
        {
            m_secureEffect9.SetValue((Int32)value);
        }
    }

    [XmlElement("PARAM9")]
    public Int32 Param9
    {
        get
        {
            return m_secureParam9.GetValue();
        }
        set
        {
            m_secureParam9.SetValue(value);
        }
    }

    [XmlElement("EFFECT10")]
    public AdditionalSkillEffectType Effect10
    {
        get
        {
            return (AdditionalSkillEffectType)m_secureEffect10.GetValue();
        }
        set
        {
            m_secureEffect10.SetValue((Int32)value);
        }
    }

    [XmlElement("PARAM10")]
    public Int32 Param10
    {
        get
        {
            return m_secureParam10.GetValue();
        }
        set
        {
            m_secureParam10.SetValue(value);
        }
    }
	
}
