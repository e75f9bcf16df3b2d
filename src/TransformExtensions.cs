/*
 * Extension methods that move a Transform to its parent's origin, with identity rotation and unit
 * scale, optionally after reparenting it.
 */
using UnityEngine;

    /// <summary>
    /// Transformの拡張クラス
    /// </summary>
    public static class TransformExtensions
    {

        /// <summary>
        /// Parentを設定し、LocalTransformを初期化する
        /// </summary>
        public static void SetParentAndReset(this Transform current, Transform parent)
        {
            // The parent setter keeps the world pose, so the reset that follows is what snaps the
            // child onto the parent's origin.
            current.parent = parent;
            current.ResetLocalTransform();
        }


        /// <summary>
        /// LocalTransformを初期化する
        /// </summary>
        public static void ResetLocalTransform(this Transform current)
        {
            current.localPosition = Vector3.zero;
            current.localRotation = Quaternion.identity;
            current.localScale = Vector3.one;
        }

    }
