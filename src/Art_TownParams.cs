/*
 * Serializable records for town placement, each found by key name: character and system positions
 * given as a posXZ pair plus a Y rotation, system prefab names, and NPC sets listing prefab names.
 * Art_TownParams holds arrays of them with camera data for the inspector.
 */
using UnityEngine;

[System.Serializable]
public class TownCharacterPosition{
	public string name;	//キーネーム
	public Vector2 posXZ;
	public float rotY;
}

[System.Serializable]
public class TownSystemPosition{
	public string name;	//キーネーム
	public string memo;
	public Vector2 posXZ;
	public float rotY;
	public string prefabName;
}

[System.Serializable]
public class LobbyWalkNpcSet{
	public string name;	//キーネーム
	public string[] prefabName;
}

public class Art_TownParams : MonoBehaviour {
	public CameraData[] townCameras;
	public TownCharacterPosition[] playerPositions;
	public TownSystemPosition[] systemPositions;
	public LobbyWalkNpcSet[] walkNpcSets;
}
