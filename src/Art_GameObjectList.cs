/*
 * Holds an inspector list of named GameObject entries and resolves a name to its object. Each
 * entry can also be turned into a usable instance: when its object is marked as a mock, the real
 * prefab is loaded from Resources and parented under it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Art_GameObjectList : MonoBehaviour {
	[SerializeField]
	public string name=string.Empty;
	[SerializeField]
	public string memo=string.Empty;
	public List<GameObjectData> GameObjectList=new List<GameObjectData>();

	public GameObject FindByName(string name) {
		// A null or empty list returns null at once. Otherwise the first entry with a matching
		// name wins, and a miss also gives null.
		if (GameObjectList == null || GameObjectList.Count == 0) return null;

		var ret = GameObjectList.FirstOrDefault (item => item.name == name);
		return ret != null ? ret.obj : null;
	}
}

[System.Serializable]
public class GameObjectData {

	public string name;
	public GameObject obj;
	public string memo;

	public GameObjectData( string _name, GameObject _obj){
		name = _name;
		obj = _obj;
	}

	public GameObject InstantiateAndGameObject() {
		if( obj == null) {
			return null;
		}
		Art_PrefabFactoryInfo factoryInfo = obj.GetComponent<Art_PrefabFactoryInfo>();
		if( factoryInfo != null && factoryInfo.seedOrMock == Art_PrefabFactoryInfo.SeedOrMock.MOCK) {
			TriLogger.Log( factoryInfo.prefabPath.Replace("Assets/Resources/",string.Empty).Replace(".prefab",string.Empty) );
			// Converts an asset path to a Resources.Load path by removing every occurrence of the
			// prefix and of the extension, e.g. "Assets/Resources/ui/pre_a.prefab" becomes
			// "ui/pre_a".
			GameObject mockPrefab = Resources.Load( factoryInfo.prefabPath.Replace("Assets/Resources/",string.Empty).Replace(".prefab",string.Empty) ) as GameObject;
			GameObject instance = NGUITools.AddChild( obj, mockPrefab );
			return instance;
		} else {
			// Objects without factory info, or marked SEED, are returned as they are, not
			// instantiated.
			return obj;
		}
	}

	public T GetComponent<T>(){
		return obj.GetComponent<T>();
	}

}
