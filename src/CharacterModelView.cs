using UnityEngine;

/// <summary>
/// No behaviour of its own; the empty Unity callbacks run nothing.
/// </summary>
public class CharacterModelView : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
