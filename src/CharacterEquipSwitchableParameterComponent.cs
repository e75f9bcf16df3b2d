/*
 * Shows a character's stats as two swappable panels. One panel holds the basic stats and the other
 * the five element values, and each label shows a base value with an optional jewel bonus.
 * AttachArtGameObject must run first to build the panel wrappers and hook the toggle button. Setup
 * then fills both panels and opens the current one without a transition, while SwitchParameter
 * closes, refills and reopens the visible panel. The button flips nowMode, but only while neither
 * panel's ParameterAction reports a running tween, and IsPlaying is driven by tween completion
 * callbacks.
 */
using UnityEngine;

public class CharacterEquipSwitchableParameterComponent : MonoBehaviour
{
    /// <summary>
    /// Builds both panel wrappers from their art lists and hooks the button: the push sound is
    /// added to its object, then OnViewChange is registered on its click list.
    /// </summary>
    public void AttachArtGameObject(Art_GameObjectList basicParamObject, Art_GameObjectList elementParamObject, UISprite icon, UIButton button)
    {
        this.basic = new BasicParams(basicParamObject);
        this.element = new ElementParams(elementParamObject);
        viewTextIcon = icon;
        SoundTriggerComponent.AddSoundComponent(button.gameObject, SoundTriggerComponent.eSoundType.SE_PUSH);
        EventDelegate.Add(button.onClick, OnViewChange);
    }

    /// <summary>
    /// Fills both panels with the same two statuses and shows the panel for nowMode. nowMode starts
    /// at BASIC, its first enum value, so a fresh component opens the basic panel.
    /// </summary>
    public void Setup(LANRIVEX.Tables.ItemBattleStatus characterStatus, LANRIVEX.Tables.ItemBattleStatus jewelStatus)
    {
        this.basic.UpdateView(characterStatus, jewelStatus);
        this.element.UpdateView(characterStatus, jewelStatus);
        this.Open();
    }

    /// <summary>
    /// Unlike Setup, the new values are written only once the visible panel has finished its close
    /// tween, so the labels never change while on screen. The hidden panel is rewritten at that
    /// same moment. No IsActionPlaying check is made here.
    /// </summary>
    public void SwitchParameter(LANRIVEX.Tables.ItemBattleStatus characterStatus, LANRIVEX.Tables.ItemBattleStatus jewelStatus)
    {
        RefreshViewParam(delegate
        {
            basic.UpdateView(characterStatus, jewelStatus);
            element.UpdateView(characterStatus, jewelStatus);
        });
    }

    private void OnViewChange()
    {
        // Clicks are dropped while either panel has a transition running, so no tween is started
        // over one still in progress.
        if (!this.basic.IsActionPlaying && !this.element.IsActionPlaying)
        {
            this.nowMode = ((this.nowMode != eVIEWMODE.BASIC) ? eVIEWMODE.BASIC : eVIEWMODE.ELEMENT);
            this.UpdateViewParam();
        }
    }

    /// <summary>
    /// First display path: the other panel's root is switched off directly instead of running its
    /// close tween.
    /// </summary>
    private void Open()
    {
        var flag = this.nowMode == eVIEWMODE.BASIC;
        this.SwitchButtonIcon(flag);
        if (flag)
        {
            this.basic.Open();
            this.element.Root.SetActive(false);
        }
        else
        {
            this.element.Open();
            this.basic.Root.SetActive(false);
        }
    }

    /// <summary>
    /// Animated switch: the chosen panel's root is activated and it plays its open tween while the
    /// other plays its close tween. Close leaves that other root active, so its hidden look comes
    /// from the tween alone.
    /// </summary>
    private void UpdateViewParam()
    {
        var flag = this.nowMode == eVIEWMODE.BASIC;
        this.SwitchButtonIcon(flag);
        if (flag)
        {
            this.basic.Open();
            this.element.Close();
        }
        else
        {
            this.basic.Close();
            this.element.Open();
        }
    }

    /// <summary>
    /// Only the panel for the current mode runs Refresh. onCloseEnd runs when that panel's close
    /// tween ends, and the panel then reopens.
    /// </summary>
    private void RefreshViewParam(System.Action onCloseEnd)
    {
        var flag = this.nowMode == eVIEWMODE.BASIC;
        this.SwitchButtonIcon(flag);

        if (flag)
        {
            this.basic.Refresh(onCloseEnd);
        }
        else
        {
            this.element.Refresh(onCloseEnd);
        }
    }

