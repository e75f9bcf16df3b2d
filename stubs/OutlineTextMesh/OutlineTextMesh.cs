// Stand-in for OutlineTextMesh, an outside Unity add-on that draws a 3D text mesh with an outline
// (the name plates over lobby characters). Nothing is drawn here: it keeps the text and the two
// colours the program sets.
using UnityEngine;

public class OutlineTextMesh : MonoBehaviour
{
	public string text;
	public Color mainColor = Color.white;
	public Color outlineColor = Color.black;
}
