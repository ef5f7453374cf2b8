using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using UnityEngine;


public static class OctahedronSphereCreator
{
    /// <summary>
    /// Equator corners of the octahedron in the order the texture runs, a quarter of u apart:
    /// u 0 at forward, 0.25 at left, 0.5 at back, 0.75 at right, 1 at forward again.
    /// </summary>
    static readonly Vector3[] directions = { Vector3.forward, Vector3.left, Vector3.back, Vector3.right };

    /// <summary>
    /// Create the sphere mesh object, seen from inside.
    /// </summary>
    public static GameObject Create(string name, string materialName, int subdivisions)
    {
        // Same radius as the dome, so the 180 and 360 players sit at the same distance.
        return CreateMeshObject(name, CreateMesh(subdivisions, 50.0f), materialName);
    }

    /// <summary>
    /// A GameObject showing the mesh with the named material, without shadows or probes, as
    /// DomeCreator sets up its dome.
    /// </summary>
    public static GameObject CreateMeshObject(string name, Mesh mesh, string materialName)
    {
        GameObject go = new GameObject(name);
        MeshFilter mf = go.AddComponent<MeshFilter>();
        MeshRenderer mr = go.AddComponent<MeshRenderer>();
        mf.mesh = mesh;

        mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mr.receiveShadows = false;
        mr.useLightProbes = false;
        mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

        if (!string.IsNullOrEmpty(materialName))
        {
            mr.material = Utils.LoadMaterial<Material>(materialName);
        }

        return go;
    }

    /// <summary>
    /// Create the octahedron sphere mesh: each of the 8 faces is split into resolution x
    /// resolution triangles and pushed out onto the sphere.
    /// </summary>
    static Mesh CreateMesh(int subdivisions, float radius)
    {
        int resolution = 1 << subdivisions;
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        List<Vector2> uvs = new List<Vector2>();
        for (int quarter = 0; quarter < 4; quarter++)
        {
            Vector3 from = directions[quarter];
            Vector3 to = directions[(quarter + 1) % 4];
            // The lower faces take their corners the other way round, so every face is wound
            // to be seen from inside.
            GenerateFace(Vector3.up, from, to, quarter, radius, resolution, vertices, triangles, uvs);
            GenerateFace(Vector3.down, to, from, quarter, radius, resolution, vertices, triangles, uvs);
        }

        Mesh mesh = new Mesh();
        mesh.name = "Octahedron Sphere";
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.uv = uvs.ToArray();

        return mesh;
    }

    /// <summary>
    /// One face between a pole and two equator corners. Faces keep their own vertices, so the
    /// seam at u 1 and the poles get their own texture coordinates.
    /// </summary>
    static void GenerateFace(Vector3 pole, Vector3 corner1, Vector3 corner2, int quarter, float radius,
        int resolution, List<Vector3> vertices, List<int> triangles, List<Vector2> uvs)
    {
        int start = vertices.Count;
        // Row i runs from the pole down to the equator and has i+1 vertices from the corner1
        // side to the corner2 side.
        for (int i = 0; i <= resolution; i++)
        {
            Vector3 side1 = Vector3.Lerp(pole, corner1, (float)i / resolution);
            Vector3 side2 = Vector3.Lerp(pole, corner2, (float)i / resolution);
            for (int j = 0; j <= i; j++)
            {
                Vector3 dot = i == 0 ? pole : Vector3.Lerp(side1, side2, (float)j / i).normalized;
                vertices.Add(dot * radius);
                uvs.Add(GenerateUV(dot, quarter));
            }
        }

        for (int i = 0; i < resolution; i++)
        {
            // Row i starts at i*(i+1)/2 in the face's vertices.
            int rowStart = start + i * (i + 1) / 2;
            int nextRowStart = start + (i + 1) * (i + 2) / 2;
            for (int j = 0; j <= i; j++)
            {
                triangles.Add(rowStart + j);
                triangles.Add(nextRowStart + j);
                triangles.Add(nextRowStart + j + 1);
                if (j < i)
                {
                    triangles.Add(rowStart + j);
                    triangles.Add(nextRowStart + j + 1);
                    triangles.Add(rowStart + j + 1);
                }
            }
        }
    }

    /// <summary>
    /// Equirectangular coordinates of a point on the unit sphere: u from the longitude, v from
    /// the latitude (0 at the bottom pole, 1 at the top).
    /// </summary>
    static Vector2 GenerateUV(Vector3 dot, int quarter)
    {
        float u;
        if (Mathf.Abs(dot.y) >= 1f)
        {
            // A pole has no longitude: it takes the middle of its face.
            u = (quarter + 0.5f) / 4f;
        }
        else
        {
            u = (float)System.Math.Atan2(-dot.x, dot.z) / (2f * Mathf.PI);
            // This gives -0.5..0.5; the far quarters go up by 1, so the last one ends at 1, not 0.
            if (u < quarter / 4f - 0.125f)
            {
                u += 1f;
            }
        }
        float v = Mathf.Asin(Mathf.Clamp(dot.y, -1f, 1f)) / Mathf.PI + 0.5f;
        return new Vector2(u, v);
    }

}