    private void SwitchButtonIcon(bool isBasic)
    {
        // The sprite names the opposite mode: with the basic panel up the icon takes the elements
        // sprite, and with the element panel up it takes the basic-params sprite.
        viewTextIcon.spriteName = !isBasic ? "txt_mallDetail_basicParams" : "txt_mallDetail_elements";
    }

    private enum eVIEWMODE
    {
        BASIC,
        ELEMENT
    }

    /// <summary>
    /// Drives one panel's transitions with two tween pairs from the panel's art list. tween2 and
    /// tween3 open and close the whole panel and are used without null checks, so they must exist.
    /// tween0 and tween1 drive the gem part, are optional, and are stored as null when absent.
    /// IsPlaying is true from any call until the appear tween's completion callback clears it.
    /// </summary>
    private class ParameterAction
    {
        private enum eANIMATION
        {
            OPEN,
            CLOSE
        }

        /// <summary>
        /// When present, the gem close tween is run once at construction, before any Open.
        /// </summary>
        public ParameterAction(Art_GameObjectList artObject)
        {
            RegesterAction(artObject, this.gemParamAction, eANIMATION.OPEN, "tween0");
            RegesterAction(artObject, this.gemParamAction, eANIMATION.CLOSE, "tween1");
            RegesterAction(artObject, this.appearAction, eANIMATION.OPEN, "tween2");
            RegesterAction(artObject, this.appearAction, eANIMATION.CLOSE, "tween3");
            if (gemParamAction[eANIMATION.CLOSE] != null)
            {
                gemParamAction[eANIMATION.CLOSE].Play();
            }
        }

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// A name that FindByName does not find stores a null value instead of skipping the key.
        /// Indexing by either animation therefore never throws for a missing key, and callers test
        /// the value for null. Dictionary.Add would throw if the same key were registered twice.
        /// </summary>
        private void RegesterAction(Art_GameObjectList artObject, System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens> list, eANIMATION type, string name)
        {
            var obj = artObject.FindByName(name);
            if (obj != null)
            {
                list.Add(type, obj.GetComponent<Art_UIPlayTweens>());
            }
            else
            {
                list.Add(type, null);
            }
        }

        /// <summary>
        /// Gem close and appear close start together. When the appear close completes, onCloseEnd
        /// runs, which in this component rewrites the labels, and then RefreshEnd starts Open,
        /// whose completion finally clears IsPlaying. onCloseEnd is invoked without a null check,
        /// so it must not be null.
        /// </summary>
        public void Refresh(System.Action onCloseEnd)
        {
            IsPlaying = true;
            if (gemParamAction[eANIMATION.CLOSE] != null)
            {
                gemParamAction[eANIMATION.CLOSE].Play();
            }
            this.appearAction[eANIMATION.CLOSE].OnAnimationComplete = delegate
            {
                onCloseEnd.Invoke();
                this.RefreshEnd();
            };
            this.appearAction[eANIMATION.CLOSE].Play();
        }

        /// <summary>
        /// Clears the refill delegate from the close tween, then reopens the panel. IsPlaying stays
        /// true until Open's completion callback.
        /// </summary>
        private void RefreshEnd()
        {
            this.appearAction[eANIMATION.CLOSE].OnAnimationComplete = null;
            this.Open();
        }

        /// <summary>
        /// Each call replaces the open tween's completion callback. When a gem open tween exists,
        /// it is chained to start after the appear open finishes, and IsPlaying goes false at that
        /// point, before the gem tween itself ends.
        /// </summary>
        public void Open()
        {
            IsPlaying = true;
            if (this.gemParamAction[eANIMATION.OPEN] != null)
            {
                this.appearAction[eANIMATION.OPEN].OnAnimationComplete = delegate
                {
                    IsPlaying = false;
                    this.gemParamAction[eANIMATION.OPEN].Play();
                };
            }
            else
            {
                this.appearAction[eANIMATION.OPEN].OnAnimationComplete = delegate
                {
                    IsPlaying = false;
                };
            }
            this.appearAction[eANIMATION.OPEN].Play();
        }

        /// <summary>
        /// IsPlaying clears when the appear close completes, whatever state the gem tween is in.
        /// Setting the callback here replaces any pending Refresh callback on the same tween.
        /// </summary>
        public void Close()
        {
            IsPlaying = true;
            if (this.gemParamAction[eANIMATION.CLOSE] != null)
            {
                this.gemParamAction[eANIMATION.CLOSE].Play();
            }
            this.appearAction[eANIMATION.CLOSE].OnAnimationComplete = delegate
            {
                IsPlaying = false;
            };
            this.appearAction[eANIMATION.CLOSE].Play();
        }

        /// <summary>
        /// Keys OPEN and CLOSE hold the tween2 and tween3 components.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens> appearAction = new System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens>();

