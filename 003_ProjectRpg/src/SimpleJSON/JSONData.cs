using System.IO;

namespace SimpleJSON
{
	/// <summary>
	/// Leaf node holding one value as text, written back as a quoted string.
	/// </summary>
	public class JSONData : JSONNode
	{
		private string m_Data;

		public JSONData(string aData)
		{
			m_Data = aData;
		}

		public override string Value
		{
			get { return m_Data; }
			set { m_Data = value; }
		}

		public override string ToString()
		{
			return "\"" + Escape(m_Data) + "\"";
		}

		public override string ToString(string aPrefix)
		{
			return "\"" + Escape(m_Data) + "\"";
		}

		public override void Serialize(BinaryWriter aWriter)
		{
			// Layout is the Value tag byte, then the length-prefixed string.
			aWriter.Write((byte)JSONBinaryTag.Value);
			aWriter.Write(m_Data);
		}
	}
}
