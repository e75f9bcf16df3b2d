/*
 * Declares an internal contract for setting a board's text string and reading it back.
 */
using UnityEngine;

internal interface IBoard
{
	void SetText( string str );
	string GetText();
}