        /// <summary>
        /// Keys OPEN and CLOSE hold the tween0 and tween1 components, either of which may be null.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens> gemParamAction = new System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens>();
    }

    private class ParamItem
    {
        public ParamItem(Art_GameObjectList artObject)
        {
            Root = artObject.gameObject;
            this.Current = artObject.FindByName("text0").GetComponent<UILabel>();
            this.Gem = artObject.FindByName("text1").GetComponent<UILabel>();
            GemRoot = artObject.FindByName("node0");
        }

        /// <summary>
        /// Example: basic 120 and gem 15 give "120" and "(+15)" with the gem node shown. Gem 0
        /// hides the node and empties its label.
        /// </summary>
        public void UpdateView(uint basic, uint gem)
        {
            this.Current.text = basic.ToString();
            this.GemRoot.SetActive(gem != 0);
            if (gem != 0)
            {
                this.Gem.text = "(+" + gem + ")";
            }
            else
            {
                this.Gem.text = string.Empty;
            }
        }

        public GameObject Root;

        public UILabel Current;

        public UILabel Gem;

        public GameObject GemRoot;
    }

    /// <summary>
    /// Seven stat rows come from list0 to list6 of the basic panel's art list, and the panel's
    /// tweens come from that same art list.
    /// </summary>
    private class BasicParams
    {
        public BasicParams(Art_GameObjectList artObject)
        {
            Root = artObject.gameObject;
            this.Hp = new ParamItem(artObject.FindByName("list0").GetComponent<Art_GameObjectList>());
            this.Atk = new ParamItem(artObject.FindByName("list1").GetComponent<Art_GameObjectList>());
            this.Def = new ParamItem(artObject.FindByName("list2").GetComponent<Art_GameObjectList>());
            this.Dex = new ParamItem(artObject.FindByName("list3").GetComponent<Art_GameObjectList>());
            this.Agi = new ParamItem(artObject.FindByName("list4").GetComponent<Art_GameObjectList>());
            this.Cri = new ParamItem(artObject.FindByName("list5").GetComponent<Art_GameObjectList>());
            this.Mag = new ParamItem(artObject.FindByName("list6").GetComponent<Art_GameObjectList>());
            this.paramAction = new ParameterAction(artObject);
        }

        public void UpdateView(LANRIVEX.Tables.ItemBattleStatus characterStatus, LANRIVEX.Tables.ItemBattleStatus jewelStatus)
        {
            this.Hp.UpdateView(characterStatus.hp, jewelStatus.hp);
            this.Atk.UpdateView(characterStatus.atk, jewelStatus.atk);
            this.Def.UpdateView(characterStatus.def, jewelStatus.def);
            // The Dex, Agi, Cri and Mag rows read accuracy, evasion, critical and technique
            // respectively.
            this.Dex.UpdateView(characterStatus.accuracy, jewelStatus.accuracy);
            this.Agi.UpdateView(characterStatus.evasion, jewelStatus.evasion);
            this.Cri.UpdateView(characterStatus.critical, jewelStatus.critical);
            this.Mag.UpdateView(characterStatus.technique, jewelStatus.technique);
        }

        public void Refresh(System.Action onCloseEnd)
        {
            this.paramAction.Refresh(onCloseEnd);
        }

        /// <summary>
        /// Root is activated before the open tween, so a root switched off by the component's Open
        /// becomes visible again.
        /// </summary>
        public void Open()
        {
            Root.SetActive(true);
            this.paramAction.Open();
        }

        public void Close()
        {
            this.paramAction.Close();
        }

        public bool IsActionPlaying
        {
            get
            {
                return this.paramAction.IsPlaying;
            }
        }

        public GameObject Root;

        public ParamItem Hp;

        public ParamItem Atk;

        public ParamItem Def;

        public ParamItem Dex;

        public ParamItem Agi;

        public ParamItem Cri;

        public ParamItem Mag;

        private ParameterAction paramAction;
    }

    /// <summary>
    /// Moves five markers along local z in proportion to each element's share of the strongest
    /// element. The art order node0 to node4 maps to fire, tree, dark, light and water, which
    /// differs from the list order used by ElementParams.
    /// </summary>
    private class ElementGraph
    {
        private UnityEngine.Transform Fire;
        private UnityEngine.Transform Water;
        private UnityEngine.Transform Tree;
        private UnityEngine.Transform Light;
        private UnityEngine.Transform Dark;

        public ElementGraph(Art_GameObjectList artObject)
        {
            Fire = artObject.FindByName("node0").transform;
            Tree = artObject.FindByName("node1").transform;
            Dark = artObject.FindByName("node2").transform;
            Light = artObject.FindByName("node3").transform;
            Water = artObject.FindByName("node4").transform;
        }

