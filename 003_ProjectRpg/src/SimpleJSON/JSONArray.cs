/*
 * JSON array node backed by a list. It provides JSONNode's indexers, add, remove, enumeration,
 * text output and binary output. A read out of range returns a JSONLazyCreator bound to this
 * array. A write out of range, and any keyed write, appends to the end instead of failing.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON {
	public class JSONArray : JSONNode, IEnumerable {
		private List<JSONNode> m_List = new List<JSONNode>();
		public JSONArray() {}

		public override JSONNode this[int aIndex] { 
			get { 
				if (aIndex<0 || aIndex >= m_List.Count) 
				  return new JSONLazyCreator(this);
				return m_List[aIndex]; 
			}
			set {
				// An out-of-range index appends. Setting index 5 on a two-item array stores the
				// node at index 2.
				if( aIndex<0 || aIndex >= m_List.Count)
					m_List.Add(value);
				else
					m_List[aIndex] = value;
			}
		}

		/// <summary>
		/// The key is ignored. Reads give a JSONLazyCreator and writes append.
		/// </summary>
		public override JSONNode this[string aKey] {
			get{ return new JSONLazyCreator(this);}
			set{ m_List.Add(value); }
		}

		public override int Count { get { return m_List.Count; } }

		public override void Add(string aKey, JSONNode aItem)
		{
			m_List.Add(aItem);
		}
		
		/// <summary>
		/// Returns null rather than throwing when the index is out of range.
		/// </summary>
		public override JSONNode Remove(int aIndex){
			if(aIndex <0 || aIndex >= m_List.Count)
				return null;
			JSONNode tmp = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return tmp;
		}
		
		/// <summary>
		/// Returns aNode whether or not it was found in the list.
		/// </summary>
		public override JSONNode Remove(JSONNode aNode){
			m_List.Remove(aNode);
			return aNode;
		}

		public override IEnumerable<JSONNode> Childs {
			get{
				foreach(JSONNode N in m_List)
					yield return N;
			}
		}

		public IEnumerator GetEnumerator(){
			foreach(JSONNode N in m_List)
			{ yield return N; }
		}

		public override string ToString () {
			string s = "[ ";
			foreach(JSONNode N in m_List) 
			{
				// "[ " alone has length 2, so the comma goes in only before the second and later
				// items.
				if (s.Length > 2) 
					s += ", ";
				s += N.ToString();
			}
			s += " ]";
			return s;
		}

		public override string ToString (string aPrefix)
		{
			string s = "[ ";
			foreach (JSONNode N in m_List) {
				// Each item adds a newline, the prefix and three spaces, so the length passes 3
				// once the first item is in.
				if (s.Length > 3)
					s += ", ";
				s += "\n" + aPrefix + "   ";
				s += N.ToString(aPrefix + "   ");
			}
			s += "\n" + aPrefix + "]";
			return s;
		}

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Array);
			// The count is written as a 4-byte int ahead of the items, so a reader knows how many
			// child nodes follow.
			aWriter.Write(m_List.Count);
			for(int i = 0; i < m_List.Count; i++)
			{
				m_List[i].Serialize(aWriter);
			}
		}
	}
}
