namespace SimpleJSON
{
    /// <summary>
    /// Stands for a member or element that is not there. It reads as empty; the first value set
    /// through it is added to its parent, under its key when it has one.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private string m_Key;

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
            m_Key = null;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        private void Set(JSONNode aVal)
        {
            if (m_Node == null)
                return;
            if (m_Key == null)
                m_Node.Add(null, aVal);
            else
                m_Node[m_Key] = aVal;
            m_Node = null;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set
            {
                JSONArray tmp = new JSONArray();
                tmp.Add(null, value);
                Set(tmp);
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set
            {
                JSONClass tmp = new JSONClass();
                tmp.Add(aKey, value);
                Set(tmp);
            }
        }

        public override string Value
        {
            get { return null; }
            set { Set(new JSONData(value)); }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null)
                this[0] = aItem;
            else
                this[aKey] = aItem;
        }

        public override string ToString()
        {
            return "";
        }

        public override string ToString(string aPrefix)
        {
            return "";
        }
    }
}
