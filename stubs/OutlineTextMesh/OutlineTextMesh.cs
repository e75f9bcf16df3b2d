// Stand-in for OutlineTextMesh, the outlined 3D text a name plate shows over a character. Nothing is
// drawn: it keeps its text and colours.
using UnityEngine;

public class OutlineTextMesh : MonoBehaviour
{
	public string text;
	public Color mainColor = Color.white;
	public Color outlineColor = Color.black;
}
