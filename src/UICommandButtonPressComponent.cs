/*
 * Turns the button's press and release into callbacks. On press it passes the stored NPC ID, skill
 * position and skill to OnPressed, and on release it calls OnRelease. SetSkill stores all three
 * values, UpdateSkill replaces only the skill, and unassigned callbacks are ignored.
 */
using UnityEngine;
using System;
using Damage;
using LANRIVEX.Tables;
using LANRIVEX.Controller;

[RequireComponent(typeof(UIButton))]
public class UICommandButtonPressComponent : MonoBehaviour
{
    private OnCommandButtonPress OnPressed;
    private Action OnRelease;
    private byte LocalNpcID;
	private eSKILL_POSITION Position;
	private PlayerSkill Skill;

	/// <summary>
	/// NGUI sends OnPress(true) on touch down and OnPress(false) on release.
	/// </summary>
	void OnPress( bool pressed )
	{
		if( pressed ) {
			if( OnPressed != null ) OnPressed( LocalNpcID, Position, Skill );
		} else {
			if( OnRelease != null ) OnRelease();
		}
	}

	public void SetSkill( byte LocalNpcID, eSKILL_POSITION Position, PlayerSkill skill )
	{
		this.LocalNpcID = LocalNpcID;
		this.Position = Position;
		this.Skill = skill;
	}
		
	public void UpdateSkill( PlayerSkill skill )
	{
		this.Skill = skill;
	}
	
	public void SetAction( OnCommandButtonPress OnPressed, Action OnRelease )
	{
		this.OnPressed = OnPressed;
		this.OnRelease = OnRelease;
	}
}
