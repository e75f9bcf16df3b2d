/*
 * Creates a 3D name label from the ui_name3D resource under a parent transform and aims its
 * constraint at the MainCamera object. It exposes setters for text, colours and visibility until
 * Destroy removes the label.
 */
using UnityEngine;

namespace LANRIVEX.Task
{
public class UserNamePlate {

	private string resourcePath{get{ return "System/ui_name3D"; }}
	private GameObject obj;
	private OutlineTextMesh textMesh;
	private Art_Constraint constraint;

	public UserNamePlate(Transform parent)
	{
		GameObject res = (GameObject)Resources.Load(resourcePath);
		// If the resource or instance is absent, the constructor stops here and leaves obj,
		// textMesh and constraint null; only Destroy checks for that.
		if (res == null)
		{
			return;
		}
		obj = (GameObject)MonoBehaviour.Instantiate (res);
		if (obj == null)
		{
			return;
		}
		textMesh = obj.GetComponentInChildren<OutlineTextMesh>();
		constraint = obj.GetComponentInChildren<Art_Constraint>();

		SetConstraintTarget(GameObject.Find("MainCamera").transform);
		
		obj.transform.parent = parent;
		obj.transform.position = parent.transform.position;
		// Local position is zeroed after parenting, so the label sits on the parent's origin
		// before the text child is raised 0.55 units.
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = parent.transform.localRotation;
		
		obj.FindChild("text").transform.localPosition += new Vector3(0.0f, 0.55f, 0.0f);
	}

	public GameObject TextObject {
		get {
			return textMesh.gameObject;
		}
	}

	public void SetUserName(string username){
		textMesh.text = username;
	}
	public void SetUserNameColor(Color main, Color outline){
		textMesh.mainColor = main;
		textMesh.outlineColor = outline;
	}
	public void SetConstraintTarget(Transform transform){
		constraint.targetTransform = transform;
	}
	public void SetActive(bool flag){
		obj.SetActive(flag);
	}

	public void Destroy()
	{
		if (obj != null)
		{
			MonoBehaviour.Destroy(obj);
			obj = null;
		}
	}
}
}
