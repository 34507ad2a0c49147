namespace SimpleJSON
{
	/// <summary>
	/// Stands for a member or element that is not there. It reads as empty, and assigning its Value
	/// adds the value to the node it came from: under its key, or at the end when it has none.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		private readonly JSONNode m_Node;
		private readonly string m_Key;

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

		public override string Value
		{
			get { return ""; }
			set { m_Node.Add(m_Key, new JSONData(value)); }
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
