/*==========================================================================
 * [ Generated File ( Do Not Edit It. Edit xls ) ]
 * 
 * File 	: SkillResourceData.cs
 * Desc 	: SkillResource Data
 *===========================================================================*/

using System;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[Serializable]
public class SkillResourceData
{ 
	[XmlIgnore]
	[SerializeField]
	private SecureSkillID m_secureID = new SecureSkillID();
	[XmlElement("Icon")] public string Icon;

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureName = new SecureStringID();

	[XmlIgnore]
	[SerializeField]
	private SecureStringID m_secureDesc = new SecureStringID();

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

    [XmlElement("Name")]
    public StringID Name
    {
        get
        {
			return (StringID) m_secureName.GetValue();
        }
        set
        {
			m_secureName.SetValue( (int) value);
        }
    }

    [XmlElement("Desc")]
    public StringID Desc
    {
        get
        {
			return (StringID) m_secureDesc.GetValue();
        }
        set
        {
			m_secureDesc.SetValue( (int) value);
        }
    }
	
}
