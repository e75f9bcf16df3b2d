/*
 * Runs the PvP header. It keeps a small tired sprite per team, a shared PvPGauge that shows each
 * team's ratio as a fill and as percent text, and a TiredGauge panel per team with shake and tired
 * tweens. Setup builds the helpers from child object lists and seeds the gauges: the PvP gauges
 * start at 1 and the tired gauges at 0. The public methods, reached through BattleHeaderComponent,
 * index the dictionaries directly, so a team with no registered entry throws; NONE is never
 * registered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleHeaderPvPComponent : GameObjectListComponentBase
{
	public enum eTeamColor : byte
	{
		NONE = 0,
		BLUE,
		RED,
	}
	private PvPGauge pvpGauge;
	private Dictionary<eTeamColor, UISprite> TiredGauges = new Dictionary<eTeamColor, UISprite>();
	private Dictionary<eTeamColor, TiredGauge> Tireds = new Dictionary<eTeamColor, TiredGauge>();

	private class PvPGauge
	{
		private Dictionary<eTeamColor, UISprite> Gauges = new Dictionary<eTeamColor, UISprite>();
		private Dictionary<eTeamColor, UILabel> Labels = new Dictionary<eTeamColor, UILabel>();

		/// <summary>
		/// Looks up fixed child names in the given list and uses each result directly, so every one
		/// of the four names must exist in it.
		/// </summary>
		public PvPGauge(Art_GameObjectList objlist)
		{
			Gauges.Add(eTeamColor.BLUE, objlist.FindByName("icon0").GetComponent<UISprite>());
			Gauges.Add(eTeamColor.RED, objlist.FindByName("icon1").GetComponent<UISprite>());
			Labels.Add(eTeamColor.BLUE, objlist.FindByName("text0").GetComponent<UILabel>());
			Labels.Add(eTeamColor.RED, objlist.FindByName("text1").GetComponent<UILabel>());
		}

		public void UpdateGauge(eTeamColor team, float ratio)
		{
			if (Gauges.ContainsKey(team))
			{
				Gauges[team].fillAmount = ratio;
			}
			if (Labels.ContainsKey(team))
			{
				// The percentage is truncated, not rounded: a ratio of 0.456 gives 45.6, which is
				// cast to 45 and shown as "45%".
				Labels[team].text = ((int)(ratio * 100)).ToString() + "%";
			}
		}
	}

	private class TiredGauge
	{
		public enum eAnimationType : byte
		{
			SHAKE1 = 0,
			SHAKE2,
			TIRED_ON,
			TIRED_OFF,
		}
		private GameObject Parent;
		private UISprite Gauge;
		private UILabel Label;
		private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

		/// <summary>
		/// The panel is hidden on construction and is shown only while one of its tweens plays.
		/// </summary>
		public TiredGauge(GameObject parent, Art_GameObjectList objlist)
		{
			Parent = parent;
			Parent.SetActive(false);

			Gauge = objlist.FindByName("icon0").GetComponent<UISprite>();
			Label = objlist.FindByName("text0").GetComponent<UILabel>();
			Tweens.Add(eAnimationType.SHAKE1, objlist.FindByName("tween0").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.SHAKE2, objlist.FindByName("tween1").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.TIRED_ON, objlist.FindByName("tween2").GetComponent<Art_UIPlayTweens>());
			Tweens.Add(eAnimationType.TIRED_OFF, objlist.FindByName("tween3").GetComponent<Art_UIPlayTweens>());
		}

		public void UpdateGauge(float ratio)
		{
			Gauge.fillAmount = ratio;
			Label.text = ((int)(ratio*100)).ToString() + "%";
		}

		public void PlayTween(eAnimationType type, Action action = null)
		{
			if (!Tweens.ContainsKey(type))
			{
				return;
			}
			// The panel stays visible for the length of the tween; the completion callback hides
			// it before it runs the caller's action.
			Parent.SetActive(true);
			Tweens[type].Play(() =>
			{
				Parent.SetActive(false);
				if (action != null)
				{
					action();
				}
			});
		}
		
		public Transform GetTransform()
		{
			return Parent.transform;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	override protected void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
            case "icon0":
                TiredGauges.Add(eTeamColor.BLUE, obj.obj.GetComponent<UISprite>());
				// The tired sprites start empty.
				TiredGauges[eTeamColor.BLUE].fillAmount = 0;
                break;
            case "icon1":
                TiredGauges.Add(eTeamColor.RED, obj.obj.GetComponent<UISprite>());
				TiredGauges[eTeamColor.RED].fillAmount = 0;
                break;
			case "list0":
				pvpGauge = new PvPGauge(obj.obj.GetComponent<Art_GameObjectList>());
				// The PvP gauge starts full for both teams and shows "100%".
				pvpGauge.UpdateGauge(eTeamColor.BLUE, 1);
				pvpGauge.UpdateGauge(eTeamColor.RED, 1);
                break;
            case "list1":
                Tireds.Add(eTeamColor.BLUE, new TiredGauge(obj.obj, obj.obj.GetComponent<Art_GameObjectList>()));
				Tireds[eTeamColor.BLUE].UpdateGauge(0);
                break;
            case "list2":
                Tireds.Add(eTeamColor.RED, new TiredGauge(obj.obj, obj.obj.GetComponent<Art_GameObjectList>()));
				Tireds[eTeamColor.RED].UpdateGauge(0);
                break;
		}
	}

	public void UpdateTired(eTeamColor team, float ratio)
	{
		// Keeps the header sprite and that team's tired panel in step with the same ratio.
		TiredGauges[team].fillAmount = ratio;
		Tireds[team].UpdateGauge(ratio);
	}

	public void UpdatePvPGauge(eTeamColor team, float ratio)
	{
		pvpGauge.UpdateGauge(team, ratio);
	}

	public Transform GetTiredGauge(eTeamColor team)
	{
		return Tireds[team].GetTransform();
	}
}
