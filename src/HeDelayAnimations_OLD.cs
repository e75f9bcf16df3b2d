/*
 * Reveals a set of objects one after another. Start saves each object's scale and shrinks it to
 * zero. Play turns the per-object delays into absolute start times, and Update restores an
 * object's scale and starts its Animation and ParticleSystem once its time has passed. Setting
 * testPlay triggers Play on the next Update. The obj, delay, start-time and scale arrays share
 * indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeDelayAnimations_OLD : MonoBehaviour
{

    //--------------------------------　Field　--------------------------------

    public float AllDelay;
    /// <summary>
    /// obj and delay are paired by index, and delay may be shorter than obj.
    /// </summary>
    public GameObject[] obj;
    public float[] delay;

    /// <summary>
    /// These fields belong to each instance, so every instance keeps its own timing arrays.
    /// </summary>
    private float time;
    private float mStartTime;
    private bool mStartFlag;
    /// <summary>
    /// Absolute start time for each object; -1 marks an object that has already been revealed.
    /// </summary>
    private float[] oStartTimes;
    private Vector3[] oScale;

    public bool testPlay;

    //テスト用プロダクト
    public class Product
    {

        string _name;

        public Product(string name)
        {
            _name = name;
        }

        public string Name { get { return _name; } }
    }

    public List<Product> pros = new List<Product>();

    /// <summary>
    /// Plays this instance.
    /// </summary>
    public void Play()
    {

        string txt = string.Empty;

        time = Time.time;

        mStartTime = AllDelay + time;

        txt = "[He] Time:" + time + " / StartTime:" + mStartTime + "\n";

        //--------------------------------　Code　--------------------------------

        oStartTimes = new float[obj.Length];

        int i;
        for (i = 0; i < obj.Length; i++)
        {
            // Objects past the end of delay get no extra delay: with three objects and two delays,
            // the third object starts at mStartTime.
            if (i >= delay.Length)
            {
                oStartTimes[i] = mStartTime;
            }
            else
            {
                oStartTimes[i] = delay[i] + mStartTime;
            }

            txt += "Object:" + obj[i].name + " / StartTime:" + oStartTimes[i] + "\n";
        }

        //テスト用プロダクト
        Product aa = new Product("0000");

        // Each Play call adds another entry, so the logged list grows by one per call.
        pros.Add(aa);

        foreach (Product pro in pros)
        {
            TriLogger.Log(pro.Name);
        }


    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        //--------------------------------　Code　--------------------------------

        //スケール保管、大きさを0にしておく
        oScale = new Vector3[obj.Length];

        for (int i = 0; i < obj.Length; i++)
        {
            if (obj[i] != null)
            {
                oScale[i] = obj[i].transform.localScale;
                obj[i].transform.localScale = new Vector3(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {

        if (testPlay)
        {
            Play();
            testPlay = false;
        }

        time = Time.time;

        //--------------------------------　Code　--------------------------------

        if (oStartTimes != null)
        {
            for (int i = 0; i < obj.Length; i++)
            {
                // The comparison is strict: with AllDelay and delay both 0, the start time equals
                // the Time.time of the Play frame, so the object appears on the following Update.
                if (oStartTimes[i] > -1 && time > oStartTimes[i])
                {
                    oStartTimes[i] = -1;

                    obj[i].transform.localScale = oScale[i];

                    Animation anim = obj[i].GetComponentInChildren<Animation>();
                    if (anim != null) anim.Play();

                    ParticleSystem particle = obj[i].GetComponentInChildren<ParticleSystem>();
                    if (particle != null) particle.Play(true);
                }
            }
        }
    }
}
