/*
 * JSON object node that keeps its members in a string-keyed dictionary and exposes them by key, by
 * enumeration position, as child values and keys, and as text or binary output. Reading a missing
 * key returns a JSONLazyCreator built from this object and the key rather than null, while writes
 * add or replace. Positional access walks the dictionary with ElementAt, so positions follow the
 * dictionary's enumeration order and each lookup is linear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
namespace SimpleJSON
{
    public class JSONClass : JSONNode, IEnumerable
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        public JSONClass() { }

        public override JSONNode this[string aKey]
        {
            get
            {
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }
        public override JSONNode this[int aIndex]
        {
            get {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count
        {
            get { return m_Dict.Count; }
        }

        /// <summary>
        /// A null or empty key gets a fresh GUID string as its key, so keyless items are stored
        /// side by side; any other key replaces an existing entry.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (!string.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
            if (!m_Dict.ContainsKey(aKey))
                return null;
            JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        /// <summary>
        /// Removes the first entry whose value compares equal to aNode with ==; First throws when
        /// nothing matches, and the catch turns that into a null result.
        /// </summary>
        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override System.Collections.Generic.IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Value;
            }
        }

        public override IEnumerable<JSONNode> ChildKeys
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Key;
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                yield return N;
        }

        /// <summary>
        /// The separator test works because after the first pair the string is longer than two
        /// characters, e.g. "{" becomes "{"a":1" and the next pair gets ", " before it.
        /// </summary>
        public override string ToString()
        {
            string s = "{";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                if (s.Length > 2)
                    s += ", ";
                s += "\"" + Escape(N.Key) + "\":" + N.Value.ToString();
            }
            s += "}";
            return s;
        }

        /// <summary>
        /// Each pair starts a new line indented by aPrefix plus three spaces and the child is
        /// rendered with that deeper prefix; "{ " is two characters, so the test here is &gt; 3.
        /// </summary>
        public override string ToString(string aPrefix)
        {
            string s = "{ ";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                if (s.Length > 3)
                    s += ", ";
                s += "\n" + aPrefix + "   ";
                s += "\"" + Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
            }
            s += "\n" + aPrefix + "}";
            return s;
        }

        /// <summary>
        /// Binary layout: the Class tag byte, the member count as an int, then each key as a
        /// BinaryWriter string followed by that child's own Serialize output.
        /// </summary>
        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write(m_Dict.Count);
            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].Serialize(aWriter);
            }
        }
    }
}
