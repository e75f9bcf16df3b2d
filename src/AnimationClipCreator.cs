/// <summary>
/// AnimationClip生成クラス
/// </summary>
public static class AnimationClipCreator
{
    /// <summary>
    /// 等速直線運動 AnimationClip生成
    /// </summary>
    public static UnityEngine.AnimationClip CreateLinearAnimationClip(
            UnityEngine.Vector3 srcPosition,
            UnityEngine.Vector3 dstPosition,
            float delayTime,
            float costTime,
            bool lookForward
        )
    {
        // Two scratch objects exist only so Transform.LookAt can produce the facing rotation; they
        // have no parent, so their world rotation equals their local rotation.
        UnityEngine.GameObject _src = new UnityEngine.GameObject("_src");
        UnityEngine.GameObject _dst = new UnityEngine.GameObject("_dst");
        _src.transform.position = srcPosition;
        _dst.transform.position = dstPosition;
        _src.transform.LookAt(_dst.transform);
        // AnimationCurve.Linear takes start time, start value, end time and end value, so costTime
        // is the end time, not a duration: with delayTime 1 and costTime 3, x moves from
        // srcPosition.x at 1 s to dstPosition.x at 3 s.
        UnityEngine.AnimationCurve curveX = UnityEngine.AnimationCurve.Linear(delayTime, srcPosition.x, costTime, dstPosition.x);
        UnityEngine.AnimationCurve curveY = UnityEngine.AnimationCurve.Linear(delayTime, srcPosition.y, costTime, dstPosition.y);
        UnityEngine.AnimationCurve curveZ = UnityEngine.AnimationCurve.Linear(delayTime, srcPosition.z, costTime, dstPosition.z);
        UnityEngine.AnimationClip clip = new UnityEngine.AnimationClip();
        // An empty path binds the curve to the Transform of the object that plays the clip, and
        // the curves write localPosition, so the positions are read relative to that object's
        // parent.
        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localPosition.x", curveX);
        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localPosition.y", curveY);
        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localPosition.z", curveZ);
        if (lookForward)
        {
            // Start and end values are the same, so the rotation stays fixed at the direction from
            // srcPosition toward dstPosition for the whole move rather than turning.
            UnityEngine.AnimationCurve curveRW = UnityEngine.AnimationCurve.Linear(delayTime, _src.transform.rotation.w, costTime, _src.transform.rotation.w);
            UnityEngine.AnimationCurve curveRX = UnityEngine.AnimationCurve.Linear(delayTime, _src.transform.rotation.x, costTime, _src.transform.rotation.x);
            UnityEngine.AnimationCurve curveRY = UnityEngine.AnimationCurve.Linear(delayTime, _src.transform.rotation.y, costTime, _src.transform.rotation.y);
            UnityEngine.AnimationCurve curveRZ = UnityEngine.AnimationCurve.Linear(delayTime, _src.transform.rotation.z, costTime, _src.transform.rotation.z);
            clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localRotation.w", curveRW);
            clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localRotation.x", curveRX);
            clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localRotation.y", curveRY);
            clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localRotation.z", curveRZ);
        }
        // Object.Destroy takes effect at the end of the frame; the curves hold float values
        // already read from the scratch transforms, so the clip does not depend on those objects
        // afterwards.
        UnityEngine.Object.Destroy(_src);
        UnityEngine.Object.Destroy(_dst);
        return clip;
    }

    /// <summary>
    /// 回転 AnimationClip生成
    /// </summary>
    public static UnityEngine.AnimationClip CreateRotateAnimationClip(
            UnityEngine.Vector3 srcEulerAngles,
            UnityEngine.Vector3 dstEulerAngles,
            float delayTime,
            float costTime
        )
    {
        UnityEngine.GameObject _src = new UnityEngine.GameObject("_src");
        UnityEngine.GameObject _dst = new UnityEngine.GameObject("_dst");
        // Assigning Euler angles and reading rotation back converts each angle set to a
        // quaternion; with no parent, the local and world rotations match.
        _src.transform.localEulerAngles = srcEulerAngles;
        _dst.transform.localEulerAngles = dstEulerAngles;
        // Each of the four quaternion components moves on its own straight line between the two
        // orientations, from delayTime to costTime.
        UnityEngine.AnimationCurve curveRW = UnityEngine.AnimationCurve.Linear(delayTime, _src.transform.rotation.w, costTime, _dst.transform.rotation.w);
        UnityEngine.AnimationCurve curveRX = UnityEngine.AnimationCurve.Linear(delayTime, _src.transform.rotation.x, costTime, _dst.transform.rotation.x);
        UnityEngine.AnimationCurve curveRY = UnityEngine.AnimationCurve.Linear(delayTime, _src.transform.rotation.y, costTime, _dst.transform.rotation.y);
        UnityEngine.AnimationCurve curveRZ = UnityEngine.AnimationCurve.Linear(delayTime, _src.transform.rotation.z, costTime, _dst.transform.rotation.z);
        UnityEngine.AnimationClip clip = new UnityEngine.AnimationClip();
        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localRotation.w", curveRW);
        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localRotation.x", curveRX);
        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localRotation.y", curveRY);
        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localRotation.z", curveRZ);
        UnityEngine.Object.Destroy(_src);
        UnityEngine.Object.Destroy(_dst);
        return clip;
    }

