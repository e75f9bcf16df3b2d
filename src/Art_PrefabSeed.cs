/*
 * Builds a prefab asset path from an export folder and the object's name with "(Clone)" removed
 * and "pre_" added in front.
 */
using UnityEngine;

[AddComponentMenu("Art/PrefabSeed")]
public class Art_PrefabSeed : MonoBehaviour {
    public string exportPath=string.Empty;

    public string GetPrefabPath()
    {
        // A value starting with "Assets" is used as a full folder, e.g. "Assets/Art" with "Btn"
        // gives "Assets/Art/pre_Btn.prefab".
        if(exportPath.StartsWith("Assets")){
        	return exportPath + "/pre_" + this.gameObject.name.Replace("(Clone)",string.Empty) + ".prefab";
        }else{
            string str="Assets/Resources/" + exportPath + "/pre_" + this.gameObject.name.Replace("(Clone)",string.Empty) + ".prefab";
            // Other values go under Assets/Resources, and the doubled slash from a trailing slash
            // is removed, e.g. "ui/" with "Btn(Clone)" gives "Assets/Resources/ui/pre_Btn.prefab".
            return str.Replace("//","/");
        }
    }//prefabPath

	void Start () {
		
	}
	
	void Update () {
		
	}
}
