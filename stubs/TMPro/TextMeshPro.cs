// Stand-in for TextMesh Pro: a text component that keeps its text and colours; nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
		public Color32 faceColor = new Color32(255, 255, 255, 255);
		public void ForceMeshUpdate() { }
	}
}
