/*
 * Reads JSON text into a tree of nodes with a recursive-descent reader, and defines the virtual
 * members that every node type overrides. Parse calls ParseElement, which looks at the first
 * non-space character: an object or array calls ParseElement again for each member, a quoted
 * string goes through ParseString, and anything else is read as a bare token up to the next
 * delimiter. All the helpers share one position counter passed by reference, and each moves it
 * past the text it has consumed. Parse then checks that nothing but whitespace is left.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// Base of every node. A plain node has no children: the indexers give null and ignore sets, and
	/// its text is Value. Strings convert to value nodes and nodes back to their Value.
	/// </summary>
	public class JSONNode
	{
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }

		public virtual JSONNode this[string aKey] { get { return null; } set { } }

		public virtual string Value { get { return ""; } set { } }

		public virtual int Count { get { return 0; } }

		public virtual void Add(string aKey, JSONNode aItem)
		{
		}

		public virtual JSONNode Remove(string aKey)
		{
			return null;
		}

		public virtual JSONNode Remove(int aIndex)
		{
			return null;
		}

		public virtual JSONNode Remove(JSONNode aNode)
		{
			return null;
		}

		public virtual IEnumerable<JSONNode> Childs
		{
			get { yield break; }
		}

		public virtual IEnumerable<JSONNode> ChildKeys
		{
			get { yield break; }
		}

		public override string ToString()
		{
			return "JSONNode";
		}

		public virtual string ToString(string aPrefix)
		{
			return "JSONNode";
		}

		public virtual void Serialize(BinaryWriter aWriter)
		{
		}

		/// <summary>
		/// Value read as an integer; 0 when it is not one.
		/// </summary>
		public virtual int AsInt
		{
			get
			{
				int v;
				// NumberStyles.Integer allows whitespace around the digits and a leading sign, so
				// " -42 " gives -42. Text such as "12.5" or "abc", or a number outside the int
				// range, gives 0.
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
			}
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public static implicit operator string(JSONNode d)
		{
			// A null node converts to a null string instead of throwing.
			return (d == null) ? null : d.Value;
		}

		/// <summary>
		/// Only these seven characters are escaped; every other character, including non-ASCII
		/// text, is copied unchanged.
		/// </summary>
		internal static string Escape(string aText)
		{
			var sb = new StringBuilder();
			foreach (char c in aText)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\"': sb.Append("\\\""); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads JSON text into JSONClass, JSONArray and JSONData nodes. Numbers, true, false and null
		/// are kept as value nodes holding their text. Throws on text that is not JSON.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			int pos = 0;
			JSONNode node = ParseElement(aJSON, ref pos);
			SkipSpace(aJSON, ref pos);
			// Trailing text is rejected: for "{}x", pos stops at 2 and the exception reports that
			// position.
			if (pos != aJSON.Length)
			{
				throw new FormatException("JSON Parse: unexpected text at " + pos);
			}
			return node;
		}

		private static JSONNode ParseElement(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length)
			{
				throw new FormatException("JSON Parse: unexpected end");
			}
			char c = s[pos];
			if (c == '{')
			{
				var obj = new JSONClass();
				pos++;
				SkipSpace(s, ref pos);
				// An empty object is handled here because the loop below always expects a key
				// first.
				if (pos < s.Length && s[pos] == '}')
				{
					pos++;
					return obj;
				}
				while (true)
				{
					SkipSpace(s, ref pos);
					// Keys must be quoted, since ParseString starts with Expect('"').
					string key = ParseString(s, ref pos);
					SkipSpace(s, ref pos);
					Expect(s, ref pos, ':');
					obj.Add(key, ParseElement(s, ref pos));
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',')
					{
						pos++;
						continue;
					}
					// After a member there must be either a comma or the closing brace. For
					// {"a":1,}, the comma sends the loop back to ParseString, which finds '}'
					// instead of '"' and throws.
					Expect(s, ref pos, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				var arr = new JSONArray();
				pos++;
				SkipSpace(s, ref pos);
				if (pos < s.Length && s[pos] == ']')
				{
					pos++;
					return arr;
				}
				while (true)
				{
					// A null key appends the element to the array. A trailing comma, as in [1,],
					// ends up in ParseElement at ']' and throws at the empty-token check.
					arr.Add(null, ParseElement(s, ref pos));
					SkipSpace(s, ref pos);
					if (pos < s.Length && s[pos] == ',')
					{
						pos++;
						continue;
					}
					Expect(s, ref pos, ']');
					return arr;
				}
			}
			if (c == '"')
			{
				return new JSONData(ParseString(s, ref pos));
			}
			int start = pos;
			// A bare token runs until a comma, colon, closing bracket or brace, or whitespace. So
			// true, null and -1.5e3 each become a JSONData holding exactly that text.
			while (pos < s.Length && ",:]} \t\r\n".IndexOf(s[pos]) < 0)
			{
				pos++;
			}
			// An empty token means the current character is itself a delimiter, such as a stray
			// ',' or ']'.
			if (pos == start)
			{
				throw new FormatException("JSON Parse: unexpected '" + c + "' at " + pos);
			}
			return new JSONData(s.Substring(start, pos - start));
		}

		private static string ParseString(string s, ref int pos)
		{
			Expect(s, ref pos, '"');
			var sb = new StringBuilder();
			while (pos < s.Length)
			{
				char c = s[pos++];
				if (c == '"')
				{
					return sb.ToString();
				}
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= s.Length)
				{
					// A backslash at the very end leaves the loop, which ends in the
					// unterminated-string exception.
					break;
				}
				char e = s[pos++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						if (pos + 4 > s.Length)
						{
							throw new FormatException("JSON Parse: bad \\u escape");
						}
						sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.AllowHexSpecifier));
						pos += 4;
						break;
					// Escapes such as \", \\ and \/ keep the character after the backslash.
					default: sb.Append(e); break;
				}
			}
			throw new FormatException("JSON Parse: unterminated string");
		}

		private static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos]))
			{
				pos++;
			}
		}

		private static void Expect(string s, ref int pos, char c)
		{
			if (pos >= s.Length || s[pos] != c)
			{
				throw new FormatException("JSON Parse: expected '" + c + "' at " + pos);
			}
			pos++;
		}
	}
}
