/*
 * Copies this component's fog fields into the scene-wide RenderSettings when it starts, with
 * context-menu entries to reapply them or to switch fog off.
 */
using UnityEngine;

[AddComponentMenu("Art/Auto Fog Setting")]
public class Art_AutoFogSetting : MonoBehaviour
{
	public float fogStart=0;
	public bool fogOn = true;
	public Color fogColor = new Color(1f,1f,1f,1f);
	public float fogDensity = 0.025f;
	public float fogEnd = 300f;
	
//-------------------------------------------------------------------	
	// 初期化
	void Start()
	{
		this.Set();
	}
	
//-------------------------------------------------------------------
	// Fog 設定
	void Set(){
		RenderSettings.fog = fogOn;
		if(fogOn){
			// ExponentialSquared fog uses fogDensity; the start and end distances set below only
			// take effect in Linear mode.
			RenderSettings.fogMode = FogMode.ExponentialSquared;
			RenderSettings.fogDensity = fogDensity;
			// Alpha is forced to 1 on the field itself, so the stored color changes too.
			fogColor.a = 1;
			RenderSettings.fogColor = fogColor;
			RenderSettings.fogStartDistance = fogStart;
			RenderSettings.fogEndDistance = fogEnd;
		}
	}
	
//-------------------------------------------------------------------
	// Fog off
	void Off(){
		// Only the fog flag is cleared; mode, color and distances stay in RenderSettings for a
		// later Set.
		RenderSettings.fog = false;
	}
	
//-------------------------------------------------------------------
	// =Test= 	Set
	[ContextMenu ("Execute:Set")]
	public virtual void Test_Set(){
		this.Set();
	}
	
//-------------------------------------------------------------------
	// =Test= 	Off
	[ContextMenu ("Execute:Off")]
	public virtual void Test_Off(){
		this.Off();
	}
}