        public void UpdateView(LANRIVEX.Tables.ItemBattleStatus basicStatus, LANRIVEX.Tables.ItemBattleStatus jewelStatus)
        {
            // The graph uses the summed status, while the labels show the base and jewel values
            // apart.
            LANRIVEX.Tables.ItemBattleStatus status = basicStatus + jewelStatus;

            // power ends as the largest of the five element values. If all five are zero it
            // becomes 1, so the divisions below give 0 instead of NaN.
            ushort power = 0;
            if (power < status.element_fire) { power = status.element_fire; }
            if (power < status.element_water) { power = status.element_water; }
            if (power < status.element_tree) { power = status.element_tree; }
            if (power < status.element_light) { power = status.element_light; }
            if (power < status.element_dark) { power = status.element_dark; }
            if (power == 0) { power = 1; }

            // Example: fire 50, water 25 and the rest 0 give power 50. Fire then sits at z -0.09,
            // water at -0.045 and the others at 0, so the strongest element always lands at -0.09.
            UpdateTransformZ(Fire.transform, (float)status.element_fire / power);
            UpdateTransformZ(Water.transform, (float)status.element_water / power);
            UpdateTransformZ(Light.transform, (float)status.element_light / power);
            UpdateTransformZ(Dark.transform, (float)status.element_dark / power);
            UpdateTransformZ(Tree.transform, (float)status.element_tree / power);
        }

        private void UpdateTransformZ(UnityEngine.Transform t, float rate)
        {
            // localPosition returns a copy of the struct, so the new z only takes effect once the
            // vector is assigned back. x and y are kept.
            UnityEngine.Vector3 v = t.localPosition;
            v.z = -0.09f * rate;
            t.localPosition = v;
        }
    }

    /// <summary>
    /// Five element rows come from list0 to list4. list5 is an optional graph, and Graph stays null
    /// when it is not found.
    /// </summary>
    private class ElementParams
    {
        public ElementParams(Art_GameObjectList artObject)
        {
            Root = artObject.gameObject;
            Fire = new ParamItem(artObject.FindByName("list0").GetComponent<Art_GameObjectList>());
            Water = new ParamItem(artObject.FindByName("list1").GetComponent<Art_GameObjectList>());
            Tree = new ParamItem(artObject.FindByName("list2").GetComponent<Art_GameObjectList>());
            Light = new ParamItem(artObject.FindByName("list3").GetComponent<Art_GameObjectList>());
            Dark = new ParamItem(artObject.FindByName("list4").GetComponent<Art_GameObjectList>());
            GameObject graph = artObject.FindByName("list5");
            if (graph != null)
            {
                Graph = new ElementGraph(graph.GetComponent<Art_GameObjectList>());
            }

            paramAction = new ParameterAction(artObject);
        }

        public void UpdateView(LANRIVEX.Tables.ItemBattleStatus characterStatus, LANRIVEX.Tables.ItemBattleStatus jewelStatus)
        {
            Fire.UpdateView(characterStatus.element_fire, jewelStatus.element_fire);
            Water.UpdateView(characterStatus.element_water, jewelStatus.element_water);
            Tree.UpdateView(characterStatus.element_tree, jewelStatus.element_tree);
            Light.UpdateView(characterStatus.element_light, jewelStatus.element_light);
            Dark.UpdateView(characterStatus.element_dark, jewelStatus.element_dark);
            // Without a graph only the labels are updated.
            if (Graph != null)
            {
                Graph.UpdateView(characterStatus, jewelStatus);
            }
        }

        public void Refresh(System.Action onCloseEnd)
        {
            this.paramAction.Refresh(onCloseEnd);
        }

        public void Open()
        {
            Root.SetActive(true);
            this.paramAction.Open();
        }

        public void Close()
        {
            this.paramAction.Close();
        }

        public bool IsActionPlaying
        {
            get
            {
                return this.paramAction.IsPlaying;
            }
        }

        public GameObject Root;

        public ParamItem Fire;

        public ParamItem Water;

        public ParamItem Tree;

        public ParamItem Light;

        public ParamItem Dark;

        public ElementGraph Graph;

        private ParameterAction paramAction;
    }

    /// <summary>
    /// Defaults to BASIC and is changed only by OnViewChange. Open, UpdateViewParam and
    /// RefreshViewParam read it to choose the panel.
    /// </summary>
    private eVIEWMODE nowMode;

    private BasicParams basic;

    private ElementParams element;

    private UISprite viewTextIcon;
}
