/*
 * Keeps a registry of UI GameObjects under 16-bit ids, built from Resources prefabs or as empty
 * objects, and parented under the UI camera object or another tracked object. Each add method
 * returns an id, with 0 meaning failure, and most other methods take that id, often with a child
 * name resolved through Transform.Find, returning false when the id is unknown. Entries registered
 * with setTimeUI count down in LateUpdate and are destroyed when they expire; the class is not a
 * MonoBehaviour, so this happens only when its owner calls LateUpdate each frame. The dialog
 * helpers share dialogObjList and url: setLabel captures the dialog's object list, and the button
 * handlers read it later to play the closing tween and then remove the panel or open the
 * maintenance dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

public class UIManager
{
	/// <summary>
	/// Default parent for addPanel(name); assigned only in the constructor and cleared by cleanUp.
	/// </summary>
	GameObject				m_uiRoot;
	/// <summary>
	/// Every object created by the add methods, keyed by its id; an entry can point to an object
	/// already destroyed elsewhere, which is why getPanel and cleanUp test for null.
	/// </summary>
	Dictionary<System.UInt16, GameObject>	m_uis = new Dictionary<System.UInt16, GameObject>();
	/// <summary>
	/// Last id issued; 0 is never issued, so callers can treat 0 as failure.
	/// </summary>
	System.UInt16			m_uiid;
	List<TimeUI>                            m_uiTimes = new List<TimeUI>();
	/// <summary>
	/// Set by setLabel and setLabelWithButton; OpenDialog, OpenMaintenanceInformation and
	/// OnReturnButton read it, so they depend on an earlier setLabel having found an
	/// Art_GameObjectList above the label.
	/// </summary>
	Art_GameObjectList dialogObjList;
	Art_GameObjectList webViewPanel;
	/// <summary>
	/// Second part of an announcement text, read by OpenMaintenanceInformation when its tween
	/// completes.
	/// </summary>
	string url = string.Empty;


	public UIManager()
	{
		m_uiRoot = G.g_uiCamera;
		if (null == m_uiRoot) {
			TriLogger.LogError("[UIManager]: none UI Root(2D)");	
		}
	}

	public void cleanUp()
	{
        // Timed entries are dropped first so updateTimes cannot remove ids that the counter reset
        // below would issue again.
        m_uiTimes.Clear();
        foreach(GameObject obj in m_uis.Values) {
            if (obj == null) continue;
            GameObject.Destroy(obj);
        }
        m_uis.Clear();
		// Resetting the counter makes the next issued id 1 again.
		m_uiid = 0;
		m_uiRoot = null;
	}

	System.UInt16 genNewId()
	{
		m_uiid++;
		// Wraps before MaxValue: from 65534 the increment gives 65535, which is reset to 1, so
		// issued ids run from 1 to 65534.
		if (m_uiid >= System.UInt16.MaxValue) {
			m_uiid = 1;
		}

		return m_uiid;
	}

    /// <summary>
    /// With isInstantiate false the given object itself is reparented instead of a clone; either
    /// way its local position, rotation and scale are reset so it sits at the parent's origin at
    /// unit scale.
    /// </summary>
    private GameObject instantiatePrefab(GameObject prefab, Transform parent, bool isInstantiate = true)
	{
        if (null == prefab) return null;

        GameObject go = prefab;
        if (isInstantiate)
        {
            go = GameObject.Instantiate(prefab) as GameObject;
        }
		go.transform.parent = parent;	
		go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);	
		go.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        go.transform.localScale = new Vector3(1, 1, 1);

		return go;
	}

	/// <summary>
	/// Loads the prefab from a Resources path, clones it under parent and registers the clone;
	/// returns 0 and logs when the path loads no GameObject.
	/// </summary>
	public System.UInt16 addPanel(string name, Transform parent)
	{
		System.UInt16 generatedId = 0;
		
        GameObject prefab = Resources.Load(name) as GameObject;
		if (null == prefab) {
			TriLogger.Log("[UIManager]: " + name + " load error");	
			return generatedId;
		}

        GameObject go = instantiatePrefab(prefab, parent);

		generatedId = genNewId();
		m_uis.Add(generatedId, go);

        return generatedId;
	}

    public System.UInt16 addPanel(string name)
    {
        return addPanel(name, m_uiRoot.transform);
    }

    /// <summary>
    /// Returns the named child of a freshly added panel instead of its id; Transform.Find also
    /// accepts slash-separated paths such as "a/b".
    /// </summary>
    public GameObject addPanel(string prefabName, string windowName)
    {
        var id = addPanel(prefabName);
        if (id == 0)
        {
            throw new System.Exception("load error: " + prefabName);                    
        }

        var ret = getTransform(id).Find(windowName).gameObject;
        if (ret == null)
        {
            throw new System.Exception("load error: " + windowName);
        }

        return ret;
    }

    /// <summary>
    /// Matches by clone name: Path.GetFileName drops the folders, so "UI/Dialog" looks for
    /// "Dialog(Clone)"; objects renamed by addGroup or created by addEmptyGroup are not found, and
    /// the first match in dictionary order wins.
    /// </summary>
    public System.UInt16 getPanel(string name)
	{
        var nameWoExt = Path.GetFileName(name);
		foreach (var id in m_uis.Keys) {
			if (m_uis[id] != null && m_uis[id].name == (nameWoExt + "(Clone)")) {
				return id;
			}
		}

		return 0;
	}

	public bool remove(System.UInt16 uiid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

		// Unity defers the actual destruction to the end of the frame, but the id stops resolving
		// at once.
		GameObject.Destroy(go);
		m_uis.Remove(uiid);
		return true;
	}

    /// <summary>
    /// Same as addPanel with an explicit parent; a non-empty objname renames the clone, which hides
    /// it from getPanel.
    /// </summary>
    public System.UInt16 addGroup(string name, Transform parent, string objname = "")
    {
        System.UInt16 generatedId = 0;

		GameObject prefab = Resources.Load(name) as GameObject;
		if (null == prefab) {
			TriLogger.Log("[UIManager]: " + name + " load error");
			return generatedId;
		}

		GameObject go = instantiatePrefab(prefab, parent);
        if (objname != string.Empty)
        {
            go.name = objname;
        }

		generatedId = genNewId();
		m_uis.Add(generatedId, go);

        return generatedId;
    }

    /// <summary>
    /// Parents the new clone under an already tracked object; returns 0 when the parent id is
    /// unknown.
    /// </summary>
    public System.UInt16 addGroup(string name, System.UInt16 parent, string objname = "")
    {
		GameObject go = null;
		if (!m_uis.TryGetValue(parent, out go)) {
			return 0;
		}

        System.UInt16 generatedId = addGroup(name, go.transform, objname);

        return generatedId;
    }

    /// <summary>
    /// Creates a new GameObject, names it and reparents it without cloning.
    /// </summary>
    public System.UInt16 addEmptyGroup(string name, Transform parent)
    {
        System.UInt16 generatedId = 0;

		GameObject prefab = new GameObject();
		if (null == prefab) {
			TriLogger.Log("[UIManager]: " + name + " load error");
			return generatedId;
		}

		prefab.name = name;
		GameObject go = instantiatePrefab(prefab, parent, false);

		generatedId = genNewId();
		m_uis.Add(generatedId, go);

        return generatedId;
    }

    /// <summary>
    /// Returns 0 when the parent id is unknown.
    /// </summary>
    public System.UInt16 addEmptyGroup(string name, System.UInt16 parent)
    {
		GameObject go = null;
		if (!m_uis.TryGetValue(parent, out go)) {
			return 0;
		}

        System.UInt16 generatedId = addEmptyGroup(name, go.transform);

        return generatedId;
    }

	public GameObject getGameObject(System.UInt16 uiid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return null;
		}

		return go;
	}

	// このUIManager内で有るものから一致するもの1つを探す
	public T getComponent<T>()
	{
		// Returns the component from the first tracked object that has one. When none has it,
		// the default value of T is returned.
		var found = (from item in m_uis where item.Value != null && item.Value.GetComponent<T>() != null select item).FirstOrDefault().Value;
		return found == null ? default(T) : found.GetComponent<T>();
	}

	public Transform getTransform(System.UInt16 uiid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return null;
		}

		return go.transform;
	}

	/// <summary>
	/// Returns null when either the id or the child name does not resolve.
	/// </summary>
	public Transform getTransform(System.UInt16 uiid, string name)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return null;
		}

        var el = go.transform.Find(name);
        if (el == null)
        {
            return null;
        }

		return el;
	}

	public bool setActive(System.UInt16 uiid, bool flag)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

		go.SetActive(flag);

		return true;
	}

	public bool setActive(System.UInt16 uiid, string name, bool flag)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

        var el = go.transform.Find(name);
        if (el == null)
        {
            return false;
        }

        el.gameObject.SetActive(flag);

		return true;
	}
	
	/// <summary>
	/// Sets the alpha of the UIPanel on the named child.
	/// </summary>
	public bool setPanelAlpha(System.UInt16 uiid, string name, float alpha)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

        var p_panel = go.transform.Find(name).GetComponent<UIPanel>();
        if (p_panel == null)
        {
            return false;
        }

        p_panel.alpha = alpha;

		return true;
	}

	/// <summary>
	/// texts[0] becomes the label text and texts[1] the url, so the array needs at least two
	/// elements. The dialog's button0 is hidden, button1 becomes the return button and button2 the
	/// link button, with captions taken from the string table.
	/// </summary>
	public bool setLabelWithButton(string[] texts, UILabel label, System.UInt16 uiid)
	{
		label.text = texts[0];
		dialogObjList = label.gameObject.FindInParents<Art_GameObjectList>();


		UIButton button_url =  dialogObjList.FindByName("button2").GetComponent<UIButton>();
		UIButton button_return =  dialogObjList.FindByName("button1").GetComponent<UIButton>();
		NGUITools.SetActive(dialogObjList.FindByName("button0"),false);
		
		UILabel label_button_url = dialogObjList.FindByName("text3").GetComponent<UILabel>();
		label_button_url.text = LANRIVEX.Tables.String.ConvertString(85560);

		UILabel label_button_return = dialogObjList.FindByName("text2").GetComponent<UILabel>();
		label_button_return.text = LANRIVEX.Tables.String.ConvertString(85561);

		Art_UIPlayTweens tween = dialogObjList.FindByName("tween0").GetComponent<Art_UIPlayTweens>();

		url = texts[1];

		EventDelegate.Add(button_url.onClick, OpenMaintenanceInformation);
		// The lambda captures uiid so the return button removes exactly this panel.
		EventDelegate.Add(button_return.onClick, () => OnReturnButton(uiid));

		tween.Play ();
		return true;
	}
	
	/// <summary>
	/// Text with markers is routed to a dialog. Example: "Down NoAnnouncementUrl" sets the label to
	/// "Down " and opens a single-OK dialog, while "Body AnnouncementUrl target" is split into
	/// ["Body ", " target"] and handed to setLabelWithButton.
	/// </summary>
	public bool setLabel(System.UInt16 uiid, string name, string text)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

		var un_label = go.transform.Find(name).GetComponent<UILabel>();

		if (un_label == null) {
			return false;
		}

		// Captured before the text checks because OpenDialog and setLabelWithButton read it.
		dialogObjList = un_label.gameObject.FindInParents<Art_GameObjectList>();

        if (text == null) return false;
        if (text.Contains("AnnouncementUrl")) {
      		// Checked first because "NoAnnouncementUrl" also contains "AnnouncementUrl"; anything
      		// after the marker is dropped.
      		if (text.Contains("NoAnnouncementUrl")) {
				un_label.text = Regex.Split(text, "NoAnnouncementUrl")[0];

				OpenDialog(uiid, "isSingleOkButton"); 
			} else {
				var texts = Regex.Split(text, "AnnouncementUrl");

            	setLabelWithButton (texts, un_label, uiid);
			}
        }
        else {
            un_label.text = text;
        }
        return true;
	}

	/// <summary>
	/// Plays the opening tween; only "isSingleOkButton" changes the buttons, any other value just
	/// plays the tween.
	/// </summary>
	public bool OpenDialog(System.UInt16 uiid, string buttonType)
	{
		Art_UIPlayTweens tween = dialogObjList.FindByName("tween0").GetComponent<Art_UIPlayTweens>();
		
		tween.Play ();

		if (buttonType == "isSingleOkButton") {

			NGUITools.SetActive(dialogObjList.FindByName("button1"),false);
			NGUITools.SetActive(dialogObjList.FindByName("button2"),false);
			
			UIButton return_button =  dialogObjList.FindByName("button0").GetComponent<UIButton>();
			UILabel label_return = dialogObjList.FindByName("text1").GetComponent<UILabel>();
			label_return.text = LANRIVEX.Tables.String.ConvertString(85561);

			EventDelegate.Add(return_button.onClick, () => {
				OnReturnButton(uiid);
			});
		}
		return true;
	}



	/// <summary>
	/// Plays tween1 and opens the maintenance dialog when it completes, reading url at that moment;
	/// the handler is assigned with =, replacing any earlier completion handler on that tween.
	/// </summary>
	void OpenMaintenanceInformation()
	{
		Art_UIPlayTweens tween = dialogObjList.FindByName ("tween1").GetComponent<Art_UIPlayTweens>();
		tween.Play ();
		
		tween.OnAnimationComplete = delegate {
			LANRIVEX.Task.CommonUITask.OpenMaintenanceDialog(url);
		};
	}

	/// <summary>
	/// Plays tween1 and removes the panel when it completes; += adds to the tween's completion
	/// handlers rather than replacing them.
	/// </summary>
	bool OnReturnButton(System.UInt16 uiid)
	{
		
		Art_UIPlayTweens tween = dialogObjList.FindByName("tween1").GetComponent<Art_UIPlayTweens>();
		
		tween.Play ();
		
		tween.OnAnimationComplete += delegate {
			remove(uiid);
		};
		return true;
	}

	public bool setIcon(System.UInt16 uiid, string name, string spritename)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

        var sprite = go.transform.Find(name).GetComponent<UISprite>();
        if (sprite == null)
        {
            return false;
        }

        sprite.spriteName = spritename;
		return true;
	}

    /// <summary>
    /// Sets the mainTexture of the UITexture on the named child.
    /// </summary>
    public bool setTexture(System.UInt16 uiid, string name, Texture texture)
    {
        GameObject go = null;
        if (!m_uis.TryGetValue(uiid, out go))
        {
            return false;
        }

        var unsprite = go.transform.Find(name).GetComponent<UITexture>();
        if (unsprite == null)
        {
            return false;
        }

        unsprite.mainTexture = texture;
        return true;
    }

    /// <summary>
    /// Local position, relative to the parent.
    /// </summary>
    public bool setPosition(System.UInt16 uiid, Vector3 pos)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

        go.transform.localPosition = pos;

		return true;
	}

	public bool setPosition(System.UInt16 uiid, string name, Vector3 pos)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}


        var sprite = go.transform.Find(name);
        if (sprite == null)
        {
            return false;
        }

        sprite.localPosition = pos;

        return true;
	}

    // ワールド座標でのポジションセットを追加
    public bool setWorldPosition(System.UInt16 uiid, Vector3 pos)
    {
        GameObject go = null;
        if (!m_uis.TryGetValue(uiid, out go))
        {
            return false;
        }

        // World space, so the result does not depend on the parents' positions.
        go.transform.position = pos;

        return true;
    }

    public bool setWorldPosition(System.UInt16 uiid, string name, Vector3 pos)
    {
        GameObject go = null;
        if (!m_uis.TryGetValue(uiid, out go))
        {
            return false;
        }


        var sprite = go.transform.Find(name);
        if (sprite == null)
        {
            return false;
        }

        sprite.position = pos;

        return true;
    }

	/// <summary>
	/// With time above zero, iTween.ValueTo interpolates from the current fillAmount to the target
	/// and sends each value to a method named UpdateHandler on the sprite's object, whose
	/// FillAmountTestComponent is added if absent and given the sprite. Example: 0.2 to 0.8 with
	/// time 0.5 animates over half a second. With time zero or less the value is set at once.
	/// </summary>
	public bool setFillAmount(System.UInt16 uiid, string name, float fillamount, float time)
	{
		GameObject go = null;

        if (m_uis == null) return false;

		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}


        var sprite = go.transform.Find(name).GetComponent<UISprite>();
        if (sprite == null)
        {
            return false;
        }

		if (sprite.gameObject == null) {
			return false;
		}

		// Stops any running tween on the object so a previous animation does not keep writing
		// fillAmount.
		iTween.Stop (sprite.gameObject);

		if (time > 0.0f) {
			FillAmountTestComponent component = sprite.GetComponent<FillAmountTestComponent>();
			if (component == null) {
				sprite.gameObject.AddComponent(typeof(FillAmountTestComponent));
				component = sprite.GetComponent<FillAmountTestComponent>();
				
				if (component == null) {
					return false;
				}
			} else {
				iTween.Stop (sprite.gameObject);
			}
			component.sprite = sprite;
			iTween.ValueTo (sprite.gameObject, iTween.Hash ("from", sprite.fillAmount, "to", fillamount, "time", time , "onupdate", "UpdateHandler", "onupdatetarget", sprite.gameObject));
		} else {
			FillAmountTestComponent component = sprite.GetComponent<FillAmountTestComponent>();
			if (component != null) {
				iTween.Stop (sprite.gameObject);
			}
			sprite.fillAmount = fillamount;
		}

		return true;
	}

	/// <summary>
	/// Same behaviour as the id-based overload, but on a sprite the caller already holds.
	/// </summary>
	public bool setFillAmount(UISprite sprite, float fillamount, float time)
	{

		if (time > 0.0f) {
			FillAmountTestComponent component = sprite.GetComponent<FillAmountTestComponent>();
			if (component == null) {
				sprite.gameObject.AddComponent(typeof(FillAmountTestComponent));
				component = sprite.GetComponent<FillAmountTestComponent>();
			} else {
				iTween.Stop (sprite.gameObject);
			}
			component.sprite = sprite;
			iTween.ValueTo (sprite.gameObject, iTween.Hash ("from", sprite.fillAmount, "to", fillamount, "time", time , "onupdate", "UpdateHandler", "onupdatetarget", sprite.gameObject));
		} else {
			FillAmountTestComponent component = sprite.GetComponent<FillAmountTestComponent>();
			if (component != null) {
				iTween.Stop (sprite.gameObject);
			}
			sprite.fillAmount = fillamount;
		}
		
		return true;
	}

	public bool setSpriteColor(System.UInt16 uiid, string name, Color color)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

        var sprite = go.transform.Find(name).GetComponent<UISprite>();
        if (sprite == null)
        {
            return false;
        }

        // Replaces only the RGB; for example, passing red at alpha 1 onto a sprite at alpha 0.5
        // yields red at 0.5.
        sprite.color = new Color(color.r, color.g, color.b, sprite.color.a);

        return true;
	}

	/// <summary>
	/// Plays the ParticleSystem on the named child.
	/// </summary>
	public bool playParticle(System.UInt16 uiid, string name)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
            return false;
		}

		TriLogger.Log("name: " + name);
		var ps = go.transform.Find(name).GetComponent<ParticleSystem>();
        if(ps == null)
        {
            return false;
        }

		ps.Play();

		return true;
	}

	public bool stopParticle(System.UInt16 uiid, string name)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

		TriLogger.Log("name: " + name);
		var ps = go.transform.Find(name).GetComponent<ParticleSystem>();
        if(ps == null)
        {
            return false;
        }

		ps.Stop();

		return true;
	}

    // UI消失時間追加
    public bool setTimeUI(System.UInt16 uiid, float time, bool isLoop = false)
    {
        // Only tracked ids can be registered. time is in seconds, and an id can be registered more
        // than once; isLoop entries are never counted down, so the timer never removes them.
        if (!m_uis.ContainsKey(uiid))
            return false;
        m_uiTimes.Add(new TimeUI(uiid, time, isLoop));

        return true;
    }


    private void updateTimes()
    {
        // Expired entries are collected first because removing from m_uiTimes inside its own
        // foreach would throw.
        List<TimeUI> deleteList = new List<TimeUI>();
        foreach (var time in m_uiTimes)
        {
            if (time.isLoop) continue;

            // Counts down by frame time; a 2.0 second entry at 60 frames per second expires after
            // about 120 calls.
            time.time -= Time.deltaTime;
            if (time.time <= 0.0f)
            {
                deleteList.Add(time);
            }
        }

        foreach (var item in deleteList)
        {
            remove(item.uiid);
            m_uiTimes.Remove(item);
        }
    }

	/// <summary>
	/// Drives the timed removals and must be called once per frame by the owner.
	/// </summary>
	public void LateUpdate()
	{
		updateTimes();
	}

	public bool ResetTweenFactor(System.UInt16 uiid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

		// Includes the object itself and its active children, rewinding every UITweener to its
		// start.
		var tweens = go.GetComponentsInChildren<UITweener>();
		foreach (var item in tweens) {
			item.tweenFactor = 0.0f;
		}

		return true;
	}

	/// <summary>
	/// Runs Open on the Art_GuiPlay attached to the tracked object itself.
	/// </summary>
	public bool _TestGuiPlay(System.UInt16 uiid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}

		Art_GuiPlay anime = go.GetComponent<Art_GuiPlay>();
		if (anime == null) {
			return false;
		}

		anime.Open();
		return true;
	}

	public bool _TestGuiClose(System.UInt16 uiid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}
		
		Art_GuiPlay anime = go.GetComponent<Art_GuiPlay>();
		if (anime == null) {
			return false;
		}
		
		anime.Close();
		return true;
	}

	/// <summary>
	/// Looks only at tweens on the named child itself, not its descendants; each one in the group
	/// is rewound and then played forward, so it restarts from its beginning.
	/// </summary>
	public bool _TestTweenGroupPlay(System.UInt16 uiid, string name, System.Int32 groupid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}
		
		var tweens = go.transform.Find(name).GetComponents<UITweener>();
		if (tweens == null) {
			return false;
		}

		foreach (var item in tweens) {
			if (item.tweenGroup == groupid) {
				item.ResetToBeginning ();
				item.PlayForward();
			}
		}
		return true;
	}

	/// <summary>
	/// Rewinds the group's tweens on the tracked object without playing them.
	/// </summary>
	public bool _ResetTweenGroup(System.UInt16 uiid, System.Int32 groupid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}
		
		var tweens = go.transform.GetComponents<UITweener>();
		if (tweens == null) {
			return false;
		}
		
		foreach (var item in tweens) {
			if (item.tweenGroup == groupid) {
				item.ResetToBeginning ();
			}
		}
		return true;
	}

	public bool _TestTweenGroupPlay(System.UInt16 uiid,System.Int32 groupid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}
		
		var tweens = go.transform.GetComponents<UITweener>();
		if (tweens == null) {
			return false;
		}
		
		foreach (var item in tweens) {
			if (item.tweenGroup == groupid) {
				item.ResetToBeginning ();
				item.PlayForward();
			}
		}
		return true;
	}

	/// <summary>
	/// Covers the named child and its active descendants.
	/// </summary>
	public bool _TestTweenGroupChildlenPlay(System.UInt16 uiid, string name, System.Int32 groupid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}
		
		var tweens = go.transform.Find(name).GetComponentsInChildren<UITweener>();
		if (tweens == null) {
			return false;
		}
		
		foreach (var item in tweens) {
			if (item.tweenGroup == groupid) {
				item.ResetToBeginning ();
				item.PlayForward();
			}
		}
		return true;
	}

	public bool _TestTweenGroupChildlenPlay(System.UInt16 uiid, System.Int32 groupid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}
		
		var tweens = go.transform.GetComponentsInChildren<UITweener>();
		if (tweens == null) {
			return false;
		}
		
		foreach (var item in tweens) {
			if (item.tweenGroup == groupid) {
				item.ResetToBeginning ();
				item.PlayForward();
			}
		}
		return true;
	}

	/// <summary>
	/// Disabling a UITweener halts it at its current value without rewinding it.
	/// </summary>
	public bool _TestTweenGroupChildlenStop(System.UInt16 uiid, System.Int32 groupid)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go)) {
			return false;
		}
		
		var tweens = go.transform.GetComponentsInChildren<UITweener>();
		if (tweens == null) {
			return false;
		}
		
		foreach (var item in tweens) {
			if (item.tweenGroup == groupid) {
				item.enabled = false ;
			}
		}
		return true;
	}


	/// <summary>
	/// Applies the same factor on all three axes, replacing any earlier local scale.
	/// </summary>
	public bool SetScale(System.UInt16 uiid, float scale)
	{
		GameObject go = null;
		if (!m_uis.TryGetValue(uiid, out go))
		{
			return false;
		}
		
		go.transform.localScale = new Vector3(scale, scale, scale);
		
		return true;
	}
    
}
