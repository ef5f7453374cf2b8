using UnityEngine;


public static class Common2DCreator
{
    // A 16:9 screen this far in front of the viewer fills a 60 degree view.
    const float Width = 16.0f;
    const float Height = 9.0f;
    const float Distance = 8.0f;

    /// <summary>
    /// Create the flat screen object: a quad facing the viewer at the origin.
    /// </summary>
    public static GameObject Create(string objectName, string materialName)
    {
        GameObject go = OctahedronSphereCreator.CreateMeshObject(objectName, CreateMesh(Width, Height), materialName);
        go.transform.localPosition = new Vector3(0f, 0f, Distance);
        return go;
    }

    /// <summary>
    /// Quad centred on its object: 4 corners, 2 triangles wound to face -z, the whole texture.
    /// </summary>
    static Mesh CreateMesh(float width, float height)
    {
        float x = width * 0.5f;
        float y = height * 0.5f;
        Mesh mesh = new Mesh();
        mesh.name = "Quad";
        mesh.vertices = new Vector3[]
        {
            new Vector3(-x, -y, 0f),
            new Vector3(x, -y, 0f),
            new Vector3(-x, y, 0f),
            new Vector3(x, y, 0f)
        };
        mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
        mesh.uv = new Vector2[]
        {
            new Vector2(0f, 0f),
            new Vector2(1f, 0f),
            new Vector2(0f, 1f),
            new Vector2(1f, 1f)
        };

        return mesh;
    }

}
