/*
 * Extension helpers that walk a GameObject's transform hierarchy: upward to build a
 * slash-separated path, and downward to find a named descendant or to apply a layer to the whole
 * subtree.
 */
using UnityEngine;

// for static function
public static class ObjectUtil
{
    public static string GetParentsInfo(this GameObject targetObject)
    {
        string parentInfo = targetObject.name;

        // Prepends each ancestor in turn, so a Target under Child under Root yields
        // "Root/Child/Target".
        while (targetObject.transform.parent != null)
        {
            targetObject = targetObject.transform.parent.gameObject;
            parentInfo = targetObject.name + "/" + parentInfo;
        }

        return parentInfo;
    }

    public static Transform FindChildRecursively(this Transform transform, string name)
    {
        // Searches depth first and checks the deepest levels first. If A has a child B that holds
        // X, and also a direct child X, searching A returns B's X.
        foreach (Transform child in transform)
        {
            Transform ret = FindChildRecursively(child, name);
            if (ret != null)
            {
                return ret;
            }
        }
        // Transform.Find returns null when no direct child matches, which lets the caller go on to
        // the next sibling.
        return transform.Find(name);
    }

    public static void SetLayer(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        // Recurses into every child, so every object in the subtree gets the layer.
        foreach(Transform transform in gameObject.transform)
        {
            SetLayer(transform.gameObject, layer);
        }
    }
}
