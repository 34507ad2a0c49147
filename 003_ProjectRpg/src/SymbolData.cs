using System;
using System.Collections.Generic;

/// <summary>
/// Turns the symbol names the table XML uses into enum values and back. A define name is the
/// enum's name followed by "_DEFINE", e.g. "SkillID_DEFINE" for SkillID. An empty symbol reads as
/// 0 (None); an unknown one gives -1, which no table enum defines, so the caller's Enum.IsDefined
/// check reports it.
/// </summary>
public static class SymbolData
{
    const string DefineSuffix = "_DEFINE";
    const int InvalidSymbolID = -1;

    static readonly Dictionary<string, Type> s_defineTypes = new Dictionary<string, Type>();

    static Type GetDefineType(string defineName)
    {
        lock (s_defineTypes)
        {
            Type type;
            if (s_defineTypes.TryGetValue(defineName, out type))
                return type;

            string typeName = defineName.EndsWith(DefineSuffix) ? defineName.Substring(0, defineName.Length - DefineSuffix.Length) : defineName;
            type = typeof(SymbolData).Assembly.GetType(typeName);
            if (type != null && type.IsEnum == false)
                type = null;

            s_defineTypes.Add(defineName, type);
            return type;
        }
    }

    public static int GetSymbolID(string defineName, string symbol)
    {
        if (string.IsNullOrEmpty(symbol))
            return 0;

        Type type = GetDefineType(defineName);
        if (type == null)
        {
            DalnoTix.LogError("Unknown symbol define : " + defineName);
            return InvalidSymbolID;
        }

        try
        {
            // Enum.Parse also takes the number itself, so "5" reads as 5.
            return Convert.ToInt32(Enum.Parse(type, symbol.Trim()));
        }
        catch (ArgumentException)
        {
            return InvalidSymbolID;
        }
        catch (OverflowException)
        {
            return InvalidSymbolID;
        }
    }

    public static string GetSymbolName(string defineName, int id)
    {
        Type type = GetDefineType(defineName);
        if (type == null)
            return id.ToString();

        string name = Enum.GetName(type, Enum.ToObject(type, id));
        return name ?? id.ToString();
    }
}
