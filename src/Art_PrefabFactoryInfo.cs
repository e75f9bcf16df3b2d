/*
 * Stores a prefab asset path and marks the object as the real seed or as a mock that only refers
 * to it.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class Art_PrefabFactoryInfo : MonoBehaviour {

	public string prefabPath;
	public SeedOrMock seedOrMock;
	public enum SeedOrMock{
		SEED, 	//通常は本体がPrefab
		MOCK 	//プレハブ作成時のEngineバグ対策用ダミー、参照するだけのもの
	}

	/// <summary>
	/// Removes the file part and the Resources prefix, e.g.
	/// "Assets/Resources/ui/lobby/pre_a.prefab" becomes "ui/lobby". Paths not matching either
	/// pattern pass through unchanged.
	/// </summary>
	public string GetExportPath() {
		string path = prefabPath;
		path = Regex.Replace( path, @"\/[^\/]+\.prefab$", string.Empty );
		path = Regex.Replace( path, @"^Assets/Resources/", string.Empty );
		return path;
	}

	void Start () {
	
	}

	void Update () {
	
	}
}
