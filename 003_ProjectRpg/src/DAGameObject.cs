/*
 * Holds a named game entity identified by a handle, with at most one component per family type and
 * a weak link to the object that created it. Components come in through AttachComponent, usually
 * via DAComponentFactory, and are looked up by the exact type they were registered under.
 * DAGameObjectDebugInfo copies references to a fixed set of components so they can be inspected.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DAGameObject
{
    // property
    [UnityEngine.SerializeField]
    string m_Name;
    [UnityEngine.SerializeField]
    int m_Handle;

    // info for load and destroy system
    public bool IsNeedDestroy;

    /// <summary>
    /// Keyed by each component's GetFamilyType, so a lookup succeeds only with that exact type; a
    /// derived or base type misses.
    /// </summary>
    Dictionary<System.Type, DAComponent> m_ComponentDictionary = new Dictionary<System.Type, DAComponent>();

    //UnityObject does'nt support circular reference pointer
    [UnityEngine.SerializeField]
    WeakReference<DAGameObject> m_Creator = new WeakReference<DAGameObject>(null);

    public DAGameObject(int handle, string name, DAGameObject creatorGO)
    {
        m_Handle = handle;
        m_Name = name;

        m_Creator.Target = creatorGO;

        // A root object with no creator records itself, so GetCreator gives it a non-null result.
        if (creatorGO == null)
            m_Creator.Target = this;
    }

    public int GetHandle()
    {
        return m_Handle;
    }

    public string GetName()
    {
        return m_Name;
    }

    public DAGameObject GetCreator()
    {
        return m_Creator.Target;
    }

    public bool IsHasComponent<T>()
    {
        if (m_ComponentDictionary.ContainsKey(typeof(T)))
            return true;
        return false;
    }

    /// <summary>
    /// Returns null when nothing is registered under exactly typeof(T).
    /// </summary>
    public T GetComponent<T>() where T : DAComponent
    {
        Type t = typeof(T);

        if (m_ComponentDictionary.ContainsKey(t))
            return (T)m_ComponentDictionary[t];
        return null;
    }

    public void AttachComponent(DAComponent component)
    {
        m_ComponentDictionary.Add(component.GetFamilyType(), component);
    }

    public void DetachComponent<T>()
    {
        Type t = typeof(T);

        // A missing key is ignored, so detaching twice has no further effect.
        if (m_ComponentDictionary.ContainsKey(t))
            m_ComponentDictionary.Remove(t);
    }

    public void ClearComponents()
    {
        m_ComponentDictionary.Clear();
    }

    public void CreateDebugInfo()
    {
    }

    /// <summary>
    /// Two objects are equal when their handles match, whatever their names or components; other
    /// must not be null, because its field is read directly.
    /// </summary>
    public bool Equals(DAGameObject other)
    {
        if (this.m_Handle == other.m_Handle)
            return true;
        return false;
    }
}

// for debugging
[Serializable]
public class DAGameObjectDebugInfo
{
    public GameLogic.GocEntity m_gocEntity;
    public GameLogic.GocAttribute m_gocAttribute;
    public GameLogic.GocTeamAttribute m_teamAttribute;
    public GameLogic.GocBehaviour m_gocBehaviour;
    public GameLogic.GocCharacterUpdater m_gocCharacterUpdater;

    /// <summary>
    /// Each field ends up null when the object has no component registered under that exact type.
    /// </summary>
    public void InitializeDebugInfo(DAGameObject obj)
    {
        m_gocEntity = obj.GetComponent<GameLogic.GocEntity>();
        m_gocAttribute = obj.GetComponent<GameLogic.GocAttribute>();
        m_teamAttribute = obj.GetComponent<GameLogic.GocTeamAttribute>();
        m_gocBehaviour = obj.GetComponent<GameLogic.GocBehaviour>();
        m_gocCharacterUpdater = obj.GetComponent<GameLogic.GocCharacterUpdater>();
    }
}
