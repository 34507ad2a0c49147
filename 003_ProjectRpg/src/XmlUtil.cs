/*
 * Reads the XML file at a path into a T. It returns default(T) when the document's root element
 * does not match T.
 */
using System.IO;
using System.Xml.Serialization;

public class XmlUtil
{
	public static T XmlSerialize<T>(string xmlPath)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		var settings = new System.Xml.XmlReaderSettings();
		// A null resolver stops external resources named in the document from being fetched.
		settings.XmlResolver = null;
		var reader = System.Xml.XmlReader.Create(xmlPath, settings);
		if (serializer.CanDeserialize(reader))
		{
			var obj = (T)serializer.Deserialize(reader);
			return obj;
		}

		return default(T);
	}
}
