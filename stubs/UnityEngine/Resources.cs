// Stand-in for Unity's Resources (UnityEngine): the project holds no assets, so loading gives blank placeholders.
// A prefab by name is a template GameObject holding the component class of that name (searched in the loaded assemblies),
// its serialized Unity-object fields filled by blank placeholders, named after the field (a prefab field after its class too)
// (a component field gets a child object, in a holder
// object of its own, holding that component, however deep, a class met again below itself cut; a component looked up on a placeholder is filled as a prefab's own). A TextAsset is read from a file under Resources.DataRoot
// when one is there (by its path, or for a serialized field by the field's name); a serialized text field with no file
// stays unset. The serialized values
// a prefab is known to hold come from <Resources.DataRoot>/Prefabs/<ClassName>.xml when there is one, for each component
// of that class the stand-in makes: an element a field (text, enum name, number; a list of elements; a serializable
// entry's fields); a GameObject is a child of the name given, at the x, y, z given, holding the components its elements
// name (with their values) and its Child elements, and no more; a component is such a child holding the class its
// "class" attribute names; a UnityEvent names a public method of the nearest holder up the hierarchy; Child elements
// add children; an element with none="true" leaves its field empty (Unity's None), a GameObject's path="A/B" points at
// an object made above it below the holder ("" the holder, ".." a parent), a component's at the one of its class that
// object holds. A reference to one of the game's own component classes that an ancestor holds points at that ancestor's.
// Of the loading images (LoadingImage00, 01, ..., counted until one is missing) the project holds the first alone.
// A new script's serialized fields get Unity's defaults (no null string, array, list or serializable entry), and an
// array's null serializable entries are filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        /// <summary>Folder searched for TextAssets by path (stand-in only), by default the shipped data folder; null: text assets are blank.</summary>
        public static string DataRoot = TableAssets.FindShippedFolder();

        const int MaxNesting = 4;
        static int s_Nesting;
        // component classes being filled down the current chain: one met again below itself is cut (a finite prefab)
        static readonly HashSet<Type> s_Filling = new HashSet<Type>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_TypesByName = new Dictionary<string, Type>();
        // the fields a prefab's data leaves empty (Unity's None), which get no placeholder
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<FieldInfo>> s_None = new System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<FieldInfo>>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + ":" + path;
            if (s_Cache.TryGetValue(key, out var cached) && cached) return cached;
            Object asset = Create(path, systemTypeInstance);
            if (asset != null) s_Cache[key] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var req = new ResourceRequest { m_Asset = Load(path, type) };
            req.Complete();
            return req;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var kv in s_Cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).ToList()) s_Cache.Remove(kv.Key);
        }

        internal static void ClearCache() => s_Cache.Clear();

        static string LastSegment(string path)
        {
            string name = path.Replace('\\', '/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            return name;
        }

        static Object Create(string path, Type type)
        {
            string name = LastSegment(path);
            if (type == typeof(Object) || type == typeof(GameObject)) return CreatePrefab(name, FindComponentType(name, typeof(Component)));
            if (typeof(Component).IsAssignableFrom(type))
            {
                Type t = FindComponentType(name, type) ?? (type.IsAbstract ? null : type);
                if (t == null) return null;
                return CreatePrefab(name, t).GetComponent(type);
            }
            if (type == typeof(TextAsset)) return LoadText(path) ?? new TextAsset { name = name };
            if (name.StartsWith("LoadingImage", StringComparison.Ordinal) && name != "LoadingImage00") return null;
            var blank = Blank(type, name);
            if (blank is ScriptableObject so) FillFields(so, so.GetType(), null, 1);
            return blank;
        }

        static TextAsset LoadText(string path)
        {
            if (string.IsNullOrEmpty(DataRoot)) return null;
            foreach (var ext in new[] { "", ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" })
            {
                string file = Path.Combine(DataRoot, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = LastSegment(path) };
            }
            return null;
        }

        // A component class named like the asset, the game's own assembly first.
        static Type FindComponentType(string name, Type baseType)
        {
            string key = baseType.FullName + ":" + name;
            lock (s_TypesByName)
            {
                if (s_TypesByName.TryGetValue(key, out var found)) return found;
                string standIn = typeof(Object).Assembly.GetName().Name;
                var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == standIn))
                    .OrderBy(a => a.GetName().Name == "ProjectRpg" ? 0 : a == typeof(Object).Assembly ? 1 : 2);
                foreach (var asm in assemblies)
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    found = types.FirstOrDefault(t => t.Name == name && !t.IsAbstract && !t.IsGenericTypeDefinition && baseType.IsAssignableFrom(t) && typeof(Component).IsAssignableFrom(t));
                    if (found != null) break;
                }
                s_TypesByName[key] = found;
                return found;
            }
        }

        static GameObject CreatePrefab(string name, Type componentType)
        {
            bool rect = componentType != null && IsUiType(componentType);
            var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.m_IsAsset = true;
            go.m_Placeholder = true;
            if (componentType != null && !typeof(Transform).IsAssignableFrom(componentType)) AddFilled(go, componentType, 1);
            return go;
        }

        // UI classes live under a RectTransform (their namespaces or names say so).
        static bool IsUiType(Type t) => (t.Namespace ?? "").StartsWith("UnityEngine.UI") || (t.Namespace ?? "").StartsWith("UnityEngine.EventSystems") || t.Name.EndsWith("UI") || typeof(RectTransform).IsAssignableFrom(t);

        // What Unity's serializer gives a new script's fields: no null string, array, list or serializable class (references stay null).
        internal static void SetSerializedDefaults(object target, Type type, int depth)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(Flags))
                {
                    if (!Serialized(f) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                    else if (!ft.IsValueType && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                             && ft.IsDefined(typeof(SerializableAttribute), false) && depth < MaxNesting && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(ft);
                        SetSerializedDefaults(value, ft, depth + 1);
                    }
                    if (value != null) f.SetValue(target, value);
                }
        }

        internal static void FillSerializedFields(Component c) => FillFields(c, c.GetType(), c.gameObject, 1);

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static void FillFields(object target, Type type, GameObject owner, int depth)
        {
            if (target is Component && owner != null) ApplyPrefabValues(target, type, owner, depth);
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly; // stand-ins get only their object and render texture references filled
                foreach (var f in t.GetFields(Flags))
                {
                    if (!Serialized(f)) continue;
                    if (standIn && f.FieldType != typeof(GameObject) && f.FieldType != typeof(RenderTexture) && !typeof(Component).IsAssignableFrom(f.FieldType)) continue;
                    object current = f.GetValue(target);
                    if (current is Object o && o || s_None.TryGetValue(target, out var none) && none.Contains(f)) continue;
                    // Unity's serializer leaves no element of a serializable class null
                    if (current is Array items && !typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                        for (int i = 0; i < items.Length; i++)
                            if (items.GetValue(i) == null) items.SetValue(Placeholder(f.FieldType.GetElementType(), f.Name, owner, depth), i);
                    if (current != null && !(current is Object))
                    {
                        // a serializable class made with the component still gets its references filled
                        Type ct = current.GetType();
                        if (!ct.IsValueType && !(current is string) && !(current is IEnumerable) && ct.IsDefined(typeof(SerializableAttribute), false) && s_Nesting < MaxNesting)
                        {
                            s_Nesting++;
                            try { FillFields(current, ct, owner, depth); }
                            finally { s_Nesting--; }
                        }
                        continue;
                    }
                    object value = Placeholder(f.FieldType, f.Name, owner, depth, target.GetType());
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        static object Placeholder(Type type, string fieldName, GameObject owner, int depth, Type holder = null)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                string childName = fieldName.StartsWith("m_") ? fieldName.Substring(2) : fieldName.TrimStart('_');
                // a prefab a field names is an asset of its own: named after the holding class too, two prefabs never share a name
                if (holder != null && fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) childName = holder.Name + "." + childName;
                // text is content, not a look: a text field is read from a file named after the field, or stays unset
                if (type == typeof(TextAsset)) return LoadText(childName);
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    if (owner == null) return null;
                    if (typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(Object).Assembly)
                        for (var up = owner.m_Transform.m_Parent; up != null; up = up.m_Parent)
                            if (up.gameObject.m_Components.FirstOrDefault(c => c.GetType() == type) is Component held) return held;
                    if (type.IsAbstract || type.IsInterface) return null;
                    bool rect = type != typeof(GameObject) && IsUiType(type);
                    if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
                    {
                        var go = MakeChild(owner, childName, rect);
                        return type == typeof(GameObject) ? go : go.m_Transform;
                    }
                    // a referenced component sits in a holder of its own, as a widget in its frame does
                    if (!s_Filling.Add(type)) return null;
                    try
                    {
                        return AddFilled(MakeChild(MakeChild(owner, childName, rect), childName, rect), type, depth + 1);
                    }
                    finally { s_Filling.Remove(type); }
                }
                return Blank(type, fieldName);
            }
            // a serializable class is part of the component that holds it: its fields are filled at the same depth
            if (!type.IsValueType && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && s_Nesting < MaxNesting)
            {
                object obj;
                try { obj = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { return null; }
                s_Nesting++;
                try { FillFields(obj, type, owner, depth); }
                finally { s_Nesting--; }
                return obj;
            }
            return null;
        }

        static void ApplyPrefabValues(object target, Type type, GameObject owner, int depth)
        {
            if (string.IsNullOrEmpty(DataRoot)) return;
            string file = Path.Combine(DataRoot, "Prefabs", type.Name + ".xml");
            if (File.Exists(file)) ApplyValues(target, XElement.Load(file), owner, depth);
        }

        static void ApplyValues(object target, XElement values, GameObject owner, int depth)
        {
            foreach (var e in values.Elements())
            {
                string name = e.Name.LocalName;
                if (name == "Child") { MakeObject(owner, e, depth); continue; }
                FieldInfo f = null;
                for (var t = target.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(name, Flags);
                if (f != null && (bool?)e.Attribute("none") == true) s_None.GetOrCreateValue(target).Add(f);
                else if (f != null) f.SetValue(target, Value(f.FieldType, e, owner, depth));
                else if (target.GetType().GetProperty(name)?.GetValue(target) is UnityEventBase ev) AddCall(ev, e.Value.Trim(), owner);
                else throw new InvalidDataException(target.GetType().Name + " has no field " + name);
            }
        }

        // A persistent call to the public method of that name (of no parameter, or of the event's one) on the nearest holder of it up the hierarchy.
        static void AddCall(UnityEventBase e, string method, GameObject owner)
        {
            for (var up = owner.m_Transform; up != null; up = up.m_Parent)
            {
                var holder = up.gameObject.m_Components.FirstOrDefault(c => e.FindMethod(c.GetType(), method) != null);
                if (holder != null) { e.AddPersistentCall(holder, method); return; }
            }
            throw new InvalidDataException("no holder of " + method + " above " + owner.name);
        }

        // A GameObject of a prefab's data: its name (attribute or text), local x, y, z, its components (an element named
        // for the class, holding its values) and its Child elements. It holds what the file says and no more.
        static GameObject MakeObject(GameObject owner, XElement e, int depth)
        {
            var go = MakeChild(owner, (string)e.Attribute("name") ?? e.Value.Trim(), owner.m_Transform is RectTransform);
            go.m_Placeholder = false;
            float At(string axis) => float.Parse((string)e.Attribute(axis) ?? "0", System.Globalization.CultureInfo.InvariantCulture);
            go.m_Transform.localPosition = new Vector3(At("x"), At("y"), At("z"));
            foreach (var c in e.Elements())
            {
                if (c.Name.LocalName == "Child") { MakeObject(go, c, depth + 1); continue; }
                Type t = FindComponentType(c.Name.LocalName, typeof(Component)) ?? throw new InvalidDataException("no component class " + c.Name.LocalName);
                AddFilled(go, t, c, depth + 1);
            }
            return go;
        }

        static Component AddFilled(GameObject go, Type t, XElement values, int depth)
        {
            var c = go.AddComponent(t) ?? go.GetComponent(t); // a transform is there already
            ApplyValues(c, values, go, depth);
            FillFields(c, t, go, depth);
            return c;
        }

        static object Value(Type type, XElement e, GameObject owner, int depth)
        {
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = e.Elements().ToArray();
                var array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Value(element, items[i], owner, depth), i);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            if (type == typeof(string)) return e.Value;
            if (type.IsEnum) return Enum.Parse(type, e.Value.Trim());
            if (type.IsPrimitive) return Convert.ChangeType(e.Value.Trim(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)Activator.CreateInstance(type);
                AddCall(ev, e.Value.Trim(), owner);
                return ev;
            }
            // a GameObject field with an "ancestor" attribute points at the holder's ancestor of that name (a screen a button reports to)
            if (type == typeof(GameObject) && (string)e.Attribute("ancestor") is string up)
            {
                for (var t = owner.m_Transform; t != null; t = t.m_Parent) if (t.gameObject.name == up) return t.gameObject;
                throw new InvalidDataException("no ancestor " + up + " above " + owner.name);
            }
            // a "path" attribute points at the object of that path below the holder, made before it, or at the component of the
            // field's class (or its "class" attribute's) that the object holds
            if ((type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && (string)e.Attribute("path") is string path)
            {
                var at = owner.m_Transform.Find(path) ?? throw new InvalidDataException("no " + path + " below " + owner.name);
                if (type == typeof(GameObject)) return at.gameObject;
                return at.gameObject.GetComponent((string)e.Attribute("class") is string cls ? FindComponentType(cls, type) : type);
            }
            if (type == typeof(GameObject)) return MakeObject(owner, e, depth);
            if (typeof(Component).IsAssignableFrom(type))
            {
                // a child holding the class its "class" attribute names (else the field's), named by "name" or that class
                string className = (string)e.Attribute("class") ?? type.Name;
                Type t = FindComponentType(className, type) ?? throw new InvalidDataException("no component class " + className);
                var child = MakeChild(owner, (string)e.Attribute("name") ?? className, IsUiType(t));
                child.m_Placeholder = false;
                return AddFilled(child, t, e, depth + 1);
            }
            object entry = Activator.CreateInstance(type, true);
            ApplyValues(entry, e, owner, depth);
            return entry;
        }

        internal static GameObject MakeChild(GameObject owner, string name, bool rect)
        {
            rect |= owner.m_Transform is RectTransform;
            var child = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            child.m_Placeholder = true;
            child.m_Transform.m_Parent = owner.m_Transform;
            owner.m_Transform.m_Children.Add(child.m_Transform);
            return child;
        }

        // A component with its serialized fields (and its required components') filled before its lifecycle starts.
        static Component AddFilled(GameObject go, Type type, int depth) => go.AddComponent(type, made => FillFields(made, made.GetType(), go, depth));

        internal static bool CanMake(Type type) => typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters;

        // A component looked up on a placeholder was there from the prefab: its fields are filled before its Awake, which
        // has run if the object was ever active.
        internal static Component MakeComponent(GameObject go, Type type)
        {
            var c = AddFilled(go, type, 1);
            if (c is MonoBehaviour mb && !mb.m_Awoken && go.m_WasActive) EngineLoop.Awaken(mb);
            return c;
        }

        // A blank asset of a type that is not a component.
        static Object Blank(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite) || type == typeof(Object)) o = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(4, 4);
            else if (type == typeof(RenderTexture)) o = new RenderTexture(4, 4, 0, RenderTextureFormat.Default);
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type == typeof(AudioClip)) o = new AudioClip { length = 1f };
            else if (type == typeof(TextAsset)) o = new TextAsset();
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // a table whose file is missing is a missing asset: its reference stays null, as in a build without it
                if (type.IsAbstract || (o = TableAssets.Load(type, name)) == null && TableAssets.IsTable(type)) return null;
                o = o ?? ScriptableObject.CreateInstance(type);
            }
            else if (type.IsAbstract) return null;
            else
            {
                try { o = (Object)Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { return null; }
            }
            if (o != null) o.name = name;
            return o;
        }
    }
}
