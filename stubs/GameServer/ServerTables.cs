// Stand-in for the game's server: the table data it answers from, read from the same shipped XML files the client
// loads (one file per table class), through the game's own table classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GameServer
{
    public static class ServerTables
    {
        static readonly Dictionary<Type, GameDataBase> s_tables = new Dictionary<Type, GameDataBase>();

        /// <summary>The table of that class, read once; an empty one when the file is missing.</summary>
        public static T Get<T>() where T : GameDataBase, new()
        {
            lock (s_tables)
            {
                GameDataBase table;
                if (s_tables.TryGetValue(typeof(T), out table)) return (T)table;
                string file = UnityEngine.Resources.DataRoot == null ? null : Path.Combine(UnityEngine.Resources.DataRoot, typeof(T).Name + ".xml");
                T read = null;
                if (file != null && File.Exists(file))
                    using (var stream = File.OpenRead(file)) read = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                read = read ?? new T();
                foreach (var field in typeof(T).GetFields())
                    if (field.FieldType.IsArray && field.GetValue(read) == null) field.SetValue(read, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                read.CreateData();
                s_tables[typeof(T)] = read;
                return read;
            }
        }
    }
}
