/*
 * Adds activation helpers for GameObject and Transform that warn on null, and a reparenting helper
 * that resets the local transform.
 */
using Galrinex.VrPlayer;
using UnityEngine;

public static class MonoExtension
{
    public static void ActiveObj(this GameObject go, bool active)
    {
        if (null == go)
        {
            LogUtil.LogWarning("GameObject is null!");
            return;
        }

        // SetActive is called only when the state differs, so repeated calls with the same value
        // do nothing.
        if (go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    public static void ActiveObj(this Transform obj, bool active)
    {
        if (null == obj)
        {
            LogUtil.LogWarning("Transform is null!");
            return;
        }

        if (obj.gameObject.activeSelf != active)
        {
            obj.gameObject.SetActive(active);
        }
    }

    public static void SetParentObj(this Transform obj, Transform parent)
    {
        // obj must not be null here; a null parent moves obj to the scene root, and the local
        // values are then reset to identity.
        obj.SetParent(parent);
        obj.localPosition = Vector3.zero;
        obj.localRotation = Quaternion.identity;
        obj.localScale = Vector3.one;
    }
}
