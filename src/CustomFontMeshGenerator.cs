/*
 * Builds a mesh of one quad per character of str from a dynamic OS font's glyph data, drawn with
 * the font's material. Start creates the font, subscribes to Font.textureRebuilt, requests the
 * glyphs and builds the mesh. Update keeps requesting the glyphs so they stay in the font atlas.
 * When that atlas is rebuilt the glyph UVs change, so OnFontTextureRebuilt regenerates the mesh.
 * OnDestroy removes the static event handler.
 */
using UnityEngine;

public class CustomFontMeshGenerator : MonoBehaviour {

    Font font;
    Mesh mesh;
    public string str = "Hello World";

    void OnFontTextureRebuilt(Font changedFont)
    {
        // textureRebuilt is raised for every font, so other fonts are ignored.
        if (changedFont != font)
        {
            return;
        }

        RebuildMesh();
    }

    void RebuildMesh()
    {
        // Each character takes 4 vertices, 4 UVs and 6 triangle indices; "Hi" needs 8 vertices and
        // 12 indices.
        Vector3[] verts = new Vector3[str.Length * 4];
        int[] triangles = new int[str.Length * 6];
        Vector2[] uvs = new Vector2[str.Length * 4];

        Vector3 pos = Vector3.zero;
        for (int i = 0; i < str.Length; i++)
        {
            CharacterInfo cha;
            font.GetCharacterInfo(str[i], out cha);

            // Corners follow the diagram below: top-left, top-right, bottom-right, bottom-left.
            // Each is offset from the pen position by the glyph's bounds.
            verts[i * 4 + 0] = pos + new Vector3(cha.minX, cha.maxY, 0);
            verts[i * 4 + 1] = pos + new Vector3(cha.maxX, cha.maxY, 0);
            verts[i * 4 + 2] = pos + new Vector3(cha.maxX, cha.minY, 0);
            verts[i * 4 + 3] = pos + new Vector3(cha.minX, cha.minY, 0);

            /**
                 0 - 1
                 | \ |
                 3 - 2

                Triangle:
                    0 1 2
                    0 2 3
            */
            uvs[i * 4 + 0] = cha.uvTopLeft;
            uvs[i * 4 + 1] = cha.uvTopRight;
            uvs[i * 4 + 2] = cha.uvBottomRight;
            uvs[i * 4 + 3] = cha.uvBottomLeft;
            triangles[i * 6 + 0] = i * 4 + 0;
            triangles[i * 6 + 1] = i * 4 + 1;
            triangles[i * 6 + 2] = i * 4 + 2;
            triangles[i * 6 + 3] = i * 4 + 0;
            triangles[i * 6 + 4] = i * 4 + 2;
            triangles[i * 6 + 5] = i * 4 + 3;

            // The pen moves right by the glyph's advance, and all quads share y = 0.
            pos += new Vector3(cha.advance, 0, 0);
        }

        // Vertices are assigned before triangles so every index refers to an existing vertex.
        mesh.vertices = verts;
        mesh.triangles = triangles;
        mesh.uv = uvs;
    }

    // Use this for initialization
    void Start()
    {
        // 创建动态字体
        font = Font.CreateDynamicFontFromOSFont("Helvetica", 16);

        // 注册字体变化事件
        Font.textureRebuilt += OnFontTextureRebuilt;

        // 加载字符
        font.RequestCharactersInTexture(str);
        mesh = new Mesh();

        GetComponent<MeshFilter>().mesh = mesh;
        GetComponent<MeshRenderer>().material = font.material;

        RebuildMesh();
    }

    void Update()
    {
        // 持续加载字符
        font.RequestCharactersInTexture(str);
    }

    void OnDestroy()
    {
        // The event is static, so the handler has to be removed when this object is destroyed.
        Font.textureRebuilt -= OnFontTextureRebuilt;
    }
}
