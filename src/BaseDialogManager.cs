/*
 * Instantiates UI prefabs from Resources under the object tagged "UIDialogs". A GUIElements value
 * maps to its name, so ShopPanel loads "Prefabs/UI/ShopPanel".
 */
using UnityEngine;

public abstract class BaseDialogManager {

    protected static readonly string ContainerTag = "UIDialogs";
    protected static readonly string PathPrefix = "Prefabs/UI/";

    protected static GameObject Create(GUIElements gui)
    {
        GameObject container = GameObject.FindGameObjectWithTag(ContainerTag);
        return Instantiate(gui, container);
    }

    protected static GameObject Instantiate(GUIElements gui, GameObject container)
    {
        return Instantiate( gui.ToString(), container );
    }

    protected static GameObject Instantiate(string guiId, GameObject container)
    {
        var path = PathPrefix + guiId;
        GameObject prefab = Resources.Load<GameObject>(path );
        // A missing prefab logs an error and returns null.
        if (!prefab)
        {
            Debug.LogErrorFormat("Can't load gui element {0}", path);
            return null;
        }

        GameObject go = NGUITools.AddChild(container, prefab);
        // AddChild places the copy under the container, and the prefab's own local position is
        // then restored.
        go.transform.localPosition = prefab.transform.localPosition;
        return go;
    }
}
