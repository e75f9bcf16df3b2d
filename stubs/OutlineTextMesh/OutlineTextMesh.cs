// Stand-in for the OutlineTextMesh script (3D text drawn with an outline): it keeps the text and
// its two colours; nothing is drawn.
using UnityEngine;

public class OutlineTextMesh : MonoBehaviour
{
	public string text;
	public Color mainColor = Color.white;
	public Color outlineColor = Color.black;
}
