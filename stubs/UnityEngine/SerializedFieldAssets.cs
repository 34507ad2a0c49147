// Stand-in for Unity's asset serializer (UnityEngine), the part XmlSerializer lacks: Unity also keeps an asset's
// private [SerializeField] fields. An element of a table's file that names such a field sets it: a list or array
// from its child elements (one value each), else from its text (string, number, enum name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    internal static class SerializedFieldAssets
    {
        internal static void Read(ScriptableObject asset, string file)
        {
            foreach (var e in XElement.Load(file).Elements())
            {
                FieldInfo f = null;
                for (var t = asset.GetType(); f == null && t != null && t != typeof(ScriptableObject); t = t.BaseType)
                    f = t.GetField(e.Name.LocalName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null && f.IsDefined(typeof(SerializeField), false)) f.SetValue(asset, Value(f.FieldType, e));
            }
        }

        static object Value(Type type, XElement e)
        {
            bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (!type.IsArray && !list)
                return type.IsEnum ? Enum.Parse(type, e.Value.Trim()) : Convert.ChangeType(e.Value, type, System.Globalization.CultureInfo.InvariantCulture);
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var items = e.Elements().Select(item => Value(element, item)).ToArray();
            var array = Array.CreateInstance(element, items.Length);
            Array.Copy(items, array, items.Length);
            return type.IsArray ? array : Activator.CreateInstance(type, array);
        }
    }
}
