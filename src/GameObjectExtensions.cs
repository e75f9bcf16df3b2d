/*
 * Extension helpers for walking a GameObject's hierarchy: destroying its children, finding a child
 * by path, finding a component on the object or an ancestor, or finding a descendant by name.
 */
using UnityEngine;

    /// <summary>
    /// GameObjectの拡張クラス
    /// </summary>
    public static class GameObjectExtensions
    {

        /// <summary>
        /// 子オブジェクトをすべて破棄する
        /// </summary>
        public static void DestroyAllChildren(this GameObject current)
        {
            foreach (Transform child in current.transform)
            {
                // Object.Destroy takes effect at the end of the frame, so destroying inside the
                // loop does not disturb it. The children stay in the hierarchy until then.
                Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// パスで子オブジェクトを探す(見つからなければnull)
        /// </summary>
        public static GameObject FindChild(this GameObject current, string path)
        {
            // Transform.Find takes a path relative to this object with slashes between levels,
            // such as "a/b".
            Transform child = current.transform.Find(path);
            return child == null ? null : child.gameObject;
        }

        /// <summary>
        /// 自身と親をたどってコンポーネントを探す
        /// </summary>
        public static T FindInParents<T>(this GameObject current) where T : Component
        {
            // Starts at the object itself, so a component there wins over one on a parent. After
            // the root, t becomes null and the loop ends.
            for (Transform t = current.transform; t != null; t = t.parent)
            {
                T component = t.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// 子孫から名前でTransformを探す(見つからなければnull)
        /// </summary>
        public static Transform FindChildTransformByName(this GameObject current, string name)
        {
            // Depth-first: a child is compared, then its whole subtree is searched, before the
            // next sibling. The first match in that order is returned, and the object itself is
            // never compared.
            foreach (Transform child in current.transform)
            {
                if (child.name == name)
                {
                    return child;
                }
                Transform found = child.gameObject.FindChildTransformByName(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

    }
