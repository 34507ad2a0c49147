/*
 * Components are plain serializable objects that sit in a DAGameObject's per-type table and hold a
 * weak link back to their owner. The factory builds a component by reflection with zero to six
 * constructor arguments. It registers the component on the owner under its family type, then
 * stores the owner in it, so any component the factory returns is both attached and linked.
 */
using System;

[Serializable]
public abstract class DAComponent
{
    //UnityObject does'nt support circular reference pointer
    WeakReference<DAGameObject> m_OwnerGO = new WeakReference<DAGameObject>(null);

    /// <summary>
    /// DAGameObject.AttachComponent uses this as the dictionary key. The default is the concrete
    /// type; an override that returns a base type lets GetComponent of that base type find the
    /// component, and only one component per family can be attached to an owner.
    /// </summary>
    public virtual System.Type GetFamilyType()
    {
        return GetType();
    }

    public void SetOwnerGO(DAGameObject obj)
    {
        m_OwnerGO.Target = obj;
    }

    /// <summary>
    /// Returns null until SetOwnerGO has been called, because the reference starts out empty.
    /// </summary>
    public DAGameObject GetOwnerGO()
    {
        return m_OwnerGO.Target;
    }
}

public class DAComponentFactory
{
    public static T CreateAndRegister<T>(DAGameObject owner) where T : DAComponent
    {
        // Activator.CreateInstance needs a public parameterless constructor here. The overloads
        // below pick the constructor that matches their argument count and types, and throw when
        // none fits.
        T component = System.Activator.CreateInstance(typeof(T)) as T;

        // Attaching comes before linking. If the owner already holds a component of the same
        // family type, Dictionary.Add throws, so the new component is never linked or returned.
        owner.AttachComponent(component);
        component.SetOwnerGO(owner);
        return component;
    }

    /// <summary>
    /// Same steps as the overload above with one constructor argument. The later overloads differ
    /// only in passing two to six arguments in order.
    /// </summary>
    public static T CreateAndRegister<T>(DAGameObject owner, object arg1) where T : DAComponent
    {
        T component = System.Activator.CreateInstance(typeof(T), new object[] { arg1 }) as T;

        owner.AttachComponent(component);
        component.SetOwnerGO(owner);
        return component;
    }

    public static T CreateAndRegister<T>(DAGameObject owner, object arg1, object arg2) where T : DAComponent
    {
        T component = System.Activator.CreateInstance(typeof(T), new object[] { arg1, arg2 }) as T;

        owner.AttachComponent(component);
        component.SetOwnerGO(owner);
        return component;
    }

    public static T CreateAndRegister<T>(DAGameObject owner, object arg1, object arg2, object arg3) where T : DAComponent
    {
        T component = System.Activator.CreateInstance(typeof(T), new object[] { arg1, arg2, arg3 }) as T;

        owner.AttachComponent(component);
        component.SetOwnerGO(owner);
        return component;
    }

    public static T CreateAndRegister<T>(DAGameObject owner, object arg1, object arg2, object arg3, object arg4) where T : DAComponent
    {
        T component = System.Activator.CreateInstance(typeof(T), new object[] { arg1, arg2, arg3, arg4 }) as T;

        owner.AttachComponent(component);
        component.SetOwnerGO(owner);
        return component;
    }

    public static T CreateAndRegister<T>(DAGameObject owner, object arg1, object arg2, object arg3, object arg4, object arg5) where T : DAComponent
    {
        T component = System.Activator.CreateInstance(typeof(T), new object[] { arg1, arg2, arg3, arg4, arg5 }) as T;

        owner.AttachComponent(component);
        component.SetOwnerGO(owner);
        return component;
    }

    public static T CreateAndRegister<T>(DAGameObject owner, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6) where T : DAComponent
    {
        T component = System.Activator.CreateInstance(typeof(T), new object[] { arg1, arg2, arg3, arg4, arg5, arg6 }) as T;

        owner.AttachComponent(component);
        component.SetOwnerGO(owner);
        return component;
    }
}
