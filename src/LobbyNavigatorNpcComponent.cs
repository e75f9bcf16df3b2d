/*
 * Plays a random non-default animation clip on this object's Animation when asked, then Update
 * counts that clip's length down and cross-fades back to the default clip. Start also puts the
 * object on the "Player" layer and adds a capsule collider.
 */
using UnityEngine;

/// <summary>
/// LobbyNavigator(NPCの歩行経路)のコンポーネント.
/// </summary>
public class LobbyNavigatorNpcComponent : MonoBehaviour
{
    private Animation anim;
    private bool isTouchAnimationPlaying;
    private float touchAnimationTime;

    void Start()
    {
        gameObject.layer = LayerMask.NameToLayer("Player");
        anim = gameObject.GetComponent<Animation>();

        var collider = gameObject.AddComponent<CapsuleCollider>();
        collider.center = new Vector3(0.0f, 1.0f, 0.0f);
        collider.height = 2.0f;
    }

    public void PlayRandomAnimation()
    {
        // Random.Range with int arguments excludes its upper bound, so n runs from 0 to clip count
        // minus two, one value per non-default clip. With 4 clips n is 0 to 2; with a single clip
        // the loop finds nothing and no clip is played.
        int n = Random.Range(0, anim.GetClipCount() - 1);
        foreach (AnimationState state in anim)
        {
            if (anim.clip.name == state.name)
            {
                continue;
            }

            if (n == 0)
            {
                isTouchAnimationPlaying = true;
                touchAnimationTime = state.length;
                anim.CrossFade(state.name, 0.2f);
                break;
            }
            n--;
        }
    }

    void Update()
    {
        if (isTouchAnimationPlaying)
        {
            touchAnimationTime -= Time.deltaTime;
            if (touchAnimationTime < 0f)
            {
                anim.CrossFade(anim.clip.name, 0.2f);
                isTouchAnimationPlaying = false;
                touchAnimationTime = 0f;
            }
        }
    }
}
