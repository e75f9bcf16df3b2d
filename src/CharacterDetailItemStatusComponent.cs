/*
 * Shows how a candidate item changes a character's battle stats, one row per stat. UpdateStatus
 * passes each before/after pair from two ItemBattleStatus values to SetupParams. SetupParams
 * writes the new value and a signed difference into that row's two child labels, colouring the
 * difference by its direction.
 */
using UnityEngine;
using System;
using System.Linq;


using LANRIVEX;
using LANRIVEX.Tables;


/*-------------------------------------------------------------------------------
	キャラクター装備変更 装備候補の詳細画面コンポーネント
-------------------------------------------------------------------------------*/
public class CharacterDetailItemStatusComponent : MonoBehaviour
{
	public GameObject AtkParameter;
	public GameObject DefParameter;
	public GameObject AccParameter;
	public GameObject EvaParameter;
	public GameObject TechParameter;
	public GameObject TechAccParameter;
	public GameObject CriParameter;

	public Color positiveColor = new Color( 114.0f , 196.0f , 224.0f );
	public Color negativeColor = new Color( 255.0f , 94.0f , 111.0f );

	/// <summary>
	/// Six stats are filled here; TechAccParameter receives no value.
	/// </summary>
	public void UpdateStatus( ItemBattleStatus beforeStatus , ItemBattleStatus afterStatus )
	{
		SetupParams( AtkParameter , beforeStatus.atk , afterStatus.atk );
		SetupParams( DefParameter , beforeStatus.def , afterStatus.def );
		SetupParams( AccParameter , beforeStatus.accuracy , afterStatus.accuracy );
		SetupParams( EvaParameter , beforeStatus.evasion , afterStatus.evasion );
		SetupParams( TechParameter , beforeStatus.technique , afterStatus.technique );
		SetupParams( CriParameter , beforeStatus.critical , afterStatus.critical);
	}

	private string GetDiffText( int before ,int after)
	{
		int dif = after-before;
		// Zero counts as a gain and shows as "(+0)". A negative difference already carries its
		// minus sign, so before 10 and after 7 gives "(-3)".
		string sign = dif >= 0 ? "(+" : "(";
		return sign + dif.ToString() +")";
	}

	private Color GetColor( int before , int after)
	{
		int dif = after - before;
		// As in GetDiffText, an unchanged value takes positiveColor.
		return dif >= 0 ? positiveColor : negativeColor;
	}

	private void SetupParams( GameObject obj , ushort before , ushort after )
	{
		// Widens the ushort stat fields so both overloads share one implementation.
		SetupParams( obj , (uint)before , (uint)after );
	}

	private void SetupParams( GameObject obj , uint before , uint after )
	{
		var labels = obj.GetComponentsInChildren<UILabel>();
		// A row must hold exactly two UILabels. Otherwise it is left unchanged rather than
		// half-filled.
		if( labels.Count() != 2 )
		{
			return;
		}

		UILabel label = null;
		label = labels.FirstOrDefault(item => item.name == "Lbl_now");
		// "Lbl_now" shows the absolute value after the change.
		label.text = after.ToString();

		label = labels.FirstOrDefault(item => item.name == "Lbl_max");
		// "Lbl_max" holds the difference rather than a maximum. The values are cast to int so the
		// subtraction can go below zero.
		label.text = GetDiffText( (int)before , (int)after);
		label.color = GetColor( (int)before , (int)after);
	}
}
