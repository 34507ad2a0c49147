/*==========================================================================
 * [ Generated File ( Do Not Edit It. Edit xls ) ]
 * 
 * File 	: StringConstantData.cs
 * Desc 	: StringConstant Data
 *===========================================================================*/

using System;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[Serializable]
public class StringConstantData
{ 
	[XmlIgnore]
	[SerializeField]
	private SecureStringConstantID m_secureID = new SecureStringConstantID();
	[XmlElement("Value")] public string Value;

    [XmlElement("Symbol")]
    public StringConstantID ID
    {
        get
        {
			return (StringConstantID) m_secureID.GetValue();
        }
        set
        {
			m_secureID.SetValue( (int) value);
        }
    }
	
}
