/*
 * An empty component that runs in edit mode and is listed under the Art/Tutorial add-component
 * menu.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Art/Tutorial/Clip Model Component")]
public class Art_TutorialClipModelComponent : MonoBehaviour {

}
