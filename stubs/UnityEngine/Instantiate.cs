// Stand-in for Unity's Object.Instantiate (UnityEngine): clones a GameObject hierarchy with its components, copying their
// serialized fields and remapping references that point inside the cloned hierarchy, then wakes the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Clones a GameObject hierarchy. CopyHierarchy creates each object and an empty copy of each
    /// live component, and records every source-to-copy pair in a map. CopyFields and CloneValue
    /// then fill the copies, swapping references that point into the hierarchy for their copies.
    /// The root stays flagged as an asset while the fields are filled, so components are
    /// registered, and the root is woken, only after all copies are set and the root is placed.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();
        static readonly Assembly s_StandIn = typeof(Object).Assembly;
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An original that is neither a GameObject nor a component is copied memberwise,
                // so its lists, arrays and other reference fields stay shared with the original,
                // whereas Unity's clone gets its own copies of serialized data.
                var copy = (Object)s_MemberwiseClone.Invoke(original, null);
                copy.NewInstanceId();
                copy.name = original.name + "(Clone)";
                if (copy is Material m) return new Material(m) { name = copy.name };
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject root = CopyHierarchy(src, map);
            root.m_IsAsset = true; // keeps the clone asleep until it is complete
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, sc.GetType(), map, 0);
            foreach (var kv in map)
                if (kv.Value is Component c && !(c is Transform)) EngineLoop.OnComponentAdded(c);

            root.name = src.name + "(Clone)";
            Transform t = root.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldSpace && !position.HasValue)
                {
                    t.position = src.m_Transform.position;
                    t.rotation = src.m_Transform.rotation;
                }
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            root.m_IsAsset = false;
            EngineLoop.RefreshActive(root);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            bool rect = src.m_Transform is RectTransform;
            var go = rect ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_IsAsset = true;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Placeholder = src.m_Placeholder;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            CopyFields(src.m_Transform, go.m_Transform, src.m_Transform.GetType(), map, 0);
            foreach (var sc in src.m_Components)
            {
                if (sc is Transform || sc.m_Destroyed) continue;
                var c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.m_GameObject = go;
                if (sc is Behaviour sb) ((Behaviour)c).m_Enabled = sb.m_Enabled;
                go.m_Components.Add(c);
                map[sc] = c;
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                var cc = CopyHierarchy(child.gameObject, map);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
                cc.m_IsAsset = false;
            }
            return go;
        }

        // Unity copies serialized fields: public or [SerializeField], not [NonSerialized]; the stand-in's own types keep all their state.
        static bool Serialized(FieldInfo f, bool standIn)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = t.Assembly == s_StandIn;
                if (t == typeof(Transform)) standIn = true;
                foreach (var f in t.GetFields(Flags))
                {
                    if (t == typeof(Transform) && (f.Name == "m_Parent" || f.Name == "m_Children")) continue;
                    if (!Serialized(f, standIn)) continue;
                    object v = CloneValue(f.GetValue(from), map, depth);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return o.m_Destroyed ? null : (map.TryGetValue(o, out var m) ? m : o);
            Type type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || (type.IsValueType && (type.Assembly == s_StandIn || !type.IsDefined(typeof(SerializableAttribute), false)))) return v;
            if (v is Delegate) return Skip;
            if (depth > 8) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { var e = CloneValue(arr.GetValue(i), map, depth + 1); copy.SetValue(e == Skip ? null : e, i); }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) { var c = CloneValue(e, map, depth + 1); if (c != Skip) list.Add(c); }
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
            {
                object copy;
                try { copy = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(type); }
                CopyFields(v, copy, type, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
