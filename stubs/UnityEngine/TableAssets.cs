// Stand-in for Unity's serialized ScriptableObject assets (UnityEngine): the project ships its tables as XML files,
// one per ScriptableObject class (<Resources.DataRoot>/<ClassName>.xml, in the class's XmlRoot shape). A placeholder of a
// class that has such a file is read from it with XmlSerializer; arrays the file leaves out come back empty, as Unity's do.
// A table with no file is a missing asset (Resources gives null for it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace UnityEngine
{
    internal static class TableAssets
    {
        const string Shipped = "003_ProjectRpg/data/tables";
        static readonly Dictionary<Type, XmlSerializer> s_Serializers = new Dictionary<Type, XmlSerializer>();

        // The shipped folder, found by walking up from the program's folder or the working folder.
        internal static string FindShippedFolder()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, Shipped);
                    if (Directory.Exists(candidate)) return candidate;
                }
            return null;
        }

        // A table class: one in an XmlRoot shape, whose asset is its file.
        internal static bool IsTable(Type type) => type.IsDefined(typeof(XmlRootAttribute), false);

        internal static ScriptableObject Load(Type type, string name)
        {
            if (string.IsNullOrEmpty(Resources.DataRoot) || type.IsAbstract) return null;
            string file = Path.Combine(Resources.DataRoot, type.Name + ".xml");
            if (!File.Exists(file)) return null;
            XmlSerializer serializer;
            lock (s_Serializers)
                if (!s_Serializers.TryGetValue(type, out serializer)) s_Serializers[type] = serializer = new XmlSerializer(type);
            ScriptableObject so;
            using (var stream = File.OpenRead(file)) so = (ScriptableObject)serializer.Deserialize(stream);
            SerializedFieldAssets.Read(so, file);
            FillAsUnityDoes(so, 0);
            so.name = name;
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }

        // Unity's serializer leaves no serialized array or [Serializable] class field null, in the rows too (10 levels deep).
        static void FillAsUnityDoes(object obj, int depth)
        {
            if (obj == null || depth > 10) return;
            for (var t = obj.GetType(); t != null && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    object value = f.GetValue(obj);
                    if (f.FieldType.IsArray)
                    {
                        if (value == null) f.SetValue(obj, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                        else if (!f.FieldType.GetElementType().IsValueType)
                            foreach (object item in (Array)value) FillAsUnityDoes(item, depth + 1);
                    }
                    else if (IsSerializableClass(f.FieldType))
                    {
                        if (value == null && f.FieldType.GetConstructor(Type.EmptyTypes) != null) f.SetValue(obj, value = Activator.CreateInstance(f.FieldType));
                        FillAsUnityDoes(value, depth + 1);
                    }
                }
        }

        static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
                && type.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
