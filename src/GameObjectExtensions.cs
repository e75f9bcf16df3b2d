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

    }