    /// <summary>
    /// 拡縮 AnimationClip生成
    /// </summary>
    public static UnityEngine.AnimationClip CreateScaleAnimationClip(
            UnityEngine.Vector3 srcScale,
            UnityEngine.Vector3 dstScale,
            float delayTime,
            float costTime
        )
    {
        // Scale components are interpolated directly, so no scratch objects are needed; as above,
        // costTime is the end time of the curve.
        UnityEngine.AnimationCurve curveX = UnityEngine.AnimationCurve.Linear(delayTime, srcScale.x, costTime, dstScale.x);
        UnityEngine.AnimationCurve curveY = UnityEngine.AnimationCurve.Linear(delayTime, srcScale.y, costTime, dstScale.y);
        UnityEngine.AnimationCurve curveZ = UnityEngine.AnimationCurve.Linear(delayTime, srcScale.z, costTime, dstScale.z);
        UnityEngine.AnimationClip clip = new UnityEngine.AnimationClip();
        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localScale.x", curveX);
        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localScale.y", curveY);
        clip.SetCurve(string.Empty, typeof(UnityEngine.Transform), "localScale.z", curveZ);
        return clip;
    }

    /// <summary>
    /// 指定した子要素の位置をcostTime秒、指定状態に保つanimationclip
    /// </summary>
    public static UnityEngine.AnimationClip CreateNonAnimationClip(string relativePath, UnityEngine.Vector3 src, float costTime, bool isLoop)
    {
        // Flat curves from time 0 to costTime hold the given local position, so the clip pins the
        // target in place for that long.
        UnityEngine.AnimationCurve curveX = UnityEngine.AnimationCurve.Linear(0.0f, src.x, costTime, src.x);
        UnityEngine.AnimationCurve curveY = UnityEngine.AnimationCurve.Linear(0.0f, src.y, costTime, src.y);
        UnityEngine.AnimationCurve curveZ = UnityEngine.AnimationCurve.Linear(0.0f, src.z, costTime, src.z);
        UnityEngine.AnimationClip clip = new UnityEngine.AnimationClip();
        // Loop repeats the clip, while ClampForever keeps the last key value after costTime, so
        // the position stays pinned after the clip ends.
        if (isLoop)
        {
            clip.wrapMode = UnityEngine.WrapMode.Loop;
        }
        else
        {
            clip.wrapMode = UnityEngine.WrapMode.ClampForever;
        }

        // relativePath names the child, relative to the object playing the clip, whose Transform
        // these curves drive.
        clip.SetCurve(relativePath, typeof(UnityEngine.Transform), "localPosition.x", curveX);
        clip.SetCurve(relativePath, typeof(UnityEngine.Transform), "localPosition.y", curveY);
        clip.SetCurve(relativePath, typeof(UnityEngine.Transform), "localPosition.z", curveZ);
        return clip;
    }

    /// <summary>
    /// 指定した子要素の位置をcostTime秒、指定状態に保つanimationclip
    /// </summary>
    public static UnityEngine.AnimationClip CreateNonAnimationClip(string relativePath, UnityEngine.Vector3 src, float costTime)
    {
        // Defaults to the non-looping ClampForever form.
        return CreateNonAnimationClip(relativePath, src, costTime, false);
    }

    /// <summary>
    /// 指定した子要素の位置をコマ送りで戻す
    /// </summary>
    public static UnityEngine.AnimationClip CreateNonAnimationClip(string relativePath)
    {
        // One frame at 30 frames per second is about 0.0333 s; because the variable holds
        // Vector3.zero, the child's local position is set to the origin and then held there by
        // ClampForever.
        const float DEFAULT_TIME_ONE_FRAME = 1.0f / 30.0f;
        UnityEngine.Vector3 one = UnityEngine.Vector3.zero;
        return CreateNonAnimationClip(relativePath, one, DEFAULT_TIME_ONE_FRAME);
    }
}
