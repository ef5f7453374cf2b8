/*
 * Builds a GameObject that renders a half-sphere dome mesh. Create adds the mesh filter and
 * renderer, turns off shadows and probes, and asks CreateMesh for a mesh of radius 50. CreateMesh
 * clamps the subdivision count, then fills vertices, triangles and UVs from three generators. All
 * three work on the same (resolution + 1) by (resolution + 1) grid, row by row from the top pole,
 * so index i in each array refers to the same point.
 */
using System.Collections.Generic;
using Galrinex.VrPlayer.Internal;
using UnityEngine;


public class DomeCreator : MonoBehaviour
{
    /// <summary>
    /// Create the dome mesh object.
    /// </summary>
    public static GameObject Create(string name, string matName)
    {
        GameObject go = new GameObject(name);
        MeshFilter mf = go.AddComponent<MeshFilter>();
        MeshRenderer mr = go.AddComponent<MeshRenderer>();
        // Subdivisions 5 gives resolution 1 << 5 = 32, so the mesh has 33 * 33 = 1089 vertices and
        // 32 * 32 * 2 = 2048 triangles.
        mf.mesh = CreateMesh(5, 50.0f);

        mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mr.receiveShadows = false;
        mr.useLightProbes = false;
        mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

        // With a null or empty name no material is loaded onto the renderer.
        if (!string.IsNullOrEmpty(matName))
        {
            mr.material = Utils.LoadMaterial<Material>(matName);
        }

        return go;
    }

    /// <summary>
    /// Create the dome mesh based on the settings selected.
    /// </summary>
    static Mesh CreateMesh(int subdivisions, float radius)
    {
        // The range 3 to 5 gives 8 to 32 steps per grid side; values outside it are clamped with a
        // warning rather than rejected.
        if (subdivisions < 3)
        {
            subdivisions = 3;
            LogUtil.LogWarning("Dome subdivisions increased to minimum, which is 3.");
        }
        else if (subdivisions > 5)
        {
            subdivisions = 5;
            LogUtil.LogWarning("Dome subdivisions decreased to maximum, which is 5.");
        }

        // Remember that each face will require two triangles.
        int resolution = 1 << subdivisions;
        Mesh mesh = new Mesh();
        mesh.name = "Dome";
        mesh.vertices = GenerateVertex(radius, resolution);
        mesh.triangles = GenerateTriangle(resolution);
        mesh.uv = GenerateUV(resolution);

        return mesh;
    }

    static Vector3[] GenerateVertex(float radius, int resolution)
    {
        List<Vector3> dots = new List<Vector3>();
        
        // Rows run from the top pole (latAngle = PI/2) down to the bottom pole. GenerateUV depends
        // on this order.
        for (int lat = 0; lat <= resolution; lat++)
        {
            float latAngle = Mathf.PI / 2 - lat * Mathf.PI / resolution;
            float y = radius * Mathf.Sin(latAngle);
            // ringRadius is zero at both poles and negative elsewhere; at lat = 0 the angle is
            // PI/2, so every vertex of the top row lands on (0, radius, 0).
            float ringRadius = -radius * Mathf.Cos(latAngle);

            for (int lon = 0; lon <= resolution; lon++)
            {
                // lonAngle spans PI/2 to 3PI/2, only 180 degrees, so the mesh is a half sphere.
                float lonAngle = (lon * 2 * Mathf.PI / resolution + Mathf.PI) * 0.5f;
                // The added radius is subtracted again when the vertex is built, so apart from
                // rounding x is ringRadius * sin(lonAngle): ringRadius at lon = 0 and -ringRadius
                // at the last lon.
                float x = ringRadius * Mathf.Sin(lonAngle) + radius;
                float z = ringRadius * Mathf.Cos(lonAngle);
                Vector3 dot = new Vector3(x - radius, y, z);
                dots.Add(dot);
            }
        }

        return dots.ToArray();
    }

    static int[] GenerateTriangle(int resolution)
    {
        List<int> triangles = new List<int>();
        for (int lat = 0; lat < resolution; lat++)
        {
            // Each row holds resolution + 1 vertices because the first and last longitude are
            // separate points, so row lat starts at index lat * (resolution + 1).
            int rowStart = lat * (resolution + 1);
            int nextRowStart = (lat + 1) * (resolution + 1);

            for (int lon = 0; lon < resolution; lon++)
            {
                // Two triangles per quad; their index order sets the winding, which decides which
                // side of the dome Unity draws, so swapping two indices in a triangle turns its
                // face around.
                triangles.Add(rowStart + lon + 1);
                triangles.Add(nextRowStart + lon);
                triangles.Add(rowStart + lon);
                triangles.Add(nextRowStart + lon + 1);
                triangles.Add(nextRowStart + lon);
                triangles.Add(rowStart + lon + 1);
            }
        }

        return triangles.ToArray();
    }

    static Vector2[] GenerateUV(int resolution)
    {
        List<Vector2> uvs = new List<Vector2>();
        // Rows are walked with lat falling so the first vertex row, the top pole, gets v = 1 and
        // the last gets v = 0, while u runs 0 to 1 across longitude; with resolution 32, vertex 33
        // gets (0, 31/32).
        for (int lat = resolution; lat >= 0; lat--)
        {
            for (int lon = 0; lon <= resolution; lon++)
            {
                uvs.Add(new Vector2((float)lon / resolution, (float)lat / resolution));
            }
        }
        return uvs.ToArray();
    }

}
