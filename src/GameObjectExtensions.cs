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
                Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// パス ("a/b") で子オブジェクトを探す。見つからなければ null
        /// </summary>
        public static GameObject FindChild(this GameObject current, string path)
        {
            Transform child = current.transform.Find(path);
            return child == null ? null : child.gameObject;
        }

    }
