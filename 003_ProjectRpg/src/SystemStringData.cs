/*
 * Holds the localized system strings. Each SystemStringData carries one ID, its text in ten
 * languages and a font size per language. SystemStringDataBox loads these from an XML TextAsset
 * into a dictionary keyed by SystemStringID. Loading runs either on the calling thread or on a
 * worker thread that a coroutine waits on; in both cases LoadData clears and refills the list and
 * dictionary, then sets IsInit. GetString picks the text for LanguageInfo.LanguageType through
 * GetData, which waits while an async load is still running. The volatile flags IsInit and
 * m_isLoading pass load state between the worker and readers.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SystemStringData
{
    public string IDName;

    [XmlIgnore]
    public SystemStringID ID;

    /// <summary>
    /// The getter writes the enum name back, so an entry read from "X" is written as the same
    /// symbol "X".
    /// </summary>
    [XmlElement("Symbol")]
    public string SetID
    {
		get
		{
            return ID.ToString();
		}
        set
        {
			// An empty Symbol element maps to None and leaves IDName untouched.
			if( string.IsNullOrEmpty( value ) )
			{
				ID = SystemStringID.None;
				return;
			}
			// Enum.Parse needs an exact SystemStringID name or a number. Any other text throws an
			// exception instead of being logged.
			ID = (SystemStringID)System.Enum.Parse( ID.GetType(), value );
			IDName = ID.ToString();
        }

    }


    [XmlElement("StringKor")]
    public string StringKor;

    [XmlElement("StringEng")]
    public string StringEng;

    [XmlElement("StringJpn")]
    public string StringJpn;

    [XmlElement("StringChnTra")]
    public string StringChnTra;

    [XmlElement("StringChnSim")]
    public string StringChnSim;

    [XmlElement("StringEsp")]
    public string StringEsp;

    [XmlElement("StringFra")]
    public string StringFra;

    [XmlElement("StringDeu")]
    public string StringDeu;

    [XmlElement("StringTha")]
    public string StringTha;

    [XmlElement("StringVnm")]
    public string StringVnm;


    /// <summary>
    /// Font sizes live in SecureInteger fields. SerializeField lets Unity serialize them, and
    /// XmlIgnore keeps them out of the XML, which reaches them only through the int properties
    /// below.
    /// </summary>
    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureKorFontSize = new SecureInteger( SecureID.GameData );

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureEngFontSize = new SecureInteger( SecureID.GameData );

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureJpnFontSize = new SecureInteger( SecureID.GameData );

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureChnTraFontSize = new SecureInteger( SecureID.GameData );

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureChnSimFontSize = new SecureInteger( SecureID.GameData );

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureEspFontSize = new SecureInteger( SecureID.GameData );

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureFraFontSize = new SecureInteger( SecureID.GameData );

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureDeuFontSize = new SecureInteger( SecureID.GameData );

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureThaFontSize = new SecureInteger( SecureID.GameData );

    [XmlIgnore]
    [SerializeField]
    private SecureInteger m_secureVnmFontSize = new SecureInteger( SecureID.GameData );

    /// <summary>
    /// Each property passes straight through to its SecureInteger, so the plain int is never stored
    /// in a field of this class.
    /// </summary>
    [XmlElement("KorFontSize")]
    public int KorFontSize
    {
        get { return m_secureKorFontSize.GetValue(); }
        set { m_secureKorFontSize.SetValue( value ); }
    }

    [XmlElement("EngFontSize")]
    public int EngFontSize
    {
        get { return m_secureEngFontSize.GetValue(); }
        set { m_secureEngFontSize.SetValue( value ); }
    }

    [XmlElement("JpnFontSize")]
    public int JpnFontSize
    {
        get { return m_secureJpnFontSize.GetValue(); }
        set { m_secureJpnFontSize.SetValue( value ); }
    }

    [XmlElement("ChnTraFontSize")]
    public int ChnTraFontSize
    {
        get { return m_secureChnTraFontSize.GetValue(); }
        set { m_secureChnTraFontSize.SetValue( value ); }
    }

    [XmlElement("ChnSimFontSize")]
    public int ChnSimFontSize
    {
        get { return m_secureChnSimFontSize.GetValue(); }
        set { m_secureChnSimFontSize.SetValue( value ); }
    }

    [XmlElement("EspFontSize")]
    public int EspFontSize
    {
        get { return m_secureEspFontSize.GetValue(); }
        set { m_secureEspFontSize.SetValue( value ); }
    }

    [XmlElement("FraFontSize")]
    public int FraFontSize
    {
        get { return m_secureFraFontSize.GetValue(); }
        set { m_secureFraFontSize.SetValue( value ); }
    }

    [XmlElement("DeuFontSize")]
    public int DeuFontSize
    {
        get { return m_secureDeuFontSize.GetValue(); }
        set { m_secureDeuFontSize.SetValue( value ); }
    }

    [XmlElement("ThaFontSize")]
    public int ThaFontSize
    {
        get { return m_secureThaFontSize.GetValue(); }
        set { m_secureThaFontSize.SetValue( value ); }
    }

    [XmlElement("VnmFontSize")]
    public int VnmFontSize
    {
        get { return m_secureVnmFontSize.GetValue(); }
        set { m_secureVnmFontSize.SetValue( value ); }
    }
}

public class SystemStringDataBox : Singleton<SystemStringDataBox>
{
    /// <summary>
    /// The source XML, assigned through Unity serialization. Both load methods log an error and
    /// stop if it is missing.
    /// </summary>
    [SerializeField]
    private TextAsset m_systemStringXmlData = null;

    /// <summary>
    /// The lookup that GetData uses. It holds only the first entry for each ID.
    /// </summary>
    Dictionary<SystemStringID, SystemStringData> DictionaryData = new Dictionary<SystemStringID, SystemStringData>();

    /// <summary>
    /// Marked volatile because the worker thread writes it while GetData polls it from other
    /// threads.
    /// </summary>
    [System.NonSerializedAttribute]
    public volatile bool IsInit = false;

    /// <summary>
    /// True from just before the worker starts until the worker's finally block runs.
    /// </summary>
    private volatile bool m_isLoading = false;

    /// <summary>
    /// Every deserialized entry in document order, duplicates included.
    /// </summary>
    [SerializeField]
    List<SystemStringData> ListData = new List<SystemStringData>();

    public void LoadSystemStringData()
    {
        // A missing asset or text only logs an error. IsInit keeps whatever value it already had.
        if( ( m_systemStringXmlData == null ) || ( m_systemStringXmlData.text == null ) )
        {
            DalnoTix.LogError( "System String Data is null.", true );
            return;
        }

        LoadData( m_systemStringXmlData.text );
    }

    public IEnumerator LoadSystemStringDataAsync()
    {
        if( ( m_systemStringXmlData == null ) || ( m_systemStringXmlData.text == null ) )
        {
            DalnoTix.LogError( "System String Data is null.", true );
            yield break;
        }

        // The text is read here on the calling thread, so the worker thread only ever sees a plain
        // string.
        string xmlText = m_systemStringXmlData.text;

        Thread threadLoad = new Thread(delegate()
        {
            try
            {
                LoadData( xmlText );
            }
            finally
            {
                // The finally block clears the flag even if LoadData throws. GetData then stops
                // waiting: it returns null if IsInit was never set.
                m_isLoading = false;
            }
        });

        // The flag is set before Start, so a GetData call that runs during thread start-up already
        // sees a load in progress and waits.
        m_isLoading = true;
        threadLoad.Start();

        // Yields one frame at a time until the worker ends. A coroutine that yields on this method
        // resumes only after loading has finished.
        while( threadLoad.IsAlive )
        {
            yield return null;
        }
    }

    #region Decompose XML
    private void LoadData( string xmlText )
    {
        // Both collections are cleared first, so a reload replaces the earlier contents instead of
        // adding to them.
        DictionaryData.Clear();
        ListData.Clear();

        XmlDocument document = new XmlDocument();
        // A null resolver stops the document from fetching external resources such as DTDs.
        document.XmlResolver = null;

        document.LoadXml( xmlText );

        // Each child of the root element is deserialized on its own from its OuterXml. A child
        // with an unexpected element name is logged and skipped, and the rest are still read.
        var xmlNodeList = document.DocumentElement.ChildNodes;

        foreach( XmlNode xmlNode in xmlNodeList )
        {

            if( xmlNode.NodeType == XmlNodeType.Comment )
                continue;

            XmlSerializer serializer = new XmlSerializer( typeof( SystemStringData ) );
            TextReader textReader = new StringReader( xmlNode.OuterXml );
            XmlReader xmlReader = XmlReader.Create( textReader );

            // Because the class has no XmlRoot, CanDeserialize accepts only an element named
            // SystemStringData.
            if( serializer.CanDeserialize( xmlReader ) == true )
            {
                SystemStringData data = serializer.Deserialize( xmlReader ) as SystemStringData;
                if( data != null )
                {
                    ListData.Add( data );
                }
                else
                {
                    DalnoTix.LogError( "xml deserialize failed : " + xmlNode.Name, true );
                }
            }
            else
            {
                DalnoTix.LogError( "The Xml [" + xmlNode.Name + "] can not deserialize.", true );
            }
        }

        // Second pass: the first entry for each ID wins. For example, two entries with an empty
        // Symbol both get None, and the second is logged as a duplicate.
        foreach( var kSystemStringData in ListData )
        {
            if( DictionaryData.ContainsKey( kSystemStringData.ID ) == true )
            {
                DalnoTix.LogError( "Duplicated Data : " + kSystemStringData.ID, true );
                continue;
            }

            DictionaryData.Add( kSystemStringData.ID, kSystemStringData );
        }

        DalnoTix.Log( "Init SystemStringXmlData", false );
        // Set last, after both collections are complete. GetData waits for this flag.
        IsInit = true;
    }

    #endregion
    /// <summary>
    /// Returns string.Empty, never null, in these cases: the ID is None or unknown, the current
    /// language's text is empty, or the language has no case below.
    /// </summary>
    public string GetString( SystemStringID stringID )
    {
        SystemStringData data = GetData( stringID );

        if( data == null)
            return string.Empty;

        string ret = string.Empty;

        // The language is read on every call, so switching LanguageInfo.LanguageType changes the
        // results at once without reloading.
        switch( LanguageInfo.LanguageType )
        {
            case GameLanguageType.Korean:
                if( string.IsNullOrEmpty( data.StringKor ) == true )
                    return ret;

                ret = data.StringKor;
                break;

            case GameLanguageType.English:
                if( string.IsNullOrEmpty( data.StringEng ) == true )
                    return ret;

                ret = data.StringEng;
                break;

            case GameLanguageType.Japanese:
                if( string.IsNullOrEmpty( data.StringJpn ) == true )
                    return ret;

                ret = data.StringJpn;
                break;

            case GameLanguageType.ChineseTraditional:
                if( string.IsNullOrEmpty( data.StringChnTra ) == true )
                    return ret;

                ret = data.StringChnTra;
                break;

            case GameLanguageType.ChineseSimplified:
                if( string.IsNullOrEmpty( data.StringChnSim ) == true )
                    return ret;

                ret = data.StringChnSim;
                break;
            case GameLanguageType.Spanish:
                if( string.IsNullOrEmpty( data.StringEsp ) == true )
                    return ret;

                ret = data.StringEsp;
                break;
            case GameLanguageType.French:
                if( string.IsNullOrEmpty( data.StringFra ) == true )
                    return ret;

                ret = data.StringFra;
                break;
            case GameLanguageType.German:
                if( string.IsNullOrEmpty( data.StringDeu ) == true )
                    return ret;

                ret = data.StringDeu;
                break;
            case GameLanguageType.Thai:
                if( string.IsNullOrEmpty( data.StringTha ) == true )
                    return ret;

                ret = data.StringTha;
                break;

            case GameLanguageType.Vietnamese:
                if( string.IsNullOrEmpty( data.StringVnm ) == true )
                    return ret;

                ret = data.StringVnm;
                break;

            default:
                return ret;
        }

        // Turns the two-character sequence backslash-n from the XML into a real line break. For
        // example, A\nB written with a literal backslash becomes A and B on separate lines.
        ret = ret.Replace( "\\n", "\n" );

        return ret;
    }

    /// <summary>
    /// Spins without yielding while an async load is running, logging only the first time, and returns
    /// null if no load is running and IsInit is false. When called on the main thread during an async
    /// load, this busy-waits until the worker has finished.
    /// </summary>
    private SystemStringData GetData( SystemStringID id )
    {
        // None returns at once without waiting. It is also the key that entries with an empty
        // Symbol share, so they are never returned from here.
        if( id == SystemStringID.None )
            return null;

        bool bPrintError = true;
        while( IsInit == false )
        {
            if( bPrintError == true )
            {
                DalnoTix.LogErrorFormat( true, "LoadSystemStringData is not finished. ID : {0}", id.ToString() );
                bPrintError = false;
            }

            if( m_isLoading == false && IsInit == false )
                return null;
        }

        // Reached only once IsInit is true. An ID that is missing from the data gives null.
        SystemStringData data = null;
        if( DictionaryData.TryGetValue( id, out data ) == true )
            return data;

        return null;
    }
}
