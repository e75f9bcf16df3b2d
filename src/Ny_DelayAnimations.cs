/*
 * Shows objects after per-object delays. Play stores each item's absolute start time. LateUpdate
 * activates each object whose time has passed and starts its first child Animation and
 * ParticleSystem once. PlayTime estimates how long the whole sequence lasts.
 */
using UnityEngine;

[System.Serializable]
public class DelayData
{
    public GameObject obj;
    public float delay;
    [SerializeField, HideInInspector]
    public float startTime;
}

[System.Serializable]
public class Ny_DelayAnimations : MonoBehaviour
{
    //--------------------------------　Field　--------------------------------

    public float AllDelay;
    public DelayData[] item;

    /// <summary>
    /// Static, so these two values are shared by every instance of the component.
    /// </summary>
    private static float time;
    private static float mStartTime;

    public bool testPlay;

    /// <summary>
    /// Play this instance.
    /// </summary>
    public void Play()
    {
        time = Time.time;
        mStartTime = AllDelay + time;

        if (item.Length != 0)
        {
            for (int i = 0; i < item.Length; i++)
            {
                // Example: AllDelay 0.5, delay 1 and Time.time 10 give a start time of 11.5.
                item[i].startTime = item[i].delay + mStartTime;
            }
        }
    }

    public float PlayTime()
    {
        // Takes the longest delay plus clip length among items with an Animation, without adding
        // AllDelay: delays 0 and 1 with clips of 2 s and 0.5 s give 2.
        float totalTime = 0;
        for (int i = 0; i < item.Length; i++)
        {
            if (item[i].obj == null) continue;
            Animation anim = item[i].obj.GetComponentInChildren<Animation>();
            if (anim != null)
            {
                float currentAnimTime = item[i].delay + anim.clip.length;
                if (totalTime < currentAnimTime) totalTime = currentAnimTime;
            }
        }

        return totalTime;
    }

    /// <summary>
    /// LateUpdate this instance.
    /// </summary>
    public void LateUpdate()
    {

        //--------------------------------　Code　--------------------------------

        if (testPlay)
        {
            Play();
            testPlay = false;
        }

        time = Time.time;

        if (item.Length != 0)
        {
            for (int i = 0; i < item.Length; i++)
            {
                if (item[i].obj != null && item[i].startTime > -1 && time > item[i].startTime)
                {
                    // -1 marks the item as done, so it fires once per Play.
                    item[i].startTime = -1;

                    item[i].obj.SetActive(true);

                    Animation anim = item[i].obj.GetComponentInChildren<Animation>();
                    if (anim != null) anim.Play();

                    ParticleSystem particle = item[i].obj.GetComponentInChildren<ParticleSystem>();
                    if (particle != null) particle.Play(true);
                }
            }
        }
    }
}
