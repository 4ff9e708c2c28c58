/*
 * Makes a TextMeshPro text wave each frame. Each visible character's four vertices move up or down
 * by a sine of time and the vertex's x position. The edited vertices are then written back to
 * every mesh.
 */
using UnityEngine;

public class SpecialText : MonoBehaviour
{
    public TMPro.TMP_Text textcomponent;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Rebuilding first gives fresh vertices, so offsets don't pile up on last frame's.
        textcomponent.ForceMeshUpdate();
        TMPro.TMP_TextInfo textInfo = textcomponent.textInfo;
        for (int i = 0; i < textInfo.characterCount; i++)
        {
            TMPro.TMP_CharacterInfo charInfo = textInfo.characterInfo[i];
            if (!charInfo.isVisible)
            {
                continue;
            }
            Vector3[] verts = textInfo.meshInfo[charInfo.materialReferenceIndex].vertices;
            for (int j = 0; j < 4; j++)
            {
                var orig = verts[charInfo.vertexIndex + j];
                // Offsets range from -10 to +10. The x term shifts the phase along the line so the
                // characters move as a wave.
                verts[charInfo.vertexIndex + j] = orig + new Vector3(0, Mathf.Sin(Time.time * 2f + orig.x * 0.01f) * 10f, 0);

            }

        }
        for (int i = 0; i < textInfo.meshInfo.Length; i++)
        {
            var meshInfo = textInfo.meshInfo[i];
            meshInfo.mesh.vertices = meshInfo.vertices;
            // Needed for the edited vertex arrays to show on screen.
            textcomponent.UpdateGeometry(meshInfo.mesh, i);
        }
    }
}
