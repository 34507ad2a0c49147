using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Base of every JSON node. Objects, arrays and values override what they hold; the base
    /// answers as an empty node. Values are kept as their text and read through Value or AsInt.
    /// </summary>
    public class JSONNode
    {
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }

        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return ""; } set { } }

        public virtual int Count { get { return 0; } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        public virtual JSONNode Remove(string aKey) { return null; }

        public virtual JSONNode Remove(int aIndex) { return null; }

        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public virtual IEnumerable<JSONNode> ChildKeys { get { yield break; } }

        public override string ToString() { return "JSONNode"; }

        public virtual string ToString(string aPrefix) { return "JSONNode"; }

        public virtual void Serialize(BinaryWriter aWriter) { }

        public virtual int AsInt
        {
            get
            {
                int v;
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        internal static string Escape(string aText)
        {
            StringBuilder sb = new StringBuilder(aText.Length + 2);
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
        /// Reads JSON text into nodes. Strings keep their unescaped text; numbers, true, false and
        /// null keep their literal text. Throws on unbalanced brackets or a bad escape.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            Stack<JSONNode> stack = new Stack<JSONNode>();
            JSONNode ctx = null;
            StringBuilder token = new StringBuilder();
            string tokenName = "";
            bool quoted = false;
            bool tokenIsString = false;
            int i = 0;
            while (i < aJSON.Length)
            {
                char c = aJSON[i];
                if (quoted)
                {
                    if (c == '"')
                        quoted = false;
                    else if (c == '\\')
                    {
                        ++i;
                        if (i >= aJSON.Length)
                            throw new Exception("JSON Parse: bad escape at the end");
                        char e = aJSON[i];
                        switch (e)
                        {
                            case 't': token.Append('\t'); break;
                            case 'r': token.Append('\r'); break;
                            case 'n': token.Append('\n'); break;
                            case 'b': token.Append('\b'); break;
                            case 'f': token.Append('\f'); break;
                            case 'u':
                                if (i + 4 >= aJSON.Length)
                                    throw new Exception("JSON Parse: bad \\u escape");
                                token.Append((char)int.Parse(aJSON.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier));
                                i += 4;
                                break;
                            default: token.Append(e); break;
                        }
                    }
                    else
                        token.Append(c);
                    ++i;
                    continue;
                }
                switch (c)
                {
                    case '{':
                    case '[':
                        JSONNode node = c == '{' ? (JSONNode)new JSONClass() : new JSONArray();
                        if (ctx != null)
                            ctx.Add(tokenName, node);
                        stack.Push(node);
                        ctx = node;
                        tokenName = "";
                        token.Length = 0;
                        tokenIsString = false;
                        break;
                    case '}':
                    case ']':
                        if (stack.Count == 0)
                            throw new Exception("JSON Parse: too many closing brackets");
                        stack.Pop();
                        AddToken(ctx, tokenName, token, tokenIsString);
                        tokenName = "";
                        token.Length = 0;
                        tokenIsString = false;
                        if (stack.Count > 0)
                            ctx = stack.Peek();
                        break;
                    case ':':
                        tokenName = token.ToString();
                        token.Length = 0;
                        tokenIsString = false;
                        break;
                    case '"':
                        quoted = true;
                        tokenIsString = true;
                        break;
                    case ',':
                        AddToken(ctx, tokenName, token, tokenIsString);
                        tokenName = "";
                        token.Length = 0;
                        tokenIsString = false;
                        break;
                    case ' ':
                    case '\t':
                    case '\r':
                    case '\n':
                        break;
                    default:
                        token.Append(c);
                        break;
                }
                ++i;
            }
            if (quoted)
                throw new Exception("JSON Parse: quotation marks do not match");
            if (stack.Count > 0)
                throw new Exception("JSON Parse: brackets are not closed");
            if (ctx == null)
                return new JSONData(token.ToString());
            return ctx;
        }

        private static void AddToken(JSONNode ctx, string tokenName, StringBuilder token, bool tokenIsString)
        {
            if (ctx == null || (token.Length == 0 && !tokenIsString))
                return;
            ctx.Add(tokenName, new JSONData(token.ToString()));
        }
    }
}
