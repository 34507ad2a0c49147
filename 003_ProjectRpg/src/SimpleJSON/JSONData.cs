using System.IO;

namespace SimpleJSON
{
    /// <summary>
    /// A value node: a string, number, bool or null literal, kept as its text.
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
            return "\"" + Escape(m_Data ?? "") + "\"";
        }

        public override string ToString(string aPrefix)
        {
            return ToString();
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data ?? "");
        }
    }
}
