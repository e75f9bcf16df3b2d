/*
 * Strips the Assets/Resources/ prefix and the .prefab extension to get a Resources.Load path. The
 * result is null when nothing loads or the asset is not a GameObject.
 */
using UnityEngine;

public static class Art_PrefabFactoryInfoExtentions{
    public static GameObject LoadPrefab(this Art_PrefabFactoryInfo info)
    {
        var path = info.prefabPath
                        .Replace("Assets/Resources/", string.Empty)
                        .Replace(".prefab", string.Empty);
        return Resources.Load(path) as GameObject;
    }
}
