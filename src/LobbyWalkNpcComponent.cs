/*
 * Makes a walking lobby character follow a route object. Each frame the model copies the route's
 * position and rotation, and the route's x scale selects which walk animation the model
 * cross-fades to.
 */
using UnityEngine;

/// <summary>
/// Lobby Navigator(歩行経路データ).
/// Playモード時のみSpline経路で歩行する.
/// Editorモード時では動かない.
/// </summary>
public class LobbyWalkNpcComponent : MonoBehaviour
{
    private Art_LobbyWalkNpc walkSetting;

    private Transform routeT;
    private Animation routeAnim;

    private Transform modelT;
    private Animation modelAnim;

    void Start()
    {
        walkSetting = gameObject.GetComponent<Art_LobbyWalkNpc>();
        
        routeAnim = walkSetting.RouteObject.GetComponent<Animation>();
        modelAnim = walkSetting.ModelObject.GetComponent<Animation>();

        routeT = walkSetting.RouteObject.transform;
        modelT = walkSetting.ModelObject.transform;
    }

    void Update()
    {
        Synchronization();   
    }

    /// <summary>
    /// 経路データ(Root)のTransformとModel(Visual)のTransformを同期させる処理.
    /// RootにSplineが限定されていた時代は、SplineWalkerのような挙動だったが、
    /// SplineのAnimatorが無くなったのでRootとModelでAnimatorを使い分ける必要が出来ました.
    /// </summary>
    private float lastRouteScale = float.MinValue;
    private void Synchronization()
    {
        modelT.position = routeT.position;
        modelT.rotation = routeT.rotation;

        // lastRouteScale starts at float.MinValue, so the first frame always searches. Later
        // searches happen only when x scale moves more than 0.1, for example from 1.0 to 2.0.
        if (Mathf.Abs(lastRouteScale - routeT.localScale.x) > 0.1f)
        {
            // Stored before the search, so an x scale with no matching setting is not searched
            // again every frame.
            lastRouteScale = routeT.localScale.x;
            foreach (var s in walkSetting.walkSettings)
            {
                // Takes the first setting whose KeyXScale lies within 0.1 of the current x scale;
                // settings that come later are skipped.
                if (Mathf.Abs(s.KeyXScale - routeT.localScale.x) < 0.1f)
                {
                    modelAnim.CrossFade(s.AnimationName, s.CrossFadeTime);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 同期処理をしているから、Root(経路)が再生されているかどうかを確認すればよい.
    /// </summary>
    /// <returns></returns>
    public bool IsRouteDone()
    {
        // The model only mirrors the route, so the walk is over once the route's animation stops.
        return !routeAnim.isPlaying;
    }
}
