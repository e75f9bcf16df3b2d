using UnityEngine;

[RequireComponent( typeof( FillAmountTestComponent ) )]
public class FillAmountTestComponent : MonoBehaviour
{
	//=========================================================================
	// VARIABLE:
	//=========================================================================
	public UISprite sprite = null;


	//=========================================================================
	// UNITY STRUCTURED FUNCTIONS:
	//=========================================================================

	//-----------------------------------------------------------------
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// Any Inspector value is cleared at startup, so UpdateHandler does nothing until the
		// sprite is assigned again.
		sprite = null;
	}

	//-----------------------------------------------------------------
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{}

	//-----------------------------------------------------------------
	/// <summary>
	/// Handles update of the handler.
	/// </summary>
	/// <param name="value">Value.</param>
	private void UpdateHandler( float value )
	{
		if( sprite == null )
		{
			return;
		}
		// fillAmount is the fraction of the sprite drawn, from 0 to 1.
		sprite.fillAmount = value;
	}
}
