/*
 * Plays the three-scene item enhance movie and reports each stage. Awake instantiates the movie
 * prefab under AnimationRoot, collects the icon renderers it swaps, and listens for
 * animation-finish events. Callers then run Ready, which loops the first scene, and Play, which
 * fills the material icons and runs the second scene. Finishing the second scene starts the third
 * through Result. Finishing the third opens the composition result view with the result item, if
 * Initialize supplied a view. OnFinishReady, OnFinishStart and OnFinishResult fire as the first,
 * second and third scenes end.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using LANRIVEX;

public class ItemEnhanceAnimationController : MonoBehaviour
{
    private AnimationFinishEventTrigger trigger;
    public GameObject AnimationRoot;
    Animation enhanceAnimation;

    /// <summary>
    /// Renderers of list entries whose name contains icon; Play maps materials onto them in list
    /// order.
    /// </summary>
    List<Renderer> iconTextures = new List<Renderer>();

    public System.Action OnFinishReady;
    public System.Action OnFinishStart;
    public System.Action OnFinishResult;

    private UICompositionResultController compositionResultController;

    ItemInfo resultItemInfo;

    public UnityEngine.Object AnimationPrefab
    {
        get { return Resources.Load("UiMovie/UiMovie_Mix/UiMovie_Mix");  }
    }

    protected void Awake()
    {
        // Without an assigned root, a new empty object is created so the movie always has a parent
        // to hide.
        if (AnimationRoot == null)
        {
            AnimationRoot = new GameObject("AnimationRoot");            
        }
        var result = Instantiate(this.AnimationPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        this.trigger = result.AddComponent<AnimationFinishEventTrigger>();
        result.transform.parent = AnimationRoot.transform;
        enhanceAnimation = result.GetComponent<Animation>();
        // The movie stays hidden until Ready.
        AnimationRoot.SetActive(false);


        Art_GameObjectList gl = result.GetComponent<Art_GameObjectList>();
        gl.GameObjectList.ForEach(obj =>
        {
            // アニメーションで切り替えるオブジェクト   
            if (obj.name.Contains("icon"))
            {
                if (obj.obj.GetComponent<Renderer>() != null)
                {
                    iconTextures.Add(obj.obj.GetComponent<Renderer>());                    
                }
            }
        });
        trigger.OnFinishAnimation += this.OnFinishAnimation;
        
    }

    void OnDestroy()
    {
        // Destroys the root, and with it the movie instance, then unhooks the finish handler.
        Destroy(AnimationRoot);
        AnimationRoot = null;
        trigger.OnFinishAnimation -= this.OnFinishAnimation;
        
    }

    public void Initialize(UICompositionResultController compositionResult)
    {
        compositionResultController = compositionResult;
        
    }

    public void Ready()
    {
        AnimationRoot.SetActive(true);
        enhanceAnimation.enabled = true;
        enhanceAnimation.wrapMode = WrapMode.Loop;
        enhanceAnimation.Play("UiMovie_Mix_Scene01");

        // Play shows the icons again, and only for slots that have a material.
        iconTextures.ForEach(icon =>
        { icon.gameObject.transform.parent.gameObject.SetActive(false); });
    }

    public void Play(ItemInfo resultItem,List<ItemInfo> materials)
    {
        resultItemInfo = resultItem;

        enhanceAnimation.wrapMode = WrapMode.Once;
        enhanceAnimation.Play("UiMovie_Mix_Scene02");

        var icons = iconTextures.ToArray();
        var items = materials.ToArray();
        // Slots past the material count are hidden; e.g. five icon slots and three materials show
        // the first three. Materials beyond the slot count are not shown.
        for(var i = 0;i< iconTextures.Count;i++)
        {
            if (i<items.Length)
            {
                icons[i].gameObject.transform.parent.gameObject.SetActive(true);
                icons[i].material.mainTexture = items[i].Master.GetItemTexture();                             
            }
            else
            {
                icons[i].gameObject.transform.parent.gameObject.SetActive(false);
            }
        }

    }

    public void Result()
    {
        enhanceAnimation.wrapMode = WrapMode.Once;
        enhanceAnimation.Play("UiMovie_Mix_Scene03");
    }

    public void Stop()
    {
        // Closes the result view only when one was supplied, then stops whichever scene is
        // playing.
        if(this.compositionResultController!=null)
        {
            this.compositionResultController.Close();
        }
        enhanceAnimation.Stop();
    }
    /// <summary>
    /// 強化演出終了
    /// </summary>
    /// <param name="name"></param>
    private void OnFinishAnimation(string name)
    {
        switch(name)
        {
            case "UiMovie_Mix_Scene01":
                {
                    if (OnFinishReady != null)
                    {
                        OnFinishReady();
                    }
                    break;
                }
            case "UiMovie_Mix_Scene02":
                {
                    // The third scene starts before OnFinishStart runs, so handlers find it
                    // already playing.
                    Result();
                    if (OnFinishStart != null)
                    {
                        OnFinishStart();
                    }
                    break;
                }
            case "UiMovie_Mix_Scene03":
                {
                    if (compositionResultController != null)
                    {
                        compositionResultController.Show(this.resultItemInfo, false);
                    }
                    if (OnFinishResult != null)
                    {
                        OnFinishResult();
                    }
                    break;
                }                            
        }            
    }

}
