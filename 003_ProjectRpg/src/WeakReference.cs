/*
 * Wraps System.WeakReference with a typed Target and an implicit conversion to T, which gives null
 * once the target is collected.
 */
using System;

[Serializable]
public class WeakReference<T> : WeakReference where T : class
{
    public WeakReference( T target )
        : base( target )
    {

    }

    public new T Target
    {
        set { base.Target = value; }
        get { return ( T )base.Target; }
    }

    public static implicit operator T( WeakReference<T> reference )
    {
        return reference.Target;
    }
}
