using UnityEngine;

namespace Solvenex
{
	/// <summary>
	/// Keeps reapplying the public color to the TextMesh every frame, so changes made to the field,
	/// such as by animation, show up.
	/// </summary>
	public class TextMeshCtrl : MonoBehaviour {
		
        public Color color;
        private TextMesh textMesh;

        // Use this for initialization
		void Start () {
            textMesh = GetComponent<TextMesh>();

            // Starts from the mesh's own colour so nothing changes until the field is edited.
            color = textMesh.color;

        }
	
		// Update is called once per frame
		void Update () {
            if ((textMesh.color != color))
            {
                textMesh.color = color;
            }
        }
	}
}
