using System;
using System.Collections.Generic;

/// <summary>
/// Turns the symbol names the table XML holds into enum numbers and back. A define table is named
/// after its enum: "BuffID_DEFINE" holds the members of BuffID. A symbol written as a number is
/// taken as that number. An unknown symbol gives -1, which no enum defines, so the caller's
/// IsDefined check logs it; a number no member holds is written back as that number.
/// </summary>
public static class SymbolData
{
    private const string DefineSuffix = "_DEFINE";
    private const int UnknownSymbolID = -1;

    /// <summary>
    /// Tables load on more than one thread, so every look-up goes through this lock.
    /// </summary>
    private static readonly object s_lock = new object();
    private static readonly Dictionary<string, Dictionary<string, int>> s_symbolIDs = new Dictionary<string, Dictionary<string, int>>();
    private static readonly Dictionary<string, Dictionary<int, string>> s_symbolNames = new Dictionary<string, Dictionary<int, string>>();

    public static int GetSymbolID(string defineName, string symbol)
    {
        if (string.IsNullOrEmpty(symbol))
            return UnknownSymbolID;

        symbol = symbol.Trim();

        int number;
        if (int.TryParse(symbol, out number))
            return number;

        lock (s_lock)
        {
            Dictionary<string, int> ids;
            if (LoadDefine(defineName) && s_symbolIDs.TryGetValue(defineName, out ids))
            {
                int id;
                if (ids.TryGetValue(symbol, out id))
                    return id;
            }
        }

        DalnoTix.LogError(string.Format("SymbolData : unknown symbol {0} in {1}", symbol, defineName));
        return UnknownSymbolID;
    }

    public static string GetSymbolName(string defineName, int id)
    {
        lock (s_lock)
        {
            Dictionary<int, string> names;
            if (LoadDefine(defineName) && s_symbolNames.TryGetValue(defineName, out names))
            {
                string name;
                if (names.TryGetValue(id, out name))
                    return name;
            }
        }

        return id.ToString();
    }

    /// <summary>
    /// Reads the enum named by the define table once; the first member of a number keeps its name.
    /// </summary>
    private static bool LoadDefine(string defineName)
    {
        if (s_symbolIDs.ContainsKey(defineName))
            return true;

        if (string.IsNullOrEmpty(defineName) || defineName.EndsWith(DefineSuffix) == false)
            return false;

        string enumName = defineName.Substring(0, defineName.Length - DefineSuffix.Length);
        Type enumType = typeof(SymbolData).Assembly.GetType(enumName);
        if (enumType == null || enumType.IsEnum == false)
        {
            DalnoTix.LogError(string.Format("SymbolData : no enum {0} for {1}", enumName, defineName));
            return false;
        }

        Dictionary<string, int> ids = new Dictionary<string, int>();
        Dictionary<int, string> names = new Dictionary<int, string>();
        foreach (string name in Enum.GetNames(enumType))
        {
            int id = Convert.ToInt32(Enum.Parse(enumType, name));
            ids[name] = id;
            if (names.ContainsKey(id) == false)
                names.Add(id, name);
        }

        s_symbolIDs.Add(defineName, ids);
        s_symbolNames.Add(defineName, names);
        return true;
    }
}
