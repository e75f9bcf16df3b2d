// Stand-in for the OutlineTextMesh component (a 3D text mesh drawn with an outline) that the name
// plates over players use: it keeps the text and colours it is given. Nothing is drawn.
using UnityEngine;

public class OutlineTextMesh : MonoBehaviour
{
	public string text;
	public Color mainColor;
	public Color outlineColor;
}
