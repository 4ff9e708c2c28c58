// Stand-in for TextMesh Pro, not its code: a text is laid out as one quad of 4 vertices per character,
// 10 units wide and high; spaces are not visible. UpdateGeometry keeps the mesh as drawn.
using UnityEngine;

namespace TMPro;

public class TMP_Text : Behaviour
{
    public string text;
    public TMP_TextInfo textInfo = new TMP_TextInfo();
    public Vector3[] drawn;
    public void ForceMeshUpdate()
    {
        var mesh = new TMP_MeshInfo { vertices = new Vector3[4 * text.Length], mesh = new Mesh() };
        textInfo.characterCount = text.Length;
        textInfo.characterInfo = new TMP_CharacterInfo[text.Length];
        textInfo.meshInfo = new[] { mesh };
        for (int i = 0; i < text.Length; i++)
        {
            textInfo.characterInfo[i] = new TMP_CharacterInfo { isVisible = text[i] != ' ', vertexIndex = 4 * i };
            for (int j = 0; j < 4; j++) mesh.vertices[4 * i + j] = new Vector3(10 * i + j / 2 * 10, j % 3 == 0 ? 0 : 10, 0);
        }
    }
    /// <summary>
    /// Keeps the vertex array itself, not a copy. Nothing is rendered.
    /// </summary>
    public void UpdateGeometry(Mesh mesh, int index) => drawn = mesh.vertices;
}

public class TMP_TextInfo
{
    public int characterCount;
    public TMP_CharacterInfo[] characterInfo;
    public TMP_MeshInfo[] meshInfo;
}

public struct TMP_CharacterInfo
{
    public bool isVisible;
    public int materialReferenceIndex, vertexIndex;
}

public class TMP_MeshInfo
{
    public Vector3[] vertices;
    public Mesh mesh;
}
