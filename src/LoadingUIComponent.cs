/*
 * Holds the loading panel's resource path. loadingUIPrefab calls Resources.Load again on every
 * access and yields null if the asset is not a GameObject.
 */
using LANRIVEX;
using LANRIVEX.Tables;
using UnityEngine;

public class LoadingUIComponent : GameObjectListComponentBase
{
	public static string panelPath = "UI/Common/Component/pre_Pnl_genericLoading";
	public static GameObject loadingUIPrefab { get { return Resources.Load("UI/Common/Component/pre_Pnl_genericLoading") as GameObject; } }
}
