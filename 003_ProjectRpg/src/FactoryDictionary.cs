/*
 * Maps ids to registered types and builds instances of them by reflection on demand. An unknown id
 * makes Create return default(_Ty), which is null for reference types, instead of throwing.
 */
using System;
using System.Collections.Generic;

public class FactoryDictionary<_IDTy, _Ty>
{
    Dictionary<_IDTy, Type> m_Dictionary = new Dictionary<_IDTy, Type>();

    public void Clear()
    {
        m_Dictionary.Clear();
    }

    public void Register<T>(_IDTy id) where T : _Ty
    {
        // Uses indexer assignment, so registering an id a second time replaces its type instead of
        // throwing.
        m_Dictionary[id] = typeof(T);
    }

    public _Ty Create(_IDTy id)
    {
        Type t;
        if (false == m_Dictionary.TryGetValue(id, out t))
            return default(_Ty);

        // The registered type needs a public parameterless constructor; otherwise Activator
        // throws.
        _Ty obj = (_Ty)Activator.CreateInstance(t);
        return obj;
    }

    public _Ty Create<ARG1>(_IDTy id, ARG1 arg1)
    {
        Type t;
        if (false == m_Dictionary.TryGetValue(id, out t))
        {
            return default(_Ty);
        }

        // Activator matches the arguments to a constructor of the registered type by count and by
        // runtime type.
        _Ty obj = (_Ty)Activator.CreateInstance(t, new object[] {arg1});
        return obj;
    }

    public _Ty Create<ARG1, ARG2>(_IDTy id, ARG1 arg1, ARG1 arg2)
    {
        Type t;
        if (false == m_Dictionary.TryGetValue(id, out t))
        {
            return default(_Ty);
        }

        _Ty obj = (_Ty)Activator.CreateInstance(t, new object[] { arg1, arg2 });
        return obj;
    }
}
